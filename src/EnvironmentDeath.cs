/*
 * Kills any living, touchable player inside this object's box by dealing 100 fall damage, checking
 * every frame and damaging only on the server.
 */
using UnityEngine;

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
        // Every player overlapping the box is checked.
        Collider2D[] casts = Physics2D.OverlapBoxAll(colliderBox.bounds.center, colliderBox.bounds.size, 0f, playerLayer);

        foreach (Collider2D cast in casts) {
            // Players must be tagged Player and carry CharacterBase; clients run this check but
            // deal no damage.
            if (cast.tag == "Player") {
                CharacterBase touchedPlayer = cast.gameObject.GetComponent<CharacterBase>();

                if (touchedPlayer.isUntouchable == false && touchedPlayer.state.Dead == false) {
                       
                    if (BoltNetwork.isServer){
 
                        touchedPlayer.DealDamage(100, GenericKillers.Killers.Fall);
                    }
                }
            }
        }
    }
}
