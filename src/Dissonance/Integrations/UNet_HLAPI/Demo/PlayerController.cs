/*
 * Moves only the locally owned networked player from input axes, turning it around the vertical
 * axis and stepping it forward.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Dissonance.Integrations.UNet_HLAPI.Demo
{
    public class PlayerController
        : NetworkBehaviour
    {
        void Update()
        {
            if (!isLocalPlayer)
                return;

            // A simple movement controller
            var x = Input.GetAxis("Horizontal") * Time.deltaTime * 150.0f;
            // Time.deltaTime makes these per-second rates, so full input turns 150 degrees or
            // moves 3 units per second.
            var z = Input.GetAxis("Vertical") * Time.deltaTime * 3.0f;
            transform.Rotate(0, x, 0);
            transform.Translate(0, 0, z);
        }
    }
}
