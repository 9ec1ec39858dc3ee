/*
 * Free-for-all mode without rounds that respawns players at default spawns after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FFADeathMatchMode : GameModeBase
{
	public FFADeathMatchMode() {
		hasTeams = false;
		hasRounds = false;
		hasRespawn = true;
		forceDefaultSpawnsAtRespawn = true;
		respawnTime = 3f;
	}
}
