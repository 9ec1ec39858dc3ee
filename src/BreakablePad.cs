/*
 * Runs a crumbling platform on a three-phase cycle driven by Update: while idle it watches for a
 * player standing on it, once touched it counts down and hides itself, and while hidden it counts
 * up until it reappears. The phase lives in the isUnactive and padTouched flags. changePadStatus
 * and changePadLayer are each called twice per cycle, so the renderer, collider and layer end up
 * back where they started.
 */
using UnityEngine;

public class BreakablePad : MonoBehaviour {

    [System.NonSerialized]
    public BoxCollider2D colliderBox;
    [System.NonSerialized]
    public SpriteRenderer spriteRend;
    [System.NonSerialized]
    public bool isUnactive;
    [System.NonSerialized]
    public bool padTouched;
    public LayerMask playerLayer;

    float currentTime;
    float padTimer;
    float timeOnPad;
    float timeTilNextPad = 8;

    private void Start()
    {
        colliderBox = GetComponent<BoxCollider2D>();
        spriteRend = GetComponent<SpriteRenderer>();
    }

    void Update () {
        if (isUnactive)
        {
            currentTime += Time.deltaTime;
            // Reappearing also clears padTouched so the idle check resumes; from the first touch a
            // full cycle takes about 0.3 + 1.2 + 8 seconds.
            if (currentTime >= timeTilNextPad)
            {
                changePadStatus();
                spriteRend.color = Color.blue;
                padTouched = false;
                changePadLayer();
                currentTime = 0;
            }
        }
        else if ((padTouched) && (!isUnactive))
        {
            padTimer += Time.deltaTime;
            // The pad vanishes 1.2 seconds after being marked touched; its layer changes back only
            // when it reappears.
            if (padTimer >= 1.2f)
            {
                changePadStatus();
                padTimer = 0;
            }
        }
        else
            checkPlayerOnTop();

	}

    public void checkPlayerOnTop()
    {
        // Zero cast distance makes this an overlap test on a box lifted 0.15 units and trimmed
        // 0.05 wide and 0.15 tall, so a 2 by 1 pad checks a 1.95 by 0.85 area.
        RaycastHit2D cast = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y + 0.15f),
                    new Vector2(colliderBox.bounds.size.x - 0.05f, colliderBox.bounds.size.y - 0.15f),
                    0f, Vector2.up, 0f, playerLayer);

        if (cast.collider != null)
        {
            // The hit object must carry a CharacterBase; standing time builds only while the
            // player is touchable and resets once the box is empty.
            if (cast.collider.gameObject.GetComponent<CharacterBase>().isUntouchable == false)
            {
                timeOnPad += Time.deltaTime;

                if (timeOnPad >= 0.3f)
                {
                    padTouched = true;
                    changePadLayer();
                    spriteRend.color = Color.black;
                    timeOnPad = 0;
                }
            }
        }
        else
            timeOnPad = 0;

    }

    public void changePadLayer()
    {
        // Toggles between the one-way platform and floor layers; any other starting layer becomes
        // the one-way platform layer on the first call.
        if (this.gameObject.layer == MapInfo.oneWayPlatformLayerID)
            this.gameObject.layer = MapInfo.floorLayerID;
        else
            this.gameObject.layer = MapInfo.oneWayPlatformLayerID;

    }

    public void changePadStatus()
    {
        isUnactive = !isUnactive;
        spriteRend.enabled = !spriteRend.enabled;
        colliderBox.enabled = !colliderBox.enabled;
    }

}
