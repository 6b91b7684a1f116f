/*
 * PlaySkillAttack is a coroutine. It makes sure a battle root exists, finds the skill display and
 * the maids by position, and makes up a random damage for each defender. It then yields one replay
 * command object per skill command, so each runs to its end before the next starts. When an
 * attacker is found, it steps forward first and back at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The attack half of the skill display tester: plays skill display `display` of the test report's maids,
/// the attacker at position `attackerPos` of the attacking team (m_myAttack: my team attacks) on the defenders
/// at positions `defPositions` of the other team, with made-up damages, command by command as a battle does.
/// </summary>
public partial class BattleSkills
{
    IEnumerator PlaySkillAttack(int display, int attackerPos, int[] defPositions)
    {
        // The skill library lives on the battle root, so a root is made from its prefab when none
        // exists; the BattleManager on it sets ins when it wakes.
        if (BattleManager.ins == null)
        {
            GameObject rootPrefab = Resources.Load("Prefabs/BattleRoot") as GameObject;
            MonoUtil.CreatePrefab(rootPrefab, "BattleRoot", null);
        }
        // This takes the first display whose ID matches; with none, the coroutine ends without
        // playing anything.
        BattleSkill skill = BattleManager.ins.m_skillLib.m_skillList.Find(x => x.m_displayID == display);
        if (skill == null)
        {
            Debug.LogWarning("Skill display not found: " + display);
            yield break;
        }

        BattleInitInfo init = BattleLog.TestReport.m_init;
        List<BattleUnit> attackTeam = m_myAttack ? init.Team1Units : init.Team2Units;
        List<BattleUnit> defendTeam = m_myAttack ? init.Team2Units : init.Team1Units;

        BattleUnit attackerUnit = attackTeam.Find(x => x.m_position == attackerPos);
        // A missing attacker is allowed: the step in and out are skipped, and a Bullet command
        // fires from a team's effect root instead.
        BUS_Replay attacker = attackerUnit != null ? attackerUnit.GetState<BUS_Replay>() : null;

        List<BUS_Replay> defenderList = new List<BUS_Replay>();
        // Positions without a maid, or whose maid has no replay state, are skipped, so there may
        // be fewer defenders than defPositions; with none at all, nothing plays.
        for (int i = 0; i < defPositions.Length; i++)
        {
            int pos = defPositions[i];
            BattleUnit unit = defendTeam.Find(x => x.m_position == pos);
            if (unit != null && unit.GetState<BUS_Replay>() != null)
            {
                defenderList.Add(unit.GetState<BUS_Replay>());
            }
        }
        if (defenderList.Count < 1)
        {
            Debug.LogWarning("No defenders at the given positions.");
            yield break;
        }
        BUS_Replay[] defenders = defenderList.ToArray();

        int[] damages = new int[defenders.Length];
        for (int i = 0; i < damages.Length; i++)
        {
            // Integer Random.Range excludes the maximum, so each made-up damage is 100 to 999.
            damages[i] = Random.Range(100, 1000);
        }

        if (attacker != null)
        {
            yield return new CR_StepInside(attacker, 1, 0.1667f, 60f);
        }
        foreach (BattleSkillCommand command in skill.m_commands)
        {
            // Command types not listed here play nothing, and the next command follows.
            switch (command.m_command)
            {
            case E_SkillCommand.Claw:
                yield return new CR_Slash(defenders, damages, false, 0.07f, 0.55f, 0.07f);
                break;
            case E_SkillCommand.SingleParticle:
                yield return new CR_SingleParticle(attacker, defenders, damages, command);
                break;
            case E_SkillCommand.Bullet:
                if (attacker != null)
                {
                    yield return new CR_Bullet(attacker, defenders, damages, command);
                }
                else
                {
                    // Where the defenders are anchored at the bottom, the shot comes from the
                    // foe's effect root; otherwise it comes from mine.
                    bool isBottom = defenders[0].m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
                    Transform attackerTrans = isBottom ? Singleton<MenuBattle>.ins.m_menuCtrl.m_effectRootFoe : Singleton<MenuBattle>.ins.m_menuCtrl.m_effectRootMe;
                    yield return new CR_Bullet(attackerTrans, defenders, damages, command);
                }
                break;
            case E_SkillCommand.TeamParticle:
                yield return new CR_TeamParticle(attacker, defenders, damages, command);
                break;
            case E_SkillCommand.AttackInRow:
                {
                    // Strikes defenders[0] once per entry of damages and flips the slash direction
                    // each time: three defenders give three slashes on the first one, with
                    // damages[0], [1] and [2].
                    bool flip = false;
                    for (int i = 0; i < damages.Length; i++)
                    {
                        yield return new CR_Slash(defenders[0], damages[i], command.m_soundNames[0], command.m_soundDelays[0], flip, 0.05f, 0.05f, 0.05f);
                        flip = !flip;
                    }
                }
                break;
            case E_SkillCommand.Absorb:
                yield return new CR_Absorb(attacker, defenders, damages, command);
                break;
            }
        }
        if (attacker != null)
        {
            // The same step with direction -1 instead of 1, and the same timing, returns the
            // attacker.
            yield return new CR_StepInside(attacker, -1, 0.1667f, 60f);
        }
    }
}
