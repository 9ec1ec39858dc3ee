/*
 * Configures a team mode played in rounds without respawning.
 */
using UnityEngine;

public class TeamCompetitiveMode : GameModeBase
{
	public TeamCompetitiveMode()
	{
		hasTeams = true;
		hasRounds = true;
		hasRespawn = false;
	}
}
