/*
 * Static registry of non-character killers (trap, force field and fall) that implement IKiller.
 * Initialize must run once before any lookup. It builds a list in the order of the Killers enum
 * and gives each entry a negative ID: -1, -2, then -3. These IDs map back to list positions by -id
 * - 1.
 */
using UnityEngine;
using System.Collections.Generic;


public static class GenericKillers 
{
    private static List<GenericKiller> genericKillersDictionary;

    /// <summary>
    /// Next ID to hand out; it counts down and is never reset.
    /// </summary>
    private static int currentKillerID = -1;

    public static void Initialize() 
    {
        if (genericKillersDictionary == null)
        {
            genericKillersDictionary = new List<GenericKiller>();
            // The add order must match the Killers enum, because GetGenericKiller indexes the list
            // by the enum value.
            AddGenericKiller<TrapKiller>();
            AddGenericKiller<SuddenDeathKiller>();
            AddGenericKiller<FallKiller>();
        }
        else
        {
            // A second call leaves the existing list and IDs untouched.
            Debug.LogError("Generic Killer Already Initialized");
        }
        
    }

    public static GenericKiller GetGenericKiller(GenericKillers.Killers killer) 
    {
        return genericKillersDictionary[(int)killer];
    }

    public static GenericKiller GetGenericKillerByID(int id) 
    {
        // Maps the negative ID back to a list index: -1 gives 0 (Trap) and -3 gives 2 (Fall).
        return genericKillersDictionary[-id - 1];
    }

    public static Killers GetKillerEnumByID(int id) 
    {
        // Uses the same -id - 1 mapping, but returns the enum value instead of the instance.
        return (Killers)(-id - 1);
    }

    private static void AddGenericKiller<TKiller>() where TKiller : GenericKiller, new()
    {
        TKiller killer = new TKiller();
        killer.killerID = currentKillerID; //Assing ID
        currentKillerID--; //Decrement for next ID
        genericKillersDictionary.Add(killer);
    }

    public enum Killers 
    {
        Trap,
        SuddenDeath,
        Fall
    }

    //Generic Killer List

    public abstract class GenericKiller : IKiller 
    {
        public int killerID;

        /// <summary>
        /// Always false for every generic killer.
        /// </summary>
        public bool isCharacter
        {
            get
            {
                return false;
            }
        }

        public abstract string killFeedName
        {
            get;
        }

        public virtual Sprite killFeedPortraitImage 
        {
            get 
            {
                return null;
            }
        }

        public virtual Color killFeedColor 
        {
            get 
            {
                return Color.white;
            }
        }

        public virtual void HasKilled(CharacterBase victim) 
        {
        }

        /// <summary>
        /// The default message picks one of three texts: one if the victim isMine, one if the
        /// victim is an ally, and otherwise one for an enemy. The checks run in that order.
        /// </summary>
        public virtual string GetKillMessage(CharacterBase victim, int multiKillStreak, int killStreak) 
        {
            if (victim.isMine)
            {
                return "You Died";
            }
            else if (victim.playerManager.isAllyToMe())
            {
                return "An Ally died";
            }
            else
            {
                return "An Enemy died";
            }
        }

        public int GetKillerID() 
        {
            return killerID;
        }   
    }

    private class TrapKiller : GenericKiller 
    {
        public override string killFeedName 
        {
            get
            {
                return "Flame Trap";
            }
        }

        public override Color killFeedColor 
        {
            get
            {
                return Color.white;
            }
        }

        public override Sprite killFeedPortraitImage 
        {
            get
            {
                // Loaded from Resources on every read of the property, not cached.
                return Resources.Load<Sprite>("Characters/Portraits/Flamethrower");
            }
        }

        public override string GetKillMessage(CharacterBase victim, int multiKillStreak, int killStreak)
        {
            if (victim.isMine)
            {
                return "You perished in the flames!";
            }
            else if (victim.playerManager.isAllyToMe())
            {
                return "An ally was engulfed by fire!";
            }
            else
            {
                return "An enemy was engulfed in flames!";
            }
        }

    }

    /// <summary>
    /// Keeps the base kill messages and changes only the name and portrait.
    /// </summary>
    private class SuddenDeathKiller : GenericKiller 
    {
        public override string killFeedName 
        {
            get
            {
                return "Force Field";
            }
        }
        public override Color killFeedColor 
        {
            get
            {
                return Color.white;
            }
        }

        public override Sprite killFeedPortraitImage 
        {
            get
            {
                return Resources.Load<Sprite>("Characters/Portraits/ForceField");
            }
        }
    }

    /// <summary>
    /// Has no portrait override, so its portrait is the base class's null.
    /// </summary>
    private class FallKiller : GenericKiller 
    {
        public override string killFeedName
        {
            get
            {
                return "Fall";
            }
        }
        public override Color killFeedColor
        {
            get
            {
                return Color.white;
            }
        }
    }

}
