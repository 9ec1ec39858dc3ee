/*
 * Configures a team mode without rounds, respawning at default spawns after three seconds.
 */
using UnityEngine;

public class TeamDeathMatchMode : GameModeBase
{
	public TeamDeathMatchMode()
	{
		hasTeams = true;
		hasRounds = false;
		hasRespawn = true;
		forceDefaultSpawnsAtRespawn = true;
		respawnTime = 3.0f;
	}
}
