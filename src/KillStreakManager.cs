/*
 * Tracks, on the server, how many kills a character has made since it last died and how many came
 * in quick succession. KilledCharacter raises both counts and records the time. A kill more than
 * five seconds after the previous one restarts the multikill count, while KilledBy clears only the
 * streak. From the second rapid kill on, the owning machine shows a HUD message itself; otherwise
 * an unreliable event goes to the owning player's connection.
 */
using UnityEngine;
using System;
using Bolt;

public class KillStreakManager
{
    CharacterBase character;
    float lastKillTime = 0;


    [System.NonSerialized]  int _currentKillStreak = 0;
    public int currentKillStreak
    {
        get
        {
            return _currentKillStreak;
        }
    }
    [System.NonSerialized]
    int _currentMultikills = 0;
    public int currentMultikills
    {
        get
        {
            // Reading the count also resets it once the window has passed, so a stale multikill is
            // never reported after the interval.
            if (Time.time - lastKillTime > multikillsMaxInterval)
            {
                _currentMultikills = 0;
            }
            return _currentMultikills;
        }
    }

    int multikillsMaxInterval = 5;

    public static KillStreakManager CreateKillStreakManager(CharacterBase targetCharacter)
    {
        if (BoltNetwork.isServer == false)
        {
            Debug.LogWarning("Only server can create a kill streak manager");
            // Clients get null here, so any caller on a client must handle the missing manager.
            return null;
        }
        KillStreakManager killStreakManager = new KillStreakManager();
        killStreakManager.character = targetCharacter;
        return killStreakManager;
    }

    public void KilledCharacter(CharacterBase victim)
    {
        // Example: kills at 10 s and 14 s give a multikill count of 2. A third kill at 20 s is 6 s
        // after the last, so the count resets and becomes 1.
        if (Time.time - lastKillTime > multikillsMaxInterval)
        {
            _currentMultikills = 0;
        }
        _currentKillStreak++;
        _currentMultikills++;
        lastKillTime = Time.time;
        Multikill();
    }
	
    public void KilledBy(IKiller killer)
    {
        _currentKillStreak = 0;
    }

    void Multikill()
    {
        if (currentMultikills > 1)
        {
            if (character.isMine)
            {
                if (GameHUD.singleton != null)
                    GameHUD.singleton.MultikillMessage(currentMultikills);
            }
            else
            {
                MultikillMessageEvent multikillEvent = MultikillMessageEvent.Create(character.playerManager.playerConnection, ReliabilityModes.Unreliable);
                multikillEvent.kills = currentMultikills;
                multikillEvent.Send();
            }

        }
    }

    void KillStreak()
    {

    }
}
