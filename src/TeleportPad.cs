/*
 * Teleports a player standing on the pad to a fixed destination. It checks every physics step on
 * every peer, spawns an effect at both ends and plays a sound. On the server it then fits the
 * moved object to the closest valid position.
 */
using UnityEngine;

public class TeleportPad : MonoBehaviour
{
    private BoxCollider2D colliderBox;

    public LayerMask playerLayer;

    public Transform teleportLocation;

    public AudioSource source;
    public GameObject teleportEffect;
    // Use this for initialization
    void Start()
    {
        colliderBox = GetComponent<BoxCollider2D>();
    }

    void FixedUpdate()
    {
        checkPlayerOnTop();
    }

    public void checkPlayerOnTop()
    {
        // The probe is the pad's box raised by 0.05 and narrowed by 0.05, cast over zero distance,
        // so it only finds a player-layer collider overlapping that area. BoxCast reports a single
        // hit, so at most one player moves per step.
        RaycastHit2D boxCastCheck = Physics2D.BoxCast(new Vector2(colliderBox.bounds.center.x, colliderBox.bounds.center.y + 0.05f), new Vector2(colliderBox.bounds.size.x - 0.05f, colliderBox.bounds.size.y), 0f, Vector2.up, 0, playerLayer);

        if (boxCastCheck.collider != null)
        {
            GameObject tEffect = (GameObject)Instantiate(teleportEffect, boxCastCheck.collider.transform.position, Quaternion.identity);
            
            source.Play();
            boxCastCheck.collider.gameObject.transform.position = teleportLocation.position;

            if (BoltNetwork.isServer)
            {
                // On the server the moved object must carry a CharacterController2D.
                boxCastCheck.collider.gameObject.GetComponent<CharacterController2D>().FitToClosestPosition();
            }

            tEffect = (GameObject)Instantiate(teleportEffect, teleportLocation.position, Quaternion.identity);

        }
    }
}
