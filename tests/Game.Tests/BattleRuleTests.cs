/*
 * Checks the battle engine's rules directly on fighters and teams rather than through a client.
 * xUnit builds the class once per test, so the constructor creates a World from the bundle folder
 * before every Fact; the helpers then look NPCs and buffs up in StaticConfigure.ins. InitTeam
 * turns NPC ids into a BattleInitTeam, Team wraps it in a JFTeam, and the tests call fighter and
 * team methods and read the BattleAction list each call appends to.
 */
using System;
using System.Collections.Generic;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules the battles rest on, on the game's engine (JFBattle, JFTeam, JFFighter, BattleRandom) with
    /// the configure tables the server reads.</summary>
    public class BattleRuleTests
    {
        public BattleRuleTests()
        {
            // The World is not kept; only the configure tables read through StaticConfigure.ins
            // are used.
            new World(BundleData.FindFolder(AppContext.BaseDirectory));
        }

        static BattleInitTeam InitTeam(int team, params int[] npcIds)
        {
            List<BattleUnit> units = new List<BattleUnit>();
            // Unit ids are team * 5 + i, so team 0 uses 0 to 4 and team 1 uses 5 to 9; an id
            // missing from battlenpcs makes Find return null and this line throw.
            for (int i = 0; i < npcIds.Length; i++)
                units.Add(StaticConfigure.ins.battlenpcs.Find(x => x.id == npcIds[i]).GetBattleUnit(team * 5 + i, team, i + 1, E_BattleUnitType.NPC));
            BattleInitTeam init = new BattleInitTeam();
            init.SetFighters(units);
            return init;
        }

        static JFTeam Team(int team, BattleInitTeam init)
        {
            JFTeam t = new JFTeam();
            t.Init(init, team);
            return t;
        }

        /// <summary>
        /// Returns null for an id missing from the table.
        /// </summary>
        static SkillBuffConfigure Buff(int id) { return StaticConfigure.ins.skillBuffs.Find(x => x.id == id); }

        [Fact]
        public void BattleRandomGivesTheSameSequenceForASeed()
        {
            BattleRandom r = new BattleRandom(0);
            // Seed 0 gives this fixed start, compared to 6 decimal places.
            Assert.Equal(0.4159994f, r.ran(), 6);
            Assert.Equal(0.0919649f, r.ran(), 6);
            Assert.Equal(0.7564105f, r.ran(), 6);
            // RanCount counts the draws taken so far.
            Assert.Equal(3, r.RanCount);
            BattleRandom a = new BattleRandom(12345), b = new BattleRandom(12345), c = new BattleRandom(7);
            for (int i = 0; i < 200; i++) Assert.Equal(a.ran(), b.ran());
            for (int i = 0; i < 1000; i++)
            {
                // The upper bound is exclusive: Next(2, 5) stays in 2 to 4 and Range(0, 1) is
                // always 0.
                int n = c.Next(2, 5);
                Assert.InRange(n, 2, 4);
                Assert.Equal(0, c.Range(0, 1));
            }
            int[] perm = new BattleRandom(3).GetRandArray(0, 5, 5);
            Array.Sort(perm);
            // After sorting the five draws are exactly 0 to 4, so none repeats.
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, perm);
        }

        [Fact]
        public void DamageFollowsAttackAgainstDefenceAndTheElements()
        {
            JFTeam a = Team(0, InitTeam(0, 8110, 8101, 8102)), b = Team(1, InitTeam(1, 8110, 8101));
            List<BattleAction> log = new List<BattleAction>();
            // attack 100 >= defence 50 * 1.25: (100 - 50) x element 1 (same nature)
            Assert.Equal(50, a.fighters[0].DoAttack(b.fighters[0], 100, log).attack_value);
            // 500 HP - 50 = 450.
            Assert.Equal(450, b.fighters[0].currentHP);
            // attack 50 < 62.5: 50 x 0.25 / 1.25 x 2.5^(50 / 62.5 - 1) = 8.3
            Assert.Equal(8, a.fighters[0].DoAttack(b.fighters[0], 50, log).attack_value);
            // nature 0 against 1 wins (ke3 of the table row of the attacker's rarity 3), 1 against 0 loses (beike3),
            // 2 against 0 wins over the circle
            Assert.Equal(1.5f, a.fighters[0].CalcAttrValue(b.fighters[1]).ratio);
            Assert.Equal(0.5f, b.fighters[1].CalcAttrValue(a.fighters[0]).ratio);
            Assert.Equal(1.5f, a.fighters[2].CalcAttrValue(b.fighters[0]).ratio);
        }

        [Fact]
        public void ShieldPoisonImmunityAndSurvivingAFatalHit()
        {
            List<BattleAction> log = new List<BattleAction>();
            JFFighter plain = Team(0, InitTeam(0, 8110)).fighters[0];
            // A shield of 1 absorbs the whole hit of 100, so HP stays at 500.
            plain.AddShield(1);
            Assert.Equal(0, plain.BeAttacked(new JFAttackParam { attack_value = 100 }, log).attack_value);
            Assert.Equal(500, plain.currentHP);
            plain.RemoveShield(log);
            Assert.Equal(E_BattleAction.RemoveShield, log[log.Count - 1].Action);

            Assert.True(plain.AddBuff(Buff(8514), log));
            plain.BuffAction(log);
            Assert.Equal(E_BattleAction.Damage, log[log.Count - 1].Action);
            // Buff 8514 takes 30 a tick: 500 → 470.
            Assert.Equal(470, plain.currentHP);
            plain.currentHP = 10;
            plain.BuffAction(log);
            // At 10 HP the tick leaves 1 instead of killing.
            Assert.Equal(1, plain.currentHP);

            BattleInitTeam guardInit = InitTeam(0, 8111);
            JFFighter guard = Team(0, guardInit).fighters[0];
            // NPC 8111 starts immune, which is logged during team setup, so the poison buff is
            // refused.
            Assert.Contains(guardInit.m_actions, x => x.Action == E_BattleAction.StartImmune);
            Assert.False(guard.AddBuff(Buff(8514), log));
            guard.BeAttacked(new JFAttackParam { attack_value = 10000 }, log);
            Assert.Equal(1, guard.currentHP);
            // The first fatal hit leaves 1 HP and logs ReceiveFetalAttack; the second one kills.
            Assert.Equal(E_BattleAction.ReceiveFetalAttack, log[log.Count - 1].Action);
            guard.BeAttacked(new JFAttackParam { attack_value = 10000 }, log);
            Assert.True(guard.IsDead());
            Assert.Equal(E_BattleAction.Die, log[log.Count - 1].Action);
        }

        [Fact]
        public void TauntDrawsTheEnemysAttack()
        {
            JFTeam mine = Team(0, InitTeam(0, 8110, 8110, 8110)), foes = Team(1, InitTeam(1, 8110));
            List<BattleAction> log = new List<BattleAction>();
            Assert.True(mine.fighters[2].AddBuff(Buff(8517), log));
            // The taunting fighter is index 2 of team 0, whose unit id is 0 * 5 + 2 = 2, the id
            // the enemy's attack targets.
            Assert.Equal(2, mine.GetChaofenger());
            foes.fighters[0].Action(mine, log);
            BattleAction attack = log.Find(x => x.Action == E_BattleAction.Attack);
            Assert.Equal(new long[] { 2 }, attack.m_targetIDs);
        }

        [Fact]
        public void CaptainAndComboBonusesRaiseTheTeam()
        {
            BattleInitTeam init = InitTeam(0, 8110, 8110);
            init.m_captainSkill = 8501;   // attack +20%, defence +10%, health +10%
            init.m_passiveCombo = new[] { 8509 };   // attack +50%
            JFTeam team = Team(0, init);
            // The bonuses add: 100 × (1 + 0.2 + 0.5) = 170, not 100 × 1.2 × 1.5 = 180; defence 50
            // × 1.1 = 55, health 500 × 1.1 = 550.
            Assert.Equal(170, team.fighters[0].currentAttack);
            Assert.Equal(55, team.fighters[0].currentDefence);
            Assert.Equal(550, team.fighters[1].currentHP);
            Assert.Contains(init.m_actions, x => x.Action == E_BattleAction.CaptainSkill && x.m_skillID == 8501);
            Assert.Contains(init.m_actions, x => x.Action == E_BattleAction.Combo && x.m_skillID == 8509);
        }

        [Fact]
        public void ABattleItemIsUsedOnceTheTeamHasLostEnoughHP()
        {
            BattleInitTeam init = InitTeam(0, 8110);
            // One item 8603 in the first slot.
            init.m_battleItem = new[] { 8603, 0, 0, 0 };
            init.m_itemAmount = new[] { 1, 0, 0, 0 };
            JFTeam mine = Team(0, init), foes = Team(1, InitTeam(1, 8110));
            List<BattleAction> log = new List<BattleAction>();
            mine.fighters[0].totalLostHP = 50;   // 10% lost: not yet
            mine.UseAssistItem(foes, log);
            Assert.Empty(log);
            mine.fighters[0].totalLostHP = 100;   // 20% lost: the first item (at 15%)
            mine.UseAssistItem(foes, log);
            Assert.Equal(E_BattleAction.BattleItem, log[0].Action);
            Assert.Equal(8603, log[0].m_skillID);
            // The item deals 50 to the foe: 500 → 450.
            Assert.Equal(new[] { 50 }, log.Find(x => x.Action == E_BattleAction.Effect).m_damages);
            Assert.Equal(450, foes.fighters[0].currentHP);
            log.Clear();
            // The single item is spent, so a second call logs nothing.
            mine.UseAssistItem(foes, log);
            Assert.Empty(log);
        }

        [Fact]
        public void AnEffectAimedAtOneEnemyTakesItFromTheEnemyTeam()
        {
            JFTeam mine = Team(0, InitTeam(0, 8110)), foes = Team(1, InitTeam(1, 8110, 8101, 8102));
            foreach (int target in new[] { 1, 2 })   // one enemy; one enemy and its neighbours
            {
                JFSkillParam para = new JFSkillParam { enemy_team = foes };
                // GetSkillTarget fills para.enemy from para.enemy_team.
                mine.GetSkillTarget(para, new EffectConfigure { target = target });
                Assert.Contains(para.enemy, foes.fighters);
            }
        }

        [Fact]
        public void ABattleThatOutlastsTheRoundLimitIsLost()
        {
            // Both teams are a single 8111, which survives its first fatal hit; seed 5 makes the
            // run repeatable.
            BattleLog log = new BattleLog { m_init = new BattleInitInfo { m_randomSeed = 5, m_team1Init = InitTeam(0, 8111), m_team2Init = InitTeam(1, 8111) } };
            JFBattle battle = new JFBattle();
            battle.Init(log.m_init);
            battle.DoBattle(log);
            // The battle stops at MAX_ROUND rounds and is not a victory.
            Assert.Equal(JFBattle.MAX_ROUND, log.m_roundList.Count);
            Assert.False(log.IsVictory());
            // The enemy still has HP after the round at index 9.
            Assert.True(log.m_roundList[9].m_curTeam2HPs[0] > 0);
        }
    }
}
