using System;
using System.Collections.Generic;
using UnityEngine;

namespace TeleportBrawlData
{
    public static class GameModesData
    {
        //List of actual scenes in the game
        public static string[] maps = new string[]
        {
            "SteamCity",
            "SteamCityLargerTest",
            "DominionTest",
            "PayloadOnly",
            "CapturePointOnly",
            "TwoTowers",
            "City Outskirts",
            "Inner City",
            "Put More Maps Here"
        };

        //List of games modes
        public static GameModesDataItem[] gameModesList = new GameModesDataItem[]
        {
            new GameModesDataItem("Elimination",        true, typeof(EliminationMode),  new byte[]{6}),
            new GameModesDataItem("Free For All",       false,typeof(FreeForAllMode),   new byte[]{7}),
            new GameModesDataItem("Team Deathmatch",    true, typeof(TeamDeathMatchMode),  new byte[]{6}),
            new GameModesDataItem("Team Competitive",   true, typeof(TeamCompetitiveMode), new byte[]{6}),
            new GameModesDataItem("FFA Deathmatch",     false,typeof(FFADeathMatchMode),   new byte[]{7}),
            new GameModesDataItem("FFA Competitive",    false,typeof(FFACompetitiveMode),  new byte[]{7}),
            new GameModesDataItem("Dominion",           true, typeof(Dominion),            new byte[]{2}),
            new GameModesDataItem("Payload",            true, typeof(PayloadOnlyMap),      new byte[]{3}),
            new GameModesDataItem("Capture Point",      true, typeof(OnlyCapturePoint),    new byte[]{4})
        };
    }

    public class GameModesDataItem
    {
        //Game mode name
        public string name;

        //Bool to see if the game mode has teams, free for all dosen't, mostly used to hide the team UI
        public bool hasTeams;

        public Type gameModeType;

        //Byte [] of the maps allowed on this mode, check TeleportBrawlData/GameModesData.cs for the list of maps, this alloes map pools per game mode
        public byte[] allowedMaps;

        public GameModesDataItem(string modeName, bool teams, Type gameModType, byte[] allowedMapsID)
        {
            name = modeName;

            hasTeams = teams;

            gameModeType = gameModType;

            // Indices into GameModesData.maps, so {6} selects "City Outskirts".
            allowedMaps = allowedMapsID;
        }
    }
}
