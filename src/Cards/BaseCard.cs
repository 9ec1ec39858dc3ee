/*
 * Base class for every card. A subclass supplies fixed text, a rarity, an owning character and an
 * icon key, and ApplyModifier changes the target character. The art getter reloads its sprite from
 * Cards/Icons on every read.
 */
using UnityEngine;
using CharactersData = TeleportBrawlData.CharactersData;

namespace Cards{
	public abstract class BaseCard {

		public int cardID = -1;

		public enum Rarity{
			common,
			rare,
			epic,
			legendary
		}
		public abstract string name { get; }
		public abstract string description { get; }
		public abstract Rarity rarity{ get; }
		public abstract CharactersData.Characters character{ get; }
		protected virtual string artKey { get { return string.Empty; } }

		public Sprite art { get {return Resources.Load<Sprite>("Cards/Icons/" + artKey);} }
		public abstract void ApplyModifier(CharacterBase targetCharacter);
	}
}
