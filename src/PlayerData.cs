/*
 * Keeps the player's profile in a private Data object stored as JSON under one PlayerPrefs key.
 * LoadPlayerData must run before any property is read, since _data is null until then; each load
 * also overwrites ownedCards with every card index. SavePlayerData logs and writes the JSON, then
 * flushes PlayerPrefs. The session password lives outside Data, so it is held only in memory.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Total Data for a Player
/// </summary>
public static class PlayerData
{

    static string _sessionPassword = string.Empty;

    static string _kPlayerData = "PlayerData";
    static Data _data;

    public static string playerName
    {
        get
        {
            return _data.playerName;
        }
        set
        {
            _data.playerName = value;
        }
    }

    public static string sessionName
    {
        get
        {
            return _data.sessionName;
        }
        set
        {
            _data.sessionName = value;
        }
    }

    public static string sessionPassword
    {
        get
        {
            return _sessionPassword;
        }
        set
        {
            _sessionPassword = value;
        }
    }

    public static List<LoadoutData> loadout
    {
        get
        {
            return _data.loadouts;
        }
    }

    public static int[] ownedCards
    {
        get
        {
            return _data.ownedCards;
        }
    }

    public static void LoadPlayerData()
    {
        string playerDataString = PlayerPrefs.GetString(_kPlayerData, string.Empty);
        // An empty string means nothing was saved, so a fresh Data with its defaults is used.
        if (playerDataString.Equals(string.Empty))
        {
            _data = new Data();
        }
        else
        {
            _data = JsonUtility.FromJson<Data>(playerDataString);
        }

        // With five cards defined this yields [0, 1, 2, 3, 4], replacing any saved list.
        int[] ownedCardsList = new int[TeleportBrawlData.CardsData.cards.Length];

        for (int i = 0; i < TeleportBrawlData.CardsData.cards.Length; i++)
        {
            ownedCardsList[i] = i;
        }

        _data.ownedCards = ownedCardsList;
    }

    public static void SavePlayerData()
    {
        string playerDataString = JsonUtility.ToJson(_data);
        Debug.Log(playerDataString);
        PlayerPrefs.SetString(_kPlayerData, playerDataString);
        PlayerPrefs.Save();
    }

    [System.Serializable]
    class Data
    {
        public int[] ownedCards;
        public string playerName = PlayerManager.unnamedPlayer;
        public string sessionName = "TeleportBrawl Session";
        public List<LoadoutData> loadouts = new List<LoadoutData>();
    }

    [System.Serializable]
    public class LoadoutData
    {
        public string name;


        /// <summary>
        /// Private but serialized, so JsonUtility saves it while callers get only the read-only
        /// character property.
        /// </summary>
        [SerializeField]
        TeleportBrawlData.CharactersData.Characters _character;

        /// <summary>
        /// Both shortcut constructors take the name from Localization.game, so a language must be
        /// loaded before they run.
        /// </summary>
        public LoadoutData(TeleportBrawlData.CharactersData.Characters character)
             : this(Localization.game.wordNew, character)
        {

        }

        public LoadoutData(int characterID)
              : this(Localization.game.wordNew, (TeleportBrawlData.CharactersData.Characters)characterID)
        {

        }

        public int[] cards = new int[] { -1, -1, -1 };

        public LoadoutData(string name, TeleportBrawlData.CharactersData.Characters character)
        {
            this.name = name;
            this._character = character;
        }

        /// <summary>
        /// Copies maxLoadoutCards entries into this object's own three-slot array, so that constant
        /// must not exceed three.
        /// </summary>
        public LoadoutData(LoadoutData loadout)
        {
            name = loadout.name;
            _character = loadout.character;
            for (int i = 0; i < TeleportBrawlData.CardsData.maxLoadoutCards; i++)
            {
                cards[i] = loadout.cards[i];
            }
        }

        public TeleportBrawlData.CharactersData.Characters character
        {
            get
            {
                return _character;
            }
        }
    }
}
