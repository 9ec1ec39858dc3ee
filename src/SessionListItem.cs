/*
 * One row of the server browser for a Bolt UDP session. SetUdpSession reads the host name and the
 * SessionInfoToken to fill in mode, map, password and in-progress flags and the player count, then
 * starts a ping. When the ping finishes, its time is stored and, if JoinServerMenu sorts by
 * latency, the list is re-sorted. A left click selects this row through JoinServerMenu, and
 * Selected and Unselected tint the row.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UdpKit;
using TeleportBrawlData;

public class SessionListItem : MonoBehaviour, IPointerDownHandler {
    /// <summary>
    /// Holds 999999 until PingDone overwrites it with the measured time.
    /// </summary>
    public int sessionLatency = 999999;

    public Text sessionName;
    public Text gameMode;
    public Text mapName;
    public Text connectedPlayer;
    public Text latency;

    public Image passwordProtectedIcon;
    public Image gameInProgressIcon;

    public SessionInfoToken sessionToken;

    Ping ping;

    [System.NonSerialized]
    public UdpSession session;

    public void SetUdpSession(UdpSession udpSession) {
        session = udpSession;

        // The session's protocol token is cast to SessionInfoToken.
        sessionToken = (SessionInfoToken)BoltUtils.GetProtocolToken(this.session);
        sessionName.text = session.HostName;
        // Starts empty, so an out-of-range mode ID also clears the map name, because the mapID
        // bound check then fails against length 0.
        byte[] allowedMaps = new byte[0];
        if (sessionToken.gameModeID >= 0 && sessionToken.gameModeID < GameModesData.gameModesList.Count()) {
            gameMode.text = GameModesData.gameModesList[sessionToken.gameModeID].name;
            allowedMaps = GameModesData.gameModesList[sessionToken.gameModeID].allowedMaps;
        } else {
            gameMode.text = string.Empty;
        }
        // mapID is the lobby's index into the mode's allowedMaps.
        if (sessionToken.mapID >= 0 && sessionToken.mapID < allowedMaps.Length) {
            // Two-step lookup: with mapID 1 and allowedMaps {4, 7}, the name shown is maps[7].
            mapName.text = GameModesData.maps[allowedMaps[sessionToken.mapID]];
        } else {
            mapName.text = string.Empty;
        }
        passwordProtectedIcon.gameObject.SetActive(sessionToken.hasPassword);
        gameInProgressIcon.gameObject.SetActive(sessionToken.gameInProgress);
        // Both counts have 1 added: 2 connections out of a maximum of 7 show as "3/8".
        connectedPlayer.text = (session.ConnectionsCurrent + 1) + "/" + (session.ConnectionsMax + 1);
        
        StartCoroutine(pingCoroutine());
    }

    IEnumerator pingCoroutine() {
        // A Unity Ping to the session's WAN address. The coroutine polls it once per frame until
        // it finishes.
        ping = new Ping(session.WanEndPoint.Address.ToString());
        while (!ping.isDone) {
            // DO NOTHING
            yield return null;
        }

        PingDone(ping);
    }

    
    private void PingDone(Ping p) {
        sessionLatency = p.time;
        latency.text = p.time.ToString();

        // The browser is re-sorted only in latency mode, since this row's latency just changed.
        if (JoinServerMenu.singleton.sortType == JoinServerMenu.SortType.latency) {
            JoinServerMenu.singleton.SortSessions();
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (eventData.button == PointerEventData.InputButton.Left) {
            // Only the left button selects the row.
            JoinServerMenu.singleton.SelectSessionItem(this);
        }
    }

    public void Selected() {
        gameObject.GetComponent<Image>().color = Color.yellow;
    }
    public void Unselected() {
        gameObject.GetComponent<Image>().color = Color.white; 
    }
}
