using UnityEngine;

/// <summary>
/// Kill zone: a touchable, living player overlapping the box takes 100 Fall damage on the server.
/// </summary>
public class EnvironmentDeath : MonoBehaviour {

    BoxCollider2D colliderBox;

    public LayerMask playerLayer;

    private void Start()
    {
        colliderBox = GetComponent<BoxCollider2D>();
    }

    void Update () {

        checkCollisions();

    }

    public void checkCollisions()
    {
        // OverlapBox returns one collider, so only one player per frame is checked even if several
        // overlap.
        Collider2D cast = Physics2D.OverlapBox(colliderBox.bounds.center, colliderBox.bounds.size, 0f, playerLayer);

        if (cast != null) {
            if (cast.tag == "Player") {
                CharacterBase touchedPlayer = cast.gameObject.GetComponent<CharacterBase>();

                if (touchedPlayer.isUntouchable == false && touchedPlayer.state.Dead == false) {
                       
                    // Damage is applied on the server only; clients detect the overlap but do
                    // nothing.
                    if (BoltNetwork.isServer){
 
                        touchedPlayer.DealDamage(100, GenericKillers.Killers.Fall);
                    }
                }
            }
        }
    }
}
