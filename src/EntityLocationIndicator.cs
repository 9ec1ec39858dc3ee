/*
 * Draws an off-screen pointer for a character: while the character is alive and its collider lies
 * wholly outside the camera view, two sprite bars are laid along the edge of the view in the
 * character's direction. Each frame Update calls isVisible, then PositionateIndicators, which
 * first calls AngleToCameraViewRect to project the direction onto a view rectangle shrunk by
 * shrinkAmount and to cache its half-extents. The bars come from a GameHUD prefab and are parented
 * to the camera, so every position set is camera-local.
 */
using System;
using UnityEngine;

public class EntityLocationIndicator : MonoBehaviour
{
    /// <summary>
    /// Holds the two bars built by CreateIndicatorObject; Update and OnDestroy index both slots, so
    /// the array must exist before the first frame.
    /// </summary>
    [NonSerialized]
    public GameObject[] indicatorObjects;

    [Space(10)]
    public CharacterBase character;

    public Color indicatorColor;

    public float shrinkAmount = 0.05f;

    public float indicatorWidht = 0.05f; //THICCNESS
    /// <summary>
    /// Total length shared by the two bars; when both lie on one edge each gets half of it.
    /// </summary>
    public float indicatorLenght = 1.6f;

    private float indicatorExtent;

    /// <summary>
    /// Shrunk half-extents written by AngleToCameraViewRect and read by PositionateIndicators, so
    /// the projection must run first each frame.
    /// </summary>
    float extentX;
    float extentY;

    Sprite indicatorSprite;
    
    /// <summary>
    /// Adds the component to the character's own object and builds the bars at once; Update first
    /// runs on a later frame, so setting character after AddComponent is in time.
    /// </summary>
    public static EntityLocationIndicator CreateNewIndicator(CharacterBase _character, Color _indicatorColor)
    {
        EntityLocationIndicator indicator = (_character.gameObject.AddComponent<EntityLocationIndicator>());

        indicator.character = _character;
        indicator.indicatorColor = _indicatorColor;
        indicator.CreateIndicatorObject(_indicatorColor);

        return indicator;
    }

    void Update()
    {
        if (!character.state.Dead && !isVisible())
        {
            IndicatorsSetActive(true);
            PositionateIndicators();
        }
        else
        {
            IndicatorsSetActive(false);
        }
    }

    // Method to destroy all indicators
    void OnDestroy()
    {
        // The bars are children of the camera, not of this object, so they would remain unless
        // destroyed here.
        Destroy(indicatorObjects[0]);
        Destroy(indicatorObjects[1]);

    }

    /// <summary>
    /// Axis-aligned overlap test between the collider bounds and the view corners from
    /// DynamicCamera; the comparisons are strict, so a collider exactly touching an edge counts as
    /// visible.
    /// </summary>
    public bool isVisible()
    {
        Vector2 camMax = DynamicCamera.singleton.maxViewCamera();

        // to the right ?
        if (character.characterCollider.bounds.min.x > camMax.x)
        {
            return false;
        }

        // above cam max y ?
        if (character.characterCollider.bounds.min.y > camMax.y)
        {
            return false;
        }

        Vector2 camMin = DynamicCamera.singleton.minViewCamera();

        // to the left ?
        if (character.characterCollider.bounds.max.x < camMin.x)
        {
            return false;
        }

        // below cam min y ?
        if (character.characterCollider.bounds.max.y < camMin.y)
        {
            return false;
        }

        return true;
    }



    /// <summary>
    /// Returns where a ray from the camera centre toward the collider centre meets the shrunk view
    /// rectangle. Using tan(angle) to turn extentX into a y offset, it first tries a side edge; if
    /// that y falls outside extentY it uses the top or bottom edge with x = cot(angle) * extentY.
    /// With extents 8 and 4.5 and tan 0.2, neededY is 1.6, so a target to the right maps to (8,
    /// 1.6); with tan 3, neededY is 24, so x = 1.5 and a target above maps to (1.5, 4.5).
    /// </summary>
    public Vector2 AngleToCameraViewRect(float shrinkAmount)
    {
        extentY = DynamicCamera.singleton.extentYCamera - shrinkAmount;
        extentX = DynamicCamera.singleton.extentXCamera - shrinkAmount;

        Vector3 direction = character.characterCollider.bounds.center - DynamicCamera.singleton.transform.position;
        float angle = AuxiliarMethods.AngleVectorRadians(direction);

        float neededY = Mathf.Tan(angle) * extentX;

        if (Mathf.Abs(neededY) > extentY) //YesScale
        {
            float x = Mathf.Cos(angle) / Mathf.Sin(angle) * extentY;

            // tan and cot repeat every half turn, so the sign of direction picks the edge and the
            // negated pair gives the point on the opposite side.
            if (direction.y > 0)
            {
                return new Vector2(x, extentY);
            }
            else
            {
                return new Vector2(-x, -extentY);
            }
        }
        else // noScale
        {
            if (direction.x > 0)
            {
                return new Vector2(extentX, neededY);
            }
            else
            {
                return new Vector2(-extentX, -neededY);
            }
        }
    }


    /// <summary>
    /// A point with |x| below extentX lies on the top or bottom edge, otherwise on a side. If the
    /// distance to the nearest corner along that edge exceeds half the length, both bars sit on
    /// that edge a quarter length either side of the point; otherwise the first bar runs along the
    /// edge and ends at the corner and the second turns it. With length 1.6 and a point 0.5 from
    /// the corner, the first bar is 0.8 + 0.5 = 1.3 long and the second 0.3.
    /// </summary>
    void PositionateIndicators()
    {
        var angle = AngleToCameraViewRect(shrinkAmount);

        indicatorExtent = indicatorLenght / 2; //pontinha

        if (Mathf.Abs(angle.x) < extentX)
        {
            float overhangX = extentX - Mathf.Abs(angle.x);

            if (overhangX > indicatorExtent)
            {
                SetLenght(indicatorObjects[0].transform, indicatorExtent);
                SetLenght(indicatorObjects[1].transform, indicatorExtent);

                if (angle.y < 0)
                {
                    SetIndicatorAngles(0);
                }
                else
                {
                    SetIndicatorAngles(180);
                }

                indicatorObjects[0].transform.localPosition = new Vector3((angle.x - indicatorLenght / 4), angle.y, DynamicCamera.singleton.cameraDistance);
                indicatorObjects[1].transform.localPosition = new Vector3((angle.x + indicatorLenght / 4), angle.y, DynamicCamera.singleton.cameraDistance);
            }
            else
            {

                float firstIndicatorLenght = indicatorExtent + overhangX;
                float firstIndicatorMover = firstIndicatorLenght / 2;

                SetLenght(indicatorObjects[0].transform, firstIndicatorLenght);
                indicatorObjects[0].transform.eulerAngles = new Vector3(0, 0, angle.y < 0 ? 0 : 180);
                indicatorObjects[0].transform.localPosition = new Vector3((angle.x > 0 ? extentX - firstIndicatorMover : -extentX + firstIndicatorMover), angle.y, DynamicCamera.singleton.cameraDistance);


                float secondIndicatorLenght = indicatorLenght - firstIndicatorLenght;
                float secondIndicatorMover = secondIndicatorLenght / 2;

                SetLenght(indicatorObjects[1].transform, secondIndicatorLenght);
                indicatorObjects[1].transform.eulerAngles = new Vector3(0, 0, angle.x > 0 ? 90 : -90);
                indicatorObjects[1].transform.localPosition = new Vector3((angle.x > 0 ? extentX : -extentX), (angle.y > 0 ? extentY - secondIndicatorMover : -extentY + secondIndicatorMover), DynamicCamera.singleton.cameraDistance);

            }
        }
        else
        {
            float overhangY = extentY - Mathf.Abs(angle.y);

            if (overhangY > indicatorExtent)
            {
                SetLenght(indicatorObjects[0].transform, indicatorExtent);
                SetLenght(indicatorObjects[1].transform, indicatorExtent);

                if (angle.x < 0)
                {
                    SetIndicatorAngles(-90);
                }
                else
                {
                    SetIndicatorAngles(90);
                }

                indicatorObjects[0].transform.localPosition = new Vector3(angle.x, (angle.y - indicatorLenght / 4), DynamicCamera.singleton.cameraDistance);
                indicatorObjects[1].transform.localPosition = new Vector3(angle.x, (angle.y + indicatorLenght / 4), DynamicCamera.singleton.cameraDistance);
            }
            else
            {
                float firstIndicatorLenght = indicatorExtent + overhangY;
                float firstIndicatorMover = firstIndicatorLenght / 2;

                SetLenght(indicatorObjects[0].transform, firstIndicatorLenght);
                indicatorObjects[0].transform.eulerAngles = new Vector3(0, 0, angle.x < 0 ? -90 : 90);
                indicatorObjects[0].transform.localPosition = new Vector3(angle.x, (angle.y > 0 ? extentY - firstIndicatorMover : -extentY + firstIndicatorMover), DynamicCamera.singleton.cameraDistance);



                float secondIndicatorLenght = indicatorLenght - firstIndicatorLenght;
                float secondIndicatorMover = secondIndicatorLenght / 2;

                SetLenght(indicatorObjects[1].transform, secondIndicatorLenght);
                indicatorObjects[1].transform.eulerAngles = new Vector3(0, 0, angle.y < 0 ? 0 : 180);
                indicatorObjects[1].transform.localPosition = new Vector3((angle.x > 0 ? extentX - secondIndicatorMover : -extentX + secondIndicatorMover), (angle.y > 0 ? extentY : -extentY), DynamicCamera.singleton.cameraDistance);

            }
        }
    }

    void IndicatorsSetActive(bool v)
    {
        indicatorObjects[0].SetActive(v);
        indicatorObjects[1].SetActive(v);
    }

    /// <summary>
    /// Scale x is the wanted length over the sprite width, so the bar spans that length in its
    /// parent's units; y scale is kept.
    /// </summary>
    void SetLenght(Transform indicatorTransform, float lenght)
    {
        indicatorTransform.localScale = new Vector3(lenght / indicatorSprite.bounds.size.x, indicatorTransform.transform.localScale.y);
    }

    void SetIndicatorAngles(float a)
    {
        var angle = new Vector3(0, 0, a);
        indicatorObjects[0].transform.eulerAngles = angle;
        indicatorObjects[1].transform.eulerAngles = angle;
    }


    /// <summary>
    /// Both bars come from the same prefab, so the sprite cached from the last one serves SetLenght
    /// for both; y scale is set so thickness equals indicatorWidht, and bars start hidden.
    /// </summary>
    void CreateIndicatorObject(Color indColor)
    {
        indicatorObjects = new GameObject[2];

        for (int i = 0; i < indicatorObjects.Length; i++)
        {
            indicatorObjects[i] = Instantiate(GameHUD.singleton.entityIndicatorPrefab);
            SpriteRenderer rend = indicatorObjects[i].gameObject.GetComponent<SpriteRenderer>();
            rend.color = indColor;
            indicatorSprite = rend.sprite;
            indicatorObjects[i].transform.localScale = new Vector3(1, indicatorWidht / indicatorSprite.bounds.size.y);
            indicatorObjects[i].SetActive(false);
            indicatorObjects[i].transform.SetParent(DynamicCamera.singleton.transform);
        }
    }

}
