/*
 * Field bag carrying a skill id together with its enemy, target team and target seat indices.
 */
using UnityEngine;

public class JFSkillParam
{
	public JFTeam enemy_team;

	public JFFighter enemy;

	public int[] all_target_seat;

	public JFTeam target_team;

	public int skill_id;
}
