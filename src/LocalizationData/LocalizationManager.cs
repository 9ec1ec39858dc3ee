/*
 * Defines serializable classes whose public string fields mirror the keys of JSON text assets, and
 * a static loader that fills the Localization holders from them. Initialize reads the language
 * list from the Localization/Languages resource; LoadLanguage by name resolves it to an index,
 * falling back to English, and LoadLanguage by index records that index and loads Menus, Game and
 * one file per character from that language's folder. A missing data file is logged and replaced
 * by an empty instance.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Localization Data. Use Serializable classes to simplify Data parsing with JSON Utility.
/// </summary>
namespace LocalizationData
{
    /// <summary>
    /// JsonUtility fills fields by name, so each field must match a key in the Menus file.
    /// </summary>
    [System.Serializable]
    public class MenuLocalization
    {
        public string hostGame;
        public string joinGame;

        public string options;
        public string controls;
        public string quit;

        public string back;
        public string cancel;
        public string tutorial;

        public string resolution;
        public string fullScreen;

        public string details;
        public string masterVolume;
        public string effectsVolume;
        public string musicVolume;
        public string language;

        //details indicators
        public string high;
        public string medium;
        public string low;

        public string map;
        public string gameMode;
        public string ready;
        public string connect;
        public string manualConnect;
        public string enterSession;
        public string refresh;
        public string enterIpAdress;
        public string enterPortNumber;
        public string password;
        public string loadouts;
        public string newLoadout;
        public string deleteLoadout;

        //Controls
        public string left;
        public string right;
        public string up;
        public string down;
        public string skill;
        public string jump;
        public string voipGlobal;
        public string voipTeam;
    }

    /// <summary>
    /// Filled once per character from its file under Characters; all six characters share this
    /// shape.
    /// </summary>
    [System.Serializable]
    public class CharacterLocalization
    {
        public string name;
        public string description;

        /// <summary>
        /// Five numbered skill name and description pairs, then the ultimate's pair.
        /// </summary>
        public string s0Name;
        public string s0Description;
        public string s1Name;
        public string s1Description;
        public string s2Name;
        public string s2Description;
        public string s3Name;
        public string s3Description;
        public string s4Name;
        public string s4Description;

        public string ultName;
        public string ultDescription;
    }

    /// <summary>
    /// Filled from the Game file: skill labels, status names, kill streak words, chat prefixes and
    /// tutorial prompts.
    /// </summary>
    [System.Serializable]
    public class GameLocalization
    {
        public string gameName;

        public string name;
        public string description;

        public string cooldown;

        public string skillType;

        public string selfCast;
        public string targetPosition;
        public string targetObject;
        public string targetEnemy;
        public string targetAlly;
        public string block;
        public string passive;


        public string skillCastTypeClick;
        public string skillCastTypeHold;
        public string skillCastTypeToggle;
        public string skillCastTypeRecast;

        public string doubleKill;
        public string tripleKill;
        public string multiKill;

        public string silencedStatus;
        public string blockedStatus;
        public string speedUpStatus;
        public string rootedStatus;
        public string hiddenStatus;
        public string blindedStatus;
        public string stunnedStatus;
        public string slowedStatus;
        public string dmgUpStatus;
        public string grvUpStatus;
        public string ultimateReadyStatus;
        public string recoverStatus;


        public string teamChatMessagePrefix;
        public string allChatMessagePrefix;

        //Victory
        public string wordDefault;
        public string wordNew;
        public string teamWon;

        //Tutorial
        public string tutorialWalk;
        public string tutorialJump;
        public string tutorialDoubleJump;
        public string tutorialPlatform;
        public string tutorialTeleport;
        public string tutorialBlock;
        public string tutorialUltimate;

    }
}

public static class LocalizationManager
{
    /// <summary>
    /// Null until Initialize succeeds; LoadLanguage reads it directly, so Initialize must come
    /// first.
    /// </summary>
    public static LocalizationData.Languages languages;

    private const string resourcesLocalizationPath = "Localization";

    /// <summary>
    /// -1 means no language loaded yet; only LoadLanguage(int) changes it, and only to an index
    /// inside the list.
    /// </summary>
    static int _currentLanguageID = -1;

    public static int currentLanguageID
    {
        get
        {
            return _currentLanguageID;
        }
    }

    /// <summary>
    /// Indexes the list with the current id, so reading it before any language has loaded uses -1
    /// and throws.
    /// </summary>
    public static string currentLanguage
    {
        get
        {
            return languages.languagesAvailable[_currentLanguageID];
        }
    }

    /// <summary>
    /// Paths are relative to a Resources folder, e.g. Localization/English/Menus and
    /// Localization/English/Characters/Archer; each result replaces the matching static holder.
    /// </summary>
    private static void RunTimeLocalizationDataLoad(string Language)
    {
        string dataPath = resourcesLocalizationPath + "/" + Language;

        Localization.menus = LoadLocalizationData<LocalizationData.MenuLocalization>(dataPath + "/Menus");
        Localization.game = LoadLocalizationData<LocalizationData.GameLocalization>(dataPath + "/Game");

        dataPath += "/Characters/";
        Localization.swordsman = LoadLocalizationData<LocalizationData.CharacterLocalization>(dataPath + "Swordsman");
        Localization.archer = LoadLocalizationData<LocalizationData.CharacterLocalization>(dataPath + "Archer");
        Localization.assassin = LoadLocalizationData<LocalizationData.CharacterLocalization>(dataPath + "Assassin");
        Localization.shield = LoadLocalizationData<LocalizationData.CharacterLocalization>(dataPath + "Shield");
        Localization.sniper = LoadLocalizationData<LocalizationData.CharacterLocalization>(dataPath + "Sniper");
        Localization.nightmare = LoadLocalizationData<LocalizationData.CharacterLocalization>(dataPath + "Nightmare");

    }


    public static void Initialize()
    {
        // Repeat calls do nothing once the list is loaded.
        if (languages == null)
        {
            LoadAvailableLanguages();
        }
    }

    // Tries to Load up the Available Languages at startup
    static void LoadAvailableLanguages()
    {
        // Loaded as a TextAsset and parsed whole by JsonUtility into a Languages object.
        TextAsset languagesJSON = (TextAsset)Resources.Load(resourcesLocalizationPath + "/Languages", typeof(TextAsset));
        if (languagesJSON != null)
        {
            languages = JsonUtility.FromJson<LocalizationData.Languages>(languagesJSON.text);
        }
        else
        {
            Debug.LogError("No localization configuration found...");
        }
    }

    // Try to Load a Language by its name
    public static void LoadLanguage(string lang)
    {
        // Matching uses Equals, an exact case-sensitive comparison, so the name must be spelled as
        // in the Languages list.
        if (languages.languagesAvailable != null && languages.languagesAvailable.Count > 0)
        {
            //buscar o lenguague
            for (int qq = 0; qq < languages.languagesAvailable.Count; qq++)
            {
                if (languages.languagesAvailable[qq].Equals(lang))
                {
                    LoadLanguage(qq);
                    return;
                }
            }

            //caso n?o encontre, passar por default, parte teste, fica tudo em INGLES
            Debug.Log("Unable to Find language. Falling back to English");
            // If English is also absent, nothing is loaded and the current id stays as it was.
            for (int qq = 0; qq < languages.languagesAvailable.Count; qq++)
            {
                if (languages.languagesAvailable[qq].Equals("English"))
                {
                    LoadLanguage(qq);
                    return;
                }
            }

            Debug.Log("Unable to Load Localization. No English Language Found.");
        }
        else
        {
            Debug.Log("Unable To Load Localization. No Languages Configured.");
        }
    }

    // Try to Load a language by its index on the Languages array
    public static void LoadLanguage(int id)
    {
        // Out-of-range ids are logged and leave the current language unchanged.
        if (id >= 0 && id < languages.languagesAvailable.Count)
        {
            // The id is set before the files load, so currentLanguage already names the new
            // language while they are read.
            _currentLanguageID = id;
            RunTimeLocalizationDataLoad(languages.languagesAvailable[id]);
        }
        else
        {
            Debug.LogError("Invalid Language ID");
        }
    }

    // Loads the JSON data for a Localization Data at the provided path in the Resources Folder
    // LocalizationData has to be a serializable class for JSON Utility parser conversion.
    static TLocalizationData LoadLocalizationData<TLocalizationData>(string resourcesDataPath) where TLocalizationData : new()
    {
        // The new() constraint lets the method build a fresh instance when the asset is missing,
        // so that case yields an object rather than null.
        TextAsset localizationJSON = Resources.Load<TextAsset>(resourcesDataPath);
        if (localizationJSON != null)
        {
            return JsonUtility.FromJson<TLocalizationData>(localizationJSON.text);
        }
        else
        {
            Debug.LogError("Missing Localization Data File: " + resourcesDataPath);
        }

        // Reached only when the asset is missing; its string fields keep their defaults and read
        // as null.
        return new TLocalizationData();
    }
}

/// <summary>
/// Languages.
/// </summary>
namespace LocalizationData
{
    /// <summary>
    /// The Languages file holds a languagesAvailable array of folder names; list order defines the
    /// ids LoadLanguage(int) accepts.
    /// </summary>
    [System.Serializable]
    public class Languages
    {
        public List<string> languagesAvailable;
    }
}
