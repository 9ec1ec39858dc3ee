/*
 * Blocks the spawn area between rounds. On a new round it moves its own GameObject to the
 * "UncrossableWall" layer and fires "Enter" on every Animator under each wall. On game start it
 * returns to "Default" and fires "Exit". The handlers are hooked in Awake only if
 * GameModeBase.singleton already exists, and are unhooked in OnDestroy.
 */
using UnityEngine;

public class PreGameSpawnAreaBlock : MonoBehaviour
{
    public GameObject[] walls;

    void Awake()
    {
        if (GameModeBase.singleton != null)
        {
            GameModeBase.singleton.onNewRound += NewRound;
            GameModeBase.singleton.onStartGame += StartGame;
        }
    }

    void OnDestroy()
    {
        if (GameModeBase.singleton != null)
        {
            GameModeBase.singleton.onNewRound -= NewRound;
            GameModeBase.singleton.onStartGame -= StartGame;
        }
    }

    void NewRound()
    {
        gameObject.layer = LayerMask.NameToLayer("UncrossableWall");
        foreach (GameObject wall in walls)
        {
            Animator[] childAnms = wall.GetComponentsInChildren<Animator>();
            foreach (Animator childAnm in childAnms)
            {
                childAnm.SetTrigger("Enter");
            }
        }
    }

    void StartGame()
    {
        gameObject.layer = LayerMask.NameToLayer("Default");
        foreach (GameObject wall in walls)
        {
            Animator[] childAnms = wall.GetComponentsInChildren<Animator>();
            foreach (Animator childAnm in childAnms)
            {
                childAnm.SetTrigger("Exit");
            }
        }
    }
}
