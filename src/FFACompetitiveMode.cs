/*
 * Free-for-all, round-based mode without respawn and with 45 seconds to choose a character.
 */
using UnityEngine;

public class FFACompetitiveMode : GameModeBase
{
	public FFACompetitiveMode() {
		hasTeams = false;
		hasRounds = true;
		hasRespawn = false;
		chooseCharacterTime = 45f;
	}
}
