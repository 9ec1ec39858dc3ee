/*
 * ActivateSpectator stores a killer, hides the HUD and turns spectating on after delay seconds. In
 * modes with respawn the camera then follows the killer. Without respawn it follows alive
 * characters, and each left click moves to the next one, limited to allies of PlayerManager.my in
 * team modes. selectedCharacterID is the index into Manager.singleton.AliveCharacters that this
 * cycling advances and wraps.
 */
using UnityEngine;
using System.Collections;
public class SpectatorController : MonoBehaviour
{
    public static SpectatorController singleton;
    public float delay = 2;
    public bool activated { get { return _activated; } }

    private bool _activated;
    private Coroutine activatingSpectatorCoroutine;
    [System.NonSerialized]
    private CharacterBase killer;
    private int selectedCharacterID;

    void Awake()
    {
        singleton = this;
    }

    void Update()
    {
        // Clicks cycle only in modes without respawn; with respawn the camera stays on the killer.
        if (activated && !GameModeBase.singleton.hasRespawn)
        {
            if (Input.GetKeyDown(KeyCode.Mouse0))
            {
                PressedNext();
            }
        }
    }

    public void PressedNext()
    {
        if (Manager.singleton.AliveCharacters.Count > 0)
        {
            // If the list is now shorter than the saved index, the index wraps to 0 before it is
            // used.
            if (selectedCharacterID >= Manager.singleton.AliveCharacters.Count)
            {
                selectedCharacterID = 0;
            }

            if (!GameModeBase.singleton.hasTeams)
            {
                // The first press moves the camera to the selected character; if the camera is
                // already there, the index advances. Example: with 3 alive and index 2 already
                // followed, 3 wraps to 0 and the camera moves to index 0.
                if (DynamicCamera.singleton.targetCharacter != Manager.singleton.AliveCharacters[selectedCharacterID])
                {
                    DynamicCamera.singleton.targetCharacter = Manager.singleton.AliveCharacters[selectedCharacterID];
                }
                else
                {
                    selectedCharacterID++;
                    if (selectedCharacterID >= Manager.singleton.AliveCharacters.Count)
                    {
                        selectedCharacterID = 0;

                    }
                    DynamicCamera.singleton.targetCharacter = Manager.singleton.AliveCharacters[selectedCharacterID];
                }
            }
            else
            {
                // In team modes the selected character is taken only if it is an ally and not
                // already followed; otherwise the search moves on.
                if (DynamicCamera.singleton.targetCharacter != Manager.singleton.AliveCharacters[selectedCharacterID] &&
                    Manager.singleton.AliveCharacters[selectedCharacterID].playerManager.isAllyTo(PlayerManager.my))
                {
                    DynamicCamera.singleton.targetCharacter = Manager.singleton.AliveCharacters[selectedCharacterID];
                }
                else
                {
                    FindNextAlly();
                }
            }
        }
    }

    public void FindNextAlly()
    {
        bool alreadyChecked = false;
        // The index wraps at most twice: the first wrap sets alreadyChecked, and the second ends
        // the search with no target. Example: 3 alive, only index 1 an ally, starting from 1:
        // index 2 fails, wrap to 0 fails, then 1 matches, so the camera stays on that ally.
        while (true)
        {
            selectedCharacterID++;
            if (selectedCharacterID >= Manager.singleton.AliveCharacters.Count)
            {
                selectedCharacterID = 0;
                //Stop after a full pass without finding an ally
                if (alreadyChecked)
                {
                    DynamicCamera.singleton.targetCharacter = null;
                    return;
                }
                else
                {
                    alreadyChecked = true;
                }
            }
            if (Manager.singleton.AliveCharacters[selectedCharacterID].playerManager.isAllyTo(PlayerManager.my))
            {
                DynamicCamera.singleton.targetCharacter = Manager.singleton.AliveCharacters[selectedCharacterID];
                break;
            }
        }
    }

    public void ActivateSpectator(CharacterBase _killer)
    {
        killer = _killer;
        // A new activation while one is pending replaces it.
        if (activatingSpectatorCoroutine != null)
        {
            StopCoroutine(activatingSpectatorCoroutine);
        }
        activatingSpectatorCoroutine = StartCoroutine(SpectatorActivatedCoroutine());
        // Cycling restarts from the first alive character; the coroutine reads the index only
        // after the delay.
        selectedCharacterID = 0;
        GameCharacterHUD.singleton.Hide(true);
    }

    private IEnumerator SpectatorActivatedCoroutine()
    {
        yield return new WaitForSeconds(delay);
        _activated = true;
        if (GameModeBase.singleton.hasRespawn)
        {
            DynamicCamera.singleton.targetCharacter = killer;
        }
        else
        {
            PressedNext();
        }
    }

    public void DisactivateSpectator()
    {
        GameCharacterHUD.singleton.Hide(false);
        _activated = false;
        // Stopping the pending coroutine keeps an earlier activation from turning spectating back
        // on after this call.
        if (activatingSpectatorCoroutine != null)
        {
            StopCoroutine(activatingSpectatorCoroutine);
            activatingSpectatorCoroutine = null;
        }
    }
}
