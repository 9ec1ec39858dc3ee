/*
 * Points toward an objective while its Collider2D lies outside the camera view, using one sprite
 * bar parented to the camera whose first child is an icon. The edge projection matches the
 * character indicator, but the bar never wraps a corner: near one it only grows and slides toward
 * it, and the coordinate across the edge is divided by 1.1. SetIndicatorAngles turns the bar and
 * counter-rotates the icon.
 */
using System;
using UnityEngine;

/// <summary>
/// copy + paste, very grr
/// </summary>
public class ObjectiveLocationIndicator : MonoBehaviour
{
    [NonSerialized]
    public GameObject[] indicatorObjects;

    [Space(10)]
    public GameObject theObjective;
    /// <summary>
    /// Taken from the objective in CreateNewIndicator; isVisible reads its bounds, so the objective
    /// needs a Collider2D.
    /// </summary>
    public Collider2D objCollider;
    /// <summary>
    /// First child of the bar instance, set in CreateIndicatorObject.
    /// </summary>
    public GameObject actualIcon;

    public Color indicatorColor;

    public float shrinkAmount = 0.05f;

    public float indicatorWidht = 1f; //THICCNESS
    public float indicatorLenght = 2f;

    private float indicatorExtent;

    float extentX;
    float extentY;

    Sprite indicatorSprite;


    public static ObjectiveLocationIndicator CreateNewIndicator(GameObject objective, Color _indicatorColor)
    {
        ObjectiveLocationIndicator indicator = (objective.gameObject.AddComponent<ObjectiveLocationIndicator>());

        indicator.theObjective = objective;
        indicator.objCollider = objective.GetComponent<Collider2D>();
        indicator.indicatorColor = _indicatorColor;
        indicator.CreateIndicatorObject(_indicatorColor);

        return indicator;
    }

    void Update()
    {
        // There is no death check here: the bar shows whenever the collider is outside the view.
        if (!isVisible())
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
        // Only one bar exists; the icon is its child and goes with it.
        Destroy(indicatorObjects[0]);

    }

    /// <summary>
    /// Same strict overlap test as for characters, so touching an edge counts as visible.
    /// </summary>
    public bool isVisible()
    {
        Vector2 camMax = DynamicCamera.singleton.maxViewCamera();

        // to the right ?
        if (objCollider.bounds.min.x > camMax.x)
        {
            return false;
        }

        // above cam max y ?
        if (objCollider.GetComponent<Collider2D>().bounds.min.y > camMax.y)
        {
            return false;
        }

        Vector2 camMin = DynamicCamera.singleton.minViewCamera();

        // to the left ?
        if (objCollider.GetComponent<Collider2D>().bounds.max.x < camMin.x)
        {
            return false;
        }

        // below cam min y ?
        if (objCollider.GetComponent<Collider2D>().bounds.max.y < camMin.y)
        {
            return false;
        }

        return true;
    }



    /// <summary>
    /// Projects the direction to the collider centre onto the view rectangle shrunk by shrinkAmount
    /// and caches its half-extents for PositionateIndicators.
    /// </summary>
    public Vector2 AngleToCameraViewRect(float shrinkAmount)
    {
        extentY = DynamicCamera.singleton.extentYCamera - shrinkAmount;
        extentX = DynamicCamera.singleton.extentXCamera - shrinkAmount;

        Vector3 direction = theObjective.GetComponent<Collider2D>().bounds.center - DynamicCamera.singleton.transform.position;
        float angle = AuxiliarMethods.AngleVectorRadians(direction);

        float neededY = Mathf.Tan(angle) * extentX;

        if (Mathf.Abs(neededY) > extentY) //YesScale
        {
            float x = Mathf.Cos(angle) / Mathf.Sin(angle) * extentY;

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


    void PositionateIndicators()
    {
        var angle = AngleToCameraViewRect(shrinkAmount);

        indicatorExtent = indicatorLenght / 2; //pontinha

        if (Mathf.Abs(angle.x) < extentX)
        {
            float overhangX = extentX - Mathf.Abs(angle.x);

            // Far from a corner the bar is half the set length, offset a quarter length to one
            // side of the projected point.
            if (overhangX > indicatorExtent)
            {
                SetLenght(indicatorObjects[0].transform, indicatorExtent);

                if (angle.y < 0)
                {
                    SetIndicatorAngles(-90);
                }
                else
                {
                    SetIndicatorAngles(90);
                }

                // Dividing y by 1.1 pulls the bar in from the top or bottom edge; with extentY 4.5
                // it sits near 4.09. No z is given, so it lies at local z 0.
                indicatorObjects[0].transform.localPosition = new Vector3((angle.x - indicatorLenght / 4), angle.y/1.1f);
            }
            else
            {

                // Near a corner the bar grows by the overhang and its far end sits on the corner:
                // with length 2 and overhang 0.4 it is 1.4 long, centred 0.7 in from the side.
                float firstIndicatorLenght = indicatorExtent + overhangX;
                float firstIndicatorMover = firstIndicatorLenght / 2;

                SetLenght(indicatorObjects[0].transform, firstIndicatorLenght);
                SetIndicatorAngles(angle.y < 0 ? -90 : 90);
                indicatorObjects[0].transform.localPosition = new Vector3((angle.x > 0 ? extentX - firstIndicatorMover : -extentX + firstIndicatorMover), angle.y/1.1f);
            }
        }
        else
        {
            float overhangY = extentY - Mathf.Abs(angle.y);

            if (overhangY > indicatorExtent)
            {
                SetLenght(indicatorObjects[0].transform, indicatorExtent);

                if (angle.x < 0)
                {
                    SetIndicatorAngles(180);
                }
                else
                {
                    SetIndicatorAngles(0);
                }

                indicatorObjects[0].transform.localPosition = new Vector3(angle.x / 1.1f, (angle.y - indicatorLenght / 4));
            }
            else
            {
                float firstIndicatorLenght = indicatorExtent + overhangY;
                float firstIndicatorMover = firstIndicatorLenght / 2;

                SetLenght(indicatorObjects[0].transform, firstIndicatorLenght);
                SetIndicatorAngles(angle.x < 0 ? 180 : 0);
                // Here x is divided by 1.1 instead, pulling the bar in from the side edge.
                indicatorObjects[0].transform.localPosition = new Vector3(angle.x /1.1f, (angle.y > 0 ? extentY - firstIndicatorMover : -extentY + firstIndicatorMover));
            }
        }
    }

    void IndicatorsSetActive(bool v)
    {
        indicatorObjects[0].SetActive(v);
    }

    /// <summary>
    /// Scales x to the wanted length over the sprite width, keeping y scale.
    /// </summary>
    void SetLenght(Transform indicatorTransform, float lenght)
    {
        indicatorTransform.localScale = new Vector3(lenght / indicatorSprite.bounds.size.x, indicatorTransform.transform.localScale.y);
    }

    /// <summary>
    /// The icon's local z rotation is the negative of the bar's, so the two cancel and the icon
    /// keeps a world z rotation of 0 whatever angle the bar takes.
    /// </summary>
    void SetIndicatorAngles(float a)
    {
        var angle = new Vector3(0, 0, a);
        //inverse angle IF LIKE THIS
        indicatorObjects[0].transform.eulerAngles = angle;
        actualIcon.transform.localEulerAngles = new Vector3(0, 0, -a);

    }


    void CreateIndicatorObject(Color indColor)
    {
        // One slot only; the loop runs once.
        indicatorObjects = new GameObject[1];

        for (int i = 0; i < indicatorObjects.Length; i++)
        {
            indicatorObjects[i] = Instantiate(GameHUD.singleton.objectIndicatorPrefab);
            SpriteRenderer rend = indicatorObjects[i].gameObject.GetComponent<SpriteRenderer>();
            rend.color = indColor;
            indicatorSprite = rend.sprite;
            // GetChild(0) needs the prefab to have at least one child, which becomes actualIcon.
            actualIcon = indicatorObjects[i].transform.GetChild(0).gameObject;
            // Sets y scale so the bar's thickness equals indicatorWidht.
            indicatorObjects[i].transform.localScale = new Vector3(1, indicatorWidht / indicatorSprite.bounds.size.y);
            indicatorObjects[i].SetActive(false);
            indicatorObjects[i].transform.SetParent(DynamicCamera.singleton.transform);
        }
    }

}
