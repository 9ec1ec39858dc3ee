/*
 * Spawns the team picker from a Resources prefab. When the player picks a side, it sends that team
 * index to the server and then destroys the picker.
 */
using UnityEngine;
using Bolt;

public class TeamSelectionCanvas : MonoBehaviour
{
    public static TeamSelectionCanvas Create()
    {
        string prefabPath = "HUD/Game/TeamSelectionCanvas";
        GameObject prefab = Resources.Load<GameObject>(prefabPath);
        GameObject prefabInstance = Instantiate<GameObject>(prefab);
        return prefabInstance.GetComponent<TeamSelectionCanvas>();
    }

    public void SelectTeamBlue()
    {
        TeamSelected(0);
    }

    public void SelectTeamRed()
    {
        TeamSelected(1);
    }

    /// <summary>
    /// The index is 0 for blue and 1 for red. The event goes only to the server.
    /// </summary>
    void TeamSelected(int teamID)
    {
        SelectTeamEvent selectTeamEvent = SelectTeamEvent.Create(GlobalTargets.OnlyServer);
        selectTeamEvent.teamID = teamID;
        selectTeamEvent.Send();
        // Destroyed right after sending, so each canvas sends exactly one pick.
        Destroy(gameObject);
    }
}
