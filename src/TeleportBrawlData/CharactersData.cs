/*
 * Describes the playable characters: an enum gives each one a number, and a parallel array holds
 * one data object per character. Lookups index the array by that number, so the enum and array
 * order must match. Each data object returns its localized name and description on access and
 * loads its prefab and portrait by a fixed resource name.
 */
using UnityEngine;

namespace TeleportBrawlData
{
	public static class CharactersData
	{
        /// <summary>
        /// The values 0 to 5 are array indices into characters.
        /// </summary>
        public enum Characters
        {
            Swordsman,
            Archer,
            Assassin,
            Shield,
            Sniper,
            Nightmare,
        }

        /// <summary>
        /// Order must match the enum: Swordsman at 0 through Nightmare at 5.
        /// </summary>
        public static CharData[] characters = new CharData[]
        {
            new Swordsman(),
            new Archer(),
            new Assassin(),
            new Shield(),
            new Sniper(),
            new Nightmare()
        };

        /// <summary>
        /// Base for per-character data; subclasses supply the name, description and resource name.
        /// </summary>
        public abstract class CharData
        {
            /// <summary>
            /// Read on each access, so it follows the current localization.
            /// </summary>
            public abstract string name
            {
                get;
            }
            public abstract string description
            {
                get;

            }       
            /// <summary>
            /// Resources.Load runs on every access and returns null if no prefab has that path.
            /// </summary>
            public GameObject characterPrefab
            {
                get
                {
                    // Example: for Shield the path is "Characters/SHIELD".
                    return Resources.Load<GameObject>("Characters/" + developmentName);
                }
            }
            public Sprite characterPortrait
            {
                get
                {
                    // Example: for Archer the path is "Characters/Portraits/Archer".
                    return Resources.Load<Sprite>("Characters/Portraits/" + developmentName);
                }
            }

            /// <summary>
            /// The file name under Resources/Characters shared by the prefab and the portrait.
            /// </summary>
            public abstract string developmentName
            {
                get;
            }
        }

        private class Swordsman : CharData
        {
            public override string name
            {
                get
                {
                    return Localization.swordsman.name;
                }
            }

            public override string description
            {
                get
                {
                    return Localization.swordsman.description;
                }
            }
            public override string developmentName
            {
                get
                {
                    return "Swordsman";
                }
            }
        }

        private class Archer : CharData
        {
            public override string name
            {
                get
                {
                    return Localization.archer.name;
                }
            }

            public override string description
            {
                get
                {
                    return Localization.archer.description;
                }
            }
            public override string developmentName
            {
                get
                {
                    return "Archer";
                }
            }
        }

        private class Assassin : CharData
        {
            public override string name
            {
                get
                {
                    return Localization.assassin.name;
                }
            }

            public override string description
            {
                get
                {
                    return Localization.assassin.description;
                }
            }
            public override string developmentName
            {
                get
                {
                    return "Assassin";
                }
            }
        }

        private class Shield : CharData
        {
            public override string name
            {
                get
                {
                    return Localization.shield.name;
                }
            }

            public override string description
            {
                get
                {
                    return Localization.shield.description;
                }
            }
            public override string developmentName
            {
                get
                {
                    // All upper case, unlike the others, so the asset names for this character
                    // must use this exact case.
                    return "SHIELD";
                }
            }
        }

        private class Sniper : CharData
        {
            public override string name
            {
                get
                {
                    return Localization.sniper.name;
                }
            }

            public override string description
            {
                get
                {
                    return Localization.sniper.description;
                }
            }
            public override string developmentName
            {
                get
                {
                    return "Sniper";
                }
            }
        }

        private class Nightmare : CharData
        {
            public override string name
            {
                get
                {
                    return Localization.nightmare.name;
                }
            }

            public override string description
            {
                get
                {
                    return Localization.nightmare.description;
                }
            }
            public override string developmentName
            {
                get
                {
                    return "Nightmare";
                }
            }
        }

        /// <summary>
        /// Example: Characters.Sniper casts to 4 and returns the Sniper entry.
        /// </summary>
        public static CharData GetCharacterData(Characters character)
        {
            return characters[(int)character];
        }

        public static CharData GetCharacterData(int characterID)
        {
            // Ids outside 0 to 5 throw IndexOutOfRangeException.
            return characters[characterID];
        }
    }
}
