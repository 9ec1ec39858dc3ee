/*
 * Draws a plain on-screen list of voice players on every GUI pass. It looks up the DissonanceComms
 * object and, while that object is active and enabled, writes one label per connected player.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace Dissonance.Integrations.UNet_HLAPI.Demo
{
    public class GUI
        : MonoBehaviour
    {
        private void OnGUI()
        {
            GUILayout.Label("Players:");

            var comms = FindObjectOfType<DissonanceComms>();
            // The lookup runs on every OnGUI call and expects a DissonanceComms to exist in the
            // scene.
            if (comms.isActiveAndEnabled)
            {
                foreach (var item in comms.Players)
                {
                    if (item.IsConnected)
                    {
                        // The local player is matched by name, so it is labelled "(Local)" without
                        // a speaking flag.
                        if (item.Name == comms.LocalPlayerName)
                            GUILayout.Label("> '" + item.Name + "' (Local)");
                        else
                            GUILayout.Label("> '" + item.Name + "' Speaking:" + item.IsSpeaking);
                    }
                }
            }
        }
    }
}
