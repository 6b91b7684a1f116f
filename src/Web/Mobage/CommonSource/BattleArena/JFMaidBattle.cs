/*
 * Simulates one combatant in a turn-based team battle and writes every visible event as a
 * BattleAction record into a caller-supplied actions_log list. Init copies the unit's configured
 * stats, applies its passive skills, and builds the buff handler table; Action is then called once
 * per turn. Each turn runs the per-buff updates, picks an attack (taunt target, then an active
 * skill, then a normal attack), fires kill and after-attack passives, and counts buffs down. All
 * damage goes through DoAttack and BeAttacked, which share the HP fields and the shield and buff
 * state. Init must finish before AddBuff or Action, because only Init fills buff_action_dic.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JFFighter
{
    /// <summary>
    /// Buff that AttackUseNextRoundSkill puts on its own caster. materialID 101 maps to StartHunmi,
    /// so the caster skips its next action. good_bad 1 lets it past the shield and immunity checks
    /// in AddBuff. Its negative id stops AddBuff and CheckBuff from logging RemoveBuff when it
    /// ends.
    /// </summary>
    public static SkillBuffConfigure m1007buff = new SkillBuffConfigure { id = -107, good_bad = 1, category = 1, type = 9, priority = 10, round = 2, materialID = 101 };

    /// <summary>
    /// Flat attack bonus set by the 106/112 buff handlers and zeroed when they exit. It is added to
    /// currentAttack in both attack-value methods.
    /// </summary>
    public int comboAttack;//连击攻击
    public int itemAttack;//道具攻击
    /// <summary>
    /// Multiplier applied after the flat attack terms are summed. StartRuohua lowers it, for
    /// example paramX 0.3 gives 0.7, and ExitRuohua sets it back to 1.
    /// </summary>
    public float attackBuff = 1f;//攻守结算比例
    public int attackRatio = 1;
    /// <summary>
    /// Added to currentDefence in DoAttack. Handlers 106, 112 and 118 add to it and subtract the
    /// same amount on exit, so several of them can stack.
    /// </summary>
    public int comboDefence;//连击防御
    public int itemDefence;//道具防御
    /// <summary>
    /// Scales the defender's summed defence in DoAttack. StartRuohua lowers it through paramY.
    /// </summary>
    public float defenceBuff = 1f;//攻守结算比例

    public int status;//状态，0正常，1锁定，2死亡，3消失

    public bool type_npc;

    /// <summary>
    /// While true, Action skips all attacking that turn, but buffs still update and count down.
    /// </summary>
    public bool hunmi;//昏迷
    /// <summary>
    /// While true, Action never tries an active skill, but a normal attack still happens.
    /// </summary>
    public bool mabi;//麻痹
    public bool zhongdu;//中毒
    public bool pofang;//破防
    public bool tuoli;//脱离
    public bool gangti;//刚体
    public bool dali;//大力
    public bool tipo;//体魄
    /// <summary>
    /// Count of hits still to be absorbed. While above zero, BeAttacked takes no damage and AddBuff
    /// rejects any buff with good_bad 0. RemoveShield lowers it once per attack or skill.
    /// </summary>
    public int shield;//护盾

    /// <summary>
    /// Bitmask of immune buff categories from passive skills, where bit n blocks category n. 65535
    /// is used as "all categories". ClearStatus does not reset it.
    /// </summary>
    public int anti_buff_category;//免疫分类
    /// <summary>
    /// Bitmask from immunity buffs (material 110). It is combined with the passive mask in AddBuff.
    /// </summary>
    public int item_anti_buff_category;//道具免疫分类
    public int item_all_anti_buff_category;//道具全分类免疫

    /// <summary>
    /// Active buffs, at most one per buff type, because AddBuff replaces or rejects a buff of a
    /// type already present.
    /// </summary>
    public List<JFBuff> all_buff = new List<JFBuff>();//状态历表

    //--------------------------------------临时数据--------------------------------------

    public int currentHP;
    /// <summary>
    /// Running total of HP removed by poison ticks and by BeAttacked.
    /// </summary>
    public int totalLostHP;

    /// <summary>
    /// Zero-based position in the team. Logs identify a fighter as seat + teamId * 5; for example
    /// seat 2 in team 1 gives actor ID 7.
    /// </summary>
    public int seat;
    public BattleUnit maid;
    public JFTeam team;

    /// <summary>
    /// Active skill IDs still usable. UseActiveSkill removes each one after it fires, so each fires
    /// at most once per battle.
    /// </summary>
    public List<int> active_skill;
    /// <summary>
    /// Passive skills sorted by timing in UseInitPassiveSkill. This list is read on lethal damage;
    /// the next three are read on a kill, after a normal attack, and by FixDamageSkill.
    /// </summary>
    public List<SkillConfigure> passive_skill_dead;
    public List<SkillConfigure> passive_skill_killenemy;
    public List<SkillConfigure> passive_skill_afterattack;
    public List<SkillConfigure> passive_skill_callmagic;

    /// <summary>
    /// cardAttack is the raw configured value, which GetSkillAttackValue scales by the skill
    /// multiplier. baseAttack is the value after passives and addition ratios, and currentAttack
    /// starts equal to it.
    /// </summary>
    public int cardAttack;
    public int baseAttack;
    public int currentAttack;
    public int cardDefence;
    public int baseDefence;
    public int currentDefence;
    /// <summary>
    /// cardHP is the configured HP. baseHP is the value after passives, and percent buffs scale
    /// from it. currentBaseHP is the current maximum, which HP buffs raise and lower. currentHP
    /// never goes above it through healing.
    /// </summary>
    public int cardHP;
    public int baseHP;
    public int currentBaseHP;

    /// <summary>
    /// Damage this fighter dealt through DoAttack during the current skill effect. It is reset at
    /// the start of each effect or buff step, and AttackAndTakeEnemyHPSkill reads it to size its
    /// heal.
    /// </summary>
    public int effect_damage_hp;

    /// <summary>
    /// Per-turn results reset in Action. DoAttack sets the kill flag, which decides whether the
    /// kill passives fire.
    /// </summary>
    public bool round_kill_enemy;
    public int round_damage_hp;

    /// <summary>
    /// Multipliers taken from JFSkillRatio in Init. They apply to attack and defence but not to HP.
    /// </summary>
    public float additionAttackRatio;
    public float additionDefenceRatio;

    /// <summary>
    /// Resets the fighter on death, called from BeAttacked. Buffs are dropped without running their
    /// exit actions, and the flag and value fields those actions would touch are reset directly
    /// here instead. anti_buff_category is kept.
    /// </summary>
    public void ClearStatus()
    {
        comboAttack = 0;
        itemAttack = 0;
        attackBuff = 1f;
        attackRatio = 1;
        comboDefence = 0;
        itemDefence = 0;
        defenceBuff = 1f;
        status = 0;

        hunmi = false;
        mabi = false;
        zhongdu = false;
        pofang = false;
        tuoli = false;
        gangti = false;
        dali = false;
        tipo = false;
        shield = 0;

        item_anti_buff_category = 0;
        item_all_anti_buff_category = 0;

        all_buff = new List<JFBuff>();

        // Drops this seat from the team's taunt registry so enemies stop being forced to attack a
        // dead fighter.
        team.RemoveChaofenger(seat);
    }

    //初始化奇幻宝贝
    public void Init(JFTeam team, BattleUnit unit, JFSkillRatio skillRatio, List<BattleAction> actions)
    {
        // m_position is one-based, so subtracting 1 gives the zero-based seat used for every log
        // ID and seat lookup.
        seat = unit.m_position - 1;
        maid = unit;
        this.team = team;

        // Copied into a new list because UseActiveSkill removes entries, and the configured array
        // must stay unchanged.
        active_skill = new List<int>(maid.Conf.activeSkills);
        passive_skill_dead = new List<SkillConfigure>();
        passive_skill_killenemy = new List<SkillConfigure>();
        passive_skill_afterattack = new List<SkillConfigure>();
        passive_skill_callmagic = new List<SkillConfigure>();

        if (maid.HasAttribute(E_BattleUnitType.NPC))
        {
            type_npc = true;
        }

        // Card and base values start equal. UseInitPassiveSkill then rewrites the base values, so
        // this assignment must come first.
        cardAttack = baseAttack = maid.Conf.atk;
        cardDefence = baseDefence = maid.Conf.def;
        cardHP = baseHP = maid.Conf.hp;
        totalLostHP = 0;
        additionAttackRatio = skillRatio.additionAttackRatio;
        additionDefenceRatio = skillRatio.additionDefenceRatio;

        // Runs before buff_action_dic exists. This is safe only because the passive handling here
        // never calls AddBuff.
        UseInitPassiveSkill(skillRatio, actions);


        // Maps a buff's materialID to its start, per-turn, exit and extra-round handlers. The
        // handlers are bound to this instance, so every fighter builds its own table. AddBuff uses
        // the indexer, which throws KeyNotFoundException for any materialID not registered below.
        buff_action_dic = new Dictionary<int, JFBuffActions>();
        buff_action_dic[101] = new JFBuffActions
        {
            start_action = StartHunmi,
            update_action = EmptyAction,
            exit_action = ExitHunmi,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[102] = new JFBuffActions
        {
            start_action = StartMabi,
            update_action = EmptyAction,
            exit_action = ExitMabi,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[103] = new JFBuffActions
        {
            start_action = StartZhongdu,
            update_action = UpdateZhongdu,
            exit_action = ExitZhongdu,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[104] = new JFBuffActions
        {
            start_action = StartRuohua,
            update_action = EmptyAction,
            exit_action = ExitRuohua,
            round_count = GeneralRoundCount,
        };
        // 106, 109, 112 and 118 use QianghuaRoundCount, which adds one round when paramY is
        // non-zero. The other materials use GeneralRoundCount, which adds none.
        buff_action_dic[106] = new JFBuffActions
        {
            start_action = StartQianghua,
            update_action = EmptyAction,
            exit_action = ExitQianghua,
            round_count = QianghuaRoundCount,
        };
        buff_action_dic[109] = new JFBuffActions
        {
            start_action = StartItemQianghua,
            update_action = EmptyAction,
            exit_action = ExitItemQianghua,
            round_count = QianghuaRoundCount,
        };
        buff_action_dic[110] = new JFBuffActions
        {
            start_action = StartImmune,
            update_action = EmptyAction,
            exit_action = ExitImmune,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[111] = new JFBuffActions
        {
            start_action = StartZhongdu,
            update_action = UpdateZhongduSpecial,
            exit_action = ExitZhongdu,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[112] = new JFBuffActions
        {
            start_action = StartPercentQianghua,
            update_action = EmptyAction,
            exit_action = ExitPercentQianghua,
            round_count = QianghuaRoundCount,
        };
        buff_action_dic[113] = new JFBuffActions
        {
            start_action = StartHuixue,
            update_action = UpdateHuixue,
            exit_action = ExitHuixue,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[114] = new JFBuffActions
        {
            start_action = StartHuixue,
            update_action = UpdateHuixueSpecial,
            exit_action = ExitHuixue,
            round_count = GeneralRoundCount,
        };
        buff_action_dic[118] = new JFBuffActions
        {
            start_action = StartChaofeng,
            update_action = EmptyAction,
            exit_action = ExitChaofeng,
            round_count = QianghuaRoundCount,
        };
    }

    //被动技能
    public void UseInitPassiveSkill(JFSkillRatio baseSkillRatio, List<BattleAction> actions_log)
    {
        // Stat bonuses are summed into this local copy. The AP/BP restore passives below write to
        // baseSkillRatio instead.
        JFSkillRatio skill_ratio = new JFSkillRatio
        {
            attack = baseSkillRatio.attack,
            defence = baseSkillRatio.defence,
            health = baseSkillRatio.health,
        };

        for (int i = 0; i < maid.Conf.passiveSkills.Length; i++)
        {
            // Zero or negative entries are empty passive slots.
            if (maid.Conf.passiveSkills[i] <= 0)
            {
                continue;
            }

            SkillConfigure skill_data = StaticConfigure.ins.skills.Find(x => x.id == maid.Conf.passiveSkills[i]);
            // Timing 3 changes stats or immunity at setup, and timing 4 adds AP/BP restore on a
            // random roll. Timings 5–8 only file the skill into a list that is read later in
            // battle. Any other timing is ignored.
            switch (skill_data.timing)
            {
                case 3:
                    // Condition 0 always applies. The skill-use record is logged before its
                    // effects, and both effect slots are handled the same way.
                    if (skill_data.condition == 0)
                    {
                        BattleAction ba1 = team.InitOneActionLog();
                        ba1.Action = E_BattleAction.Skill;
                        ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                        ba1.m_skillID = skill_data.id;
                        actions_log.Add(ba1);

                        if (skill_data.effect1 != 0)
                        {
                            EffectConfigure effect1_data = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect1);
                            switch (effect1_data.materialID)
                            {
                                // Material 2001 adds fractional bonuses. For example, paramX 0.1
                                // and paramX 0.05 from two passives sum to +0.15 attack, which is
                                // applied once at the end.
                                case 2001:
                                    skill_ratio.attack += effect1_data.paramX;
                                    skill_ratio.defence += effect1_data.paramY;
                                    skill_ratio.health += effect1_data.paramA;
                                    break;
                                case 2010:
                                    // Once full immunity (65535) is set, later immunity passives
                                    // change nothing and log nothing.
                                    if (anti_buff_category != 65535)
                                    {
                                        if (effect1_data.paramX == -1)
                                        {
                                            anti_buff_category = 65535;
                                        }
                                        else
                                        {
                                            // paramX is a category index used as a bit position.
                                            // For example, category 3 sets bit value 8, matching
                                            // the 1 << category test in AddBuff.
                                            anti_buff_category = anti_buff_category | (1 << ((int)effect1_data.paramX));
                                        }

                                        BattleAction ba2 = team.InitOneActionLog();
                                        ba2.Action = E_BattleAction.StartImmune;
                                        ba2.m_actorIDs = new long[] { seat + team.teamId * 5 };
                                        // The log carries the immune category (or -1) in the
                                        // damage slot.
                                        ba2.m_damages = new int[] { (int)effect1_data.paramX };
                                        actions_log.Add(ba2);
                                    }
                                    break;
                            }
                        }

                        if (skill_data.effect2 != 0)
                        {
                            EffectConfigure effect2_data = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect2);
                            switch (effect2_data.materialID)
                            {
                                case 2001:
                                    skill_ratio.attack += effect2_data.paramX;
                                    skill_ratio.defence += effect2_data.paramY;
                                    skill_ratio.health += effect2_data.paramA;
                                    break;
                                case 2010:
                                    if (anti_buff_category != 65535)
                                    {
                                        if (effect2_data.paramX == -1)
                                        {
                                            anti_buff_category = 65535;
                                        }
                                        else
                                        {
                                            anti_buff_category = anti_buff_category | (1 << ((int)effect2_data.paramX));
                                        }

                                        BattleAction ba3 = team.InitOneActionLog();
                                        ba3.Action = E_BattleAction.StartImmune;
                                        ba3.m_actorIDs = new long[] { seat + team.teamId * 5 };
                                        ba3.m_damages = new int[] { (int)effect2_data.paramX };
                                        actions_log.Add(ba3);
                                    }
                                    break;
                            }
                        }
                    }
                    else if (skill_data.condition == 4)
                    {
                        // Condition 4 applies only when the unit is at its configured max level,
                        // and only stat bonuses (2001) are handled in this branch. The skill is
                        // logged only when it applies.
                        if (maid.m_level == maid.Conf.maxLV)
                        {
                            if (skill_data.effect1 != 0)
                            {
                                EffectConfigure effect1_data = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect1);
                                switch (effect1_data.materialID)
                                {
                                    case 2001:
                                        skill_ratio.attack += effect1_data.paramX;
                                        skill_ratio.defence += effect1_data.paramY;
                                        skill_ratio.health += effect1_data.paramA;
                                        break;
                                }
                            }

                            BattleAction ba1 = team.InitOneActionLog();
                            ba1.Action = E_BattleAction.Skill;
                            ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                            ba1.m_skillID = skill_data.id;
                            actions_log.Add(ba1);
                        }
                    }
                    break;
                case 4:
                    if (skill_data.condition == 0)
                    {
                        bool result = true;

                        if (skill_data.effect1 != 0)
                        {
                            EffectConfigure effect1_data = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect1);
                            switch (effect1_data.materialID)
                            {
                                case 2004:
                                    // JFBattle.Random is compared against paramY as a probability.
                                    // A failed roll clears result, so the skill is not logged.
                                    float rd = JFBattle.Random();
                                    if (rd < effect1_data.paramY)
                                    {
                                        baseSkillRatio.restoreAP += (int)effect1_data.paramX;
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                    break;
                                case 2005:
                                    float r = JFBattle.Random();
                                    if (r < effect1_data.paramY)
                                    {
                                        baseSkillRatio.restoreBP += (int)effect1_data.paramX;
                                    }
                                    else
                                    {
                                        result = false;
                                    }
                                    break;
                            }
                        }
                        if (result)
                        {
                            BattleAction ba1 = team.InitOneActionLog();
                            ba1.Action = E_BattleAction.Skill;
                            ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                            ba1.m_skillID = skill_data.id;
                            actions_log.Add(ba1);
                        }
                    }
                    break;
                case 5:
                    passive_skill_dead.Add(skill_data);
                    break;
                case 6:
                    passive_skill_killenemy.Add(skill_data);
                    break;
                case 7:
                    passive_skill_afterattack.Add(skill_data);
                    break;
                case 8:
                    passive_skill_callmagic.Add(skill_data);
                    break;
            }
        }

        // For example, atk 1000 with passive attack 0.15 and additionAttackRatio 1.1 gives
        // round(1000 × 1.15 × 1.1) = 1265, with .5 rounded away from zero. HP below uses only the
        // passive health bonus.
        baseAttack = (int)Math.Round(baseAttack * (1f + skill_ratio.attack) * additionAttackRatio, MidpointRounding.AwayFromZero);
        currentAttack = baseAttack;
        baseDefence = (int)Math.Round(baseDefence * (1f + skill_ratio.defence) * additionDefenceRatio, MidpointRounding.AwayFromZero);
        currentDefence = baseDefence;
        baseHP = (int)Math.Round(baseHP * (1f + skill_ratio.health), MidpointRounding.AwayFromZero);
        currentBaseHP = baseHP;
        // The fighter starts at full HP. The ChangeHP log lists [max HP, current HP].
        currentHP = baseHP;

        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.ChangeHP;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_heals = new int[] { currentBaseHP, currentHP };
        actions_log.Add(ba);
    }

    /// <summary>
    /// Extra-rounds hook for buffs whose duration is just their configured round.
    /// </summary>
    public int GeneralRoundCount(JFFighter fighter, SkillBuffConfigure buff_data)
    {
        return 0;
    }

    public void EmptyAction(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
    }

    public void StartHunmi(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        hunmi = true;
    }

    public void ExitHunmi(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        hunmi = false;
    }

    public void StartMabi(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        mabi = true;
    }

    public void ExitMabi(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        mabi = false;
    }

    public void StartZhongdu(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        zhongdu = true;
    }

    /// <summary>
    /// Fixed-amount damage over time from paramX, capped so it never kills. For example, HP 30 with
    /// paramX 50 takes 29 and leaves 1, and at HP 1 the tick is 0.
    /// </summary>
    public void UpdateZhongdu(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        int lost_hp = (int)buff_data.paramX;
        if (lost_hp >= currentHP)
        {
            lost_hp = currentHP - 1;
        }
        currentHP -= lost_hp;

        totalLostHP += lost_hp;

        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.Damage;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_buffID = buff_data.id;
        ba.m_damages = new int[] { lost_hp };
        actions_log.Add(ba);
    }

    /// <summary>
    /// Same as UpdateZhongdu, but the tick is a fraction of current max HP. For example, max 2000 ×
    /// 0.05 = 100, still capped at HP − 1.
    /// </summary>
    public void UpdateZhongduSpecial(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        int lost_hp = (int)(currentBaseHP * buff_data.paramX);
        if (lost_hp >= currentHP)
        {
            lost_hp = currentHP - 1;
        }
        currentHP -= lost_hp;

        totalLostHP += lost_hp;

        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.Damage;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_actorTeam = team.teamId;
        ba.m_buffID = buff_data.id;
        ba.m_damages = new int[] { lost_hp };
        actions_log.Add(ba);
    }

    public void ExitZhongdu(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        zhongdu = false;
    }

    /// <summary>
    /// paramX and paramY are the fractions removed from attack and defence. A zero parameter leaves
    /// that side and its flag alone.
    /// </summary>
    public void StartRuohua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            attackBuff = 1f - buff_data.paramX;
            tuoli = true;
        }
        if (buff_data.paramY != 0)
        {
            defenceBuff = 1f - buff_data.paramY;
            pofang = true;
        }
    }

    /// <summary>
    /// Only the sides that the same buff data turned on are reset, and they are reset straight to
    /// 1.
    /// </summary>
    public void ExitRuohua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            attackBuff = 1f;
            tuoli = false;
        }
        if (buff_data.paramY != 0)
        {
            defenceBuff = 1f;
            pofang = false;
        }
    }

    /// <summary>
    /// Attack is assigned (replacing any flat bonus), while defence is added, so the exit handler
    /// must subtract the same paramY. The HP bonus raises both max and current HP by paramA.
    /// </summary>
    public void StartQianghua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            comboAttack = (int)buff_data.paramX;
            dali = true;
        }
        if (buff_data.paramY != 0)
        {
            comboDefence += (int)buff_data.paramY;
            gangti = true;
        }
        if (buff_data.paramA != 0)
        {
            currentBaseHP += (int)buff_data.paramA;
            currentHP = (int)(currentHP + buff_data.paramA);
            tipo = true;

            BattleAction ba = team.InitOneActionLog();
            ba.Action = E_BattleAction.ChangeHP;
            ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba.m_buffID = buff_data.id;
            ba.m_heals = new int[] { currentBaseHP, currentHP };
            actions_log.Add(ba);
        }
    }

    /// <summary>
    /// Removing the HP bonus lowers max HP and clamps current HP to it. For example, max 1200 and
    /// HP 1100 with paramA 200 ends at 1000/1000, while HP 800 stays 800.
    /// </summary>
    public void ExitQianghua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            comboAttack = 0;
            dali = false;
        }
        if (buff_data.paramY != 0)
        {
            comboDefence -= (int)buff_data.paramY;
            gangti = false;
        }
        if (buff_data.paramA != 0)
        {
            currentBaseHP -= (int)buff_data.paramA;
            if (currentHP > currentBaseHP)
            {
                currentHP = currentBaseHP;
            }
            tipo = false;

            BattleAction ba = team.InitOneActionLog();
            ba.Action = E_BattleAction.ChangeHP;
            ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba.m_buffID = buff_data.id;
            ba.m_heals = new int[] { currentBaseHP, currentHP };
            actions_log.Add(ba);
        }
    }

    /// <summary>
    /// Buffs with a defence part get one extra round. For example, round 2 with non-zero paramY
    /// gives a count of 3.
    /// </summary>
    public int QianghuaRoundCount(JFFighter fighter, SkillBuffConfigure buff_data)
    {
        int add = 0;
        if (buff_data.paramY != 0)
        {
            add = 1;
        }
        return add;
    }

    /// <summary>
    /// Percent version of StartQianghua: the bonuses are fractions of the post-passive base stats.
    /// For example, baseAttack 1265 × 0.2 gives comboAttack 253.
    /// </summary>
    public void StartPercentQianghua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            comboAttack = (int)(baseAttack * buff_data.paramX);
            dali = true;
        }
        if (buff_data.paramY != 0)
        {
            comboDefence += (int)(baseDefence * buff_data.paramY);
            gangti = true;
        }
        if (buff_data.paramA != 0)
        {
            int add = (int)(baseHP * buff_data.paramA);

            currentBaseHP += add;
            currentHP += add;
            tipo = true;

            BattleAction ba = team.InitOneActionLog();
            ba.Action = E_BattleAction.ChangeHP;
            ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba.m_buffID = buff_data.id;
            ba.m_heals = new int[] { currentBaseHP, currentHP };
            actions_log.Add(ba);
        }
    }

    /// <summary>
    /// Recomputes the same amounts from baseDefence and baseHP, which the shown code sets only
    /// during initialisation. The subtraction therefore matches what StartPercentQianghua added.
    /// </summary>
    public void ExitPercentQianghua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            comboAttack = 0;
            dali = false;
        }
        if (buff_data.paramY != 0)
        {
            comboDefence -= (int)(baseDefence * buff_data.paramY);
            gangti = false;
        }
        if (buff_data.paramA != 0)
        {
            int add = (int)(baseHP * buff_data.paramA);

            currentBaseHP -= add;
            if (currentHP > currentBaseHP)
            {
                currentHP = currentBaseHP;
            }
            tipo = false;

            BattleAction ba = team.InitOneActionLog();
            ba.Action = E_BattleAction.ChangeHP;
            ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba.m_buffID = buff_data.id;
            ba.m_heals = new int[] { currentBaseHP, currentHP };
            actions_log.Add(ba);
        }
    }

    /// <summary>
    /// Item variant: it writes the separate itemAttack and itemDefence slots by assignment, so it
    /// does not stack with combo bonuses in the same field.
    /// </summary>
    public void StartItemQianghua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            itemAttack = (int)buff_data.paramX;
            dali = true;
        }
        if (buff_data.paramY != 0)
        {
            itemDefence = (int)buff_data.paramY;
            gangti = true;
        }
        if (buff_data.paramA != 0)
        {
            currentBaseHP += (int)buff_data.paramA;
            currentHP = (int)(currentHP + buff_data.paramA);
            tipo = true;

            BattleAction ba = team.InitOneActionLog();
            ba.Action = E_BattleAction.ChangeHP;
            ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba.m_buffID = buff_data.id;
            ba.m_heals = new int[] { currentBaseHP, currentHP };
            actions_log.Add(ba);
        }
    }

    public void ExitItemQianghua(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX != 0)
        {
            itemAttack = 0;
            dali = false;
        }
        if (buff_data.paramY != 0)
        {
            itemDefence = 0;
            gangti = false;
        }
        if (buff_data.paramA != 0)
        {
            currentBaseHP -= (int)buff_data.paramA;
            if (currentHP > currentBaseHP)
            {
                currentHP = currentBaseHP;
            }
            tipo = false;

            BattleAction ba = team.InitOneActionLog();
            ba.Action = E_BattleAction.ChangeHP;
            ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba.m_buffID = buff_data.id;
            ba.m_heals = new int[] { currentBaseHP, currentHP };
            actions_log.Add(ba);
        }
    }

    /// <summary>
    /// paramX −1 sets the all-category mask. Any other value sets bit paramX in the item mask.
    /// Either way the category is logged in m_damages.
    /// </summary>
    public void StartImmune(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX == -1)
        {
            item_all_anti_buff_category = 65535;
        }
        else
        {
            item_anti_buff_category = item_anti_buff_category | (1 << ((int)buff_data.paramX));
        }
        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.StartImmune;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_damages = new int[] { (int)buff_data.paramX };
        actions_log.Add(ba);
    }

    /// <summary>
    /// Clears only the bit or all-category mask that the matching start set. The passive
    /// anti_buff_category is untouched.
    /// </summary>
    public void ExitImmune(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data.paramX == -1)
        {
            item_all_anti_buff_category = 0;
        }
        else
        {
            item_anti_buff_category = item_anti_buff_category & ~(1 << ((int)buff_data.paramX));
        }
        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.StopImmune;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_damages = new int[] { (int)buff_data.paramX };
        actions_log.Add(ba);
    }

    public void StartHuixue(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
    }

    /// <summary>
    /// Flat heal per turn, capped at max HP. For example, max 1000, HP 950 and paramX 100 heal 50.
    /// </summary>
    public void UpdateHuixue(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        int add_hp = (int)buff_data.paramX;
        if (add_hp + currentHP > currentBaseHP)
        {
            add_hp = currentBaseHP - currentHP;
        }
        currentHP += add_hp;

        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.Heal;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_targetIDs = new long[] { seat + team.teamId * 5 };
        ba.m_buffID = buff_data.id;
        ba.m_heals = new int[] { add_hp };
        actions_log.Add(ba);
    }

    /// <summary>
    /// Heal of a fraction of current max HP, capped the same way. For example, 1000 × 0.1 heals
    /// 100.
    /// </summary>
    public void UpdateHuixueSpecial(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        int add_hp = (int)(currentBaseHP * buff_data.paramX);
        if (add_hp + currentHP > currentBaseHP)
        {
            add_hp = currentBaseHP - currentHP;
        }
        currentHP += add_hp;

        BattleAction ba = team.InitOneActionLog();
        ba.Action = E_BattleAction.Heal;
        ba.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba.m_targetIDs = new long[] { seat + team.teamId * 5 };
        ba.m_actorTeam = team.teamId;
        ba.m_buffID = buff_data.id;
        ba.m_heals = new int[] { add_hp };
        actions_log.Add(ba);
    }

    public void ExitHuixue(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
    }

    /// <summary>
    /// Registers this seat as a taunter with its own team. Enemies read this through GetChaofenger
    /// in Action and are forced to attack it. paramY optionally adds a percentage of baseDefence.
    /// </summary>
    public void StartChaofeng(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        team.AddChaofenger(seat);
        if (buff_data.paramY != 0)
        {
            comboDefence += (int)(baseDefence * buff_data.paramY);
        }
    }

    public void ExitChaofeng(JFFighter fighter, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        team.RemoveChaofenger(seat);
        if (buff_data.paramY != 0)
        {
            comboDefence -= (int)(baseDefence * buff_data.paramY);
        }
    }

    /// <summary>
    /// Returns whether the buff was applied. Buffs with good_bad 0 are refused while a shield is up
    /// or when bit 1 &lt;&lt; category is set in any of the three immunity masks.
    /// </summary>
    public bool AddBuff(SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        bool can_use = false;
        if (buff_data.good_bad == 0)
        {
            if (shield > 0)
            {
                return can_use;
            }
            else
            {
                int category = 1 << (buff_data.category);
                int all_anti_category = anti_buff_category | item_anti_buff_category | item_all_anti_buff_category;
                if ((category & all_anti_category) != 0)
                {
                    return can_use;
                }
            }
        }

        int remove_index = -1;
        for (int i = 0; i < all_buff.Count; i++)
        {
            // At most one buff per type. An existing buff with a smaller priority number blocks
            // the newcomer, while an equal or larger number is replaced. For example, an existing
            // 5 blocks a new 10, and an existing 10 is replaced by a new 10 or 5.
            if (all_buff[i].buff_data.type == buff_data.type)
            {
                if (all_buff[i].buff_data.priority < buff_data.priority)
                {
                    return can_use;
                }
                else
                {
                    remove_index = i;
                }
                break;
            }
        }
        if (remove_index > -1)
        {
            JFBuff buff = all_buff[remove_index];
            // Buffs with id ≤ 0, such as m1007buff, are removed without a RemoveBuff log entry.
            if (buff.buff_data.id > 0)
            {
                BattleAction ba1 = team.InitOneActionLog();
                ba1.Action = E_BattleAction.RemoveBuff;
                ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                ba1.m_buffID = buff.buff_data.id;
                actions_log.Add(ba1);
            }
            // The old buff's exit runs before the new start, so shared fields such as comboDefence
            // are undone before being reapplied.
            buff.exit_action(this, buff.buff_data, actions_log);
            all_buff.Remove(buff);
        }

        JFBuffActions ba_data = buff_action_dic[buff_data.materialID];

        ba_data.start_action(this, buff_data, actions_log);

        JFBuff new_buff = new JFBuff();
        new_buff.buff_data = buff_data;
        new_buff.count_type = 0;
        // Duration in turns. CheckBuff lowers it once at the end of each of this fighter's
        // actions, so round 2 plus 0 extra ends after the second action.
        new_buff.count = buff_data.round + ba_data.round_count(this, buff_data);
        new_buff.update_action = ba_data.update_action;
        new_buff.exit_action = ba_data.exit_action;
        all_buff.Add(new_buff);

        return true;
    }

    //处理各种状态
    public void BuffAction(List<BattleAction> actions_log)
    {
        for (int i = 0; i < all_buff.Count; i++)
        {
            JFBuff buff = all_buff[i];
            buff.update_action(this, buff.buff_data, actions_log);
        }
    }

    /// <summary>
    /// Only count_type 0 buffs are counted down. On expiry the buff is logged when id &gt; 0, its
    /// exit handler runs, and it is removed. The i-- keeps the loop from skipping the entry that
    /// shifts into the freed index.
    /// </summary>
    public void CheckBuff(List<BattleAction> actions_log)
    {
        for (int i = 0; i < all_buff.Count; i++)
        {
            JFBuff buff = all_buff[i];
            if (buff.count_type != 0)
            {
                continue;
            }
            buff.count--;
            if (buff.count <= 0)
            {
                if (buff.buff_data.id > 0)
                {
                    BattleAction ba1 = team.InitOneActionLog();
                    ba1.Action = E_BattleAction.RemoveBuff;
                    ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                    ba1.m_buffID = buff.buff_data.id;
                    actions_log.Add(ba1);
                }
                buff.exit_action(this, buff.buff_data, actions_log);
                all_buff.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Sum of flat attack terms × attackBuff × a boss multiplier, truncated. For example, (1000 +
    /// 200 + 0) × 0.8 × 1 = 960. The multiplier is used only against an NPC whose card ID appears
    /// in bossAtkRatio, otherwise it stays 1.
    /// </summary>
    public int GetNormalAttackValue(JFFighter enemy)
    {
        int ratio = 1;
        if (maid.Conf.bossAtkRatio.Length > 0 && enemy.type_npc)
        {
            for (int i = 0; i < maid.Conf.bossAtkRatio.Length; i++)
            {
                if (enemy.maid.m_cardID == maid.Conf.bossAtkRatio[i].bossID)
                {
                    ratio = maid.Conf.bossAtkRatio[i].ratio;
                    break;
                }
            }
        }
        float attack = (currentAttack + comboAttack + itemAttack) * attackBuff * ratio;
        return (int)attack;
    }

    // 攻击
    public void NormalAttack(JFTeam enemy_team, List<BattleAction> actions_log)
    {
        // FindEnemy chooses the target from this fighter's seat. When it returns null the attack
        // is skipped with no log.
        JFFighter enemy = enemy_team.FindEnemy(seat);
        if (enemy == null)
        {
            return;
        }
        NormalAttackTarget(enemy_team, enemy, actions_log);
    }

    /// <summary>
    /// Forced attack on a taunting enemy's seat. It does nothing if that seat is empty or dead.
    /// </summary>
    public void HateAttack(JFTeam enemy_team, int enemy_seat, List<BattleAction> actions_log)
    {
        JFFighter enemy = enemy_team.GetFighterFromSeat(enemy_seat);

        if (enemy == null || enemy.IsDead())
        {
            return;
        }

        NormalAttackTarget(enemy_team, enemy, actions_log);
    }

    public void NormalAttackTarget(JFTeam enemy_team, JFFighter enemy, List<BattleAction> actions_log)
    {
        // The Attack record is added before DoAttack so that any damage or death records it
        // produces follow it in the log, and the damage is pushed onto it afterwards.
        BattleAction ba1 = team.InitOneActionLog();
        ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba1.Action = E_BattleAction.Attack;
        ba1.m_targetIDs = new long[] { enemy.seat + enemy.team.teamId * 5 };
        actions_log.Add(ba1);

        int attack = GetNormalAttackValue(enemy);

        JFAttackResult result = DoAttack(enemy, attack, actions_log);

        ba1.m_damages = ba1.m_damages.Push(result.attack_value);
        // Each attack on a shielded enemy uses up one shield charge.
        enemy.RemoveShield(actions_log);
    }

    /// <summary>
    /// Tries active skills in list order and uses the first one CanUseMaidSkill accepts. Each check
    /// makes its own random roll, so earlier skills get first chance. The Skill record is logged
    /// before ActiveSkillAttack runs, even if that finds no enemy.
    /// </summary>
    public bool UseActiveSkill(JFTeam enemy_team, List<BattleAction> actions_log)
    {
        int seq = -1;
        for (int i = 0; i < active_skill.Count; i++)
        {
            if (CanUseMaidSkill(active_skill[i]))
            {
                seq = i;
                break;
            }
        }
        if (seq != -1)
        {
            BattleAction ba1 = team.InitOneActionLog();
            ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
            ba1.Action = E_BattleAction.Skill;
            ba1.m_skillID = active_skill[seq];
            actions_log.Add(ba1);

            ActiveSkillAttack(enemy_team, active_skill[seq], actions_log);
            active_skill.RemoveAt(seq);
            return true;
        }

        return false;
    }

    /// <summary>
    /// A skill first has to pass its chance roll, then its condition. Condition 0 is unconditional;
    /// 1 needs a teammate with a bad buff; 2 needs an actable companion; 3 needs a dead teammate; 5
    /// needs team.nobodyAction; and 6 needs HP below param_c of max (for example below 300 of 1000
    /// at 0.3). Any other condition, and skill ID 0, return false.
    /// </summary>
    public bool CanUseMaidSkill(int skill_id)
    {
        bool result = false;
        if (skill_id != 0)
        {
            SkillConfigure skill1_data = StaticConfigure.ins.skills.Find(x => x.id == skill_id);
            float r = JFBattle.Random();
            if (r < skill1_data.chance)
            {
                if (skill1_data.condition == 0)
                {
                    result = true;
                }
                else if (skill1_data.condition == 1)
                {
                    if (team.IsSomebodyHaveBadBuff(skill1_data))
                    {
                        result = true;
                    }
                }
                else if (skill1_data.condition == 2)
                {
                    int[] seats = team.GetAllActableCompanion(seat);
                    if (seats.Length > 0)
                    {
                        result = true;
                    }
                }
                else if (skill1_data.condition == 3)
                {
                    if (team.IsAnyoneDead())
                    {
                        result = true;
                    }
                }
                else if (skill1_data.condition == 5)
                {
                    if (team.nobodyAction)
                    {
                        result = true;
                    }
                }
                else if (skill1_data.condition == 6)
                {
                    if (currentHP < currentBaseHP * skill1_data.param_c)
                    {
                        result = true;
                    }
                }

            }
        }
        return result;
    }

    /// <summary>
    /// One JFSkillParam is shared by every effect and buff of the skill. The first one whose target
    /// is resolved fixes target_team and all_target_seat for the rest, because GetSkillTarget is
    /// called only while the seats are null.
    /// </summary>
    public void ActiveSkillAttack(JFTeam enemy_team, int skill_id, List<BattleAction> actions_log)
    {
        JFFighter main_enemy = enemy_team.FindEnemy(seat);
        if (main_enemy == null)
        {
            return;
        }

        SkillConfigure skill_data = StaticConfigure.ins.skills.Find(x => x.id == skill_id);

        JFSkillParam para = new JFSkillParam();
        para.enemy_team = enemy_team;
        para.enemy = main_enemy;
        para.all_target_seat = null;
        para.target_team = null;
        para.skill_id = skill_id;

        foreach (EffectConfigure effect_data in skill_data.Effects)
        {
            ActiveSkillEffect(para, effect_data, actions_log);
        }

        foreach (SkillBuffConfigure buff_data in skill_data.Buffs)
        {
            ActiveSkillBuff(para, buff_data, actions_log);
        }

        // After all effects, every enemy target loses one shield charge. This is skipped when the
        // skill targeted this fighter's own team.
        if (para.all_target_seat != null && para.target_team != team)
        {
            for (int i = 0; i < para.all_target_seat.Length; i++)
            {
                JFFighter fighter = para.enemy_team.GetFighterFromSeat(para.all_target_seat[i]);
                if (fighter != null)
                {
                    fighter.RemoveShield(actions_log);
                }
            }
        }
    }

    public void ActiveSkillEffect(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log)
    {
        if (effect_data == null)
        {
            return;
        }

        // Reset here so AttackAndTakeEnemyHPSkill heals only from damage dealt by the current
        // effect.
        effect_damage_hp = 0;

        if (skill_para.all_target_seat == null)
        {
            GetSkillTarget(skill_para, effect_data);
        }

        BattleAction ba1 = team.InitOneActionLog();
        ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba1.Action = E_BattleAction.Effect;
        ba1.m_skillID = skill_para.skill_id;
        ba1.m_effectID = effect_data.id;
        // The Effect record lists the targets before any damage. Damage handlers append one
        // m_damages entry per target, in the same order.
        ba1.m_targetIDs = JFTeam.GetTargetsSeatWithTeamId(skill_para.all_target_seat, skill_para.target_team.teamId);
        actions_log.Add(ba1);

        switch (effect_data.materialID)
        {
            //技能效果 是固定值伤害
            case 1001:
                FixDamageSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //攻击使用奇幻宝贝自身HP比率    	
            case 1002:
                AttackUseSelfHPSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //X倍攻击   	
            case 1003:
                XPowerAttackSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //攻击并吸取对方的基于伤害的生命比率   	
            case 1004:
                AttackAndTakeEnemyHPSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //攻击多目标Y次   	
            case 1005:
                AttackInRowsYTimesSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //攻击单目标A-B次随机   
            case 1006:
                AttackInRowsA2BTimesSkill(skill_para, effect_data, actions_log, ba1);
                break;

            // 连续攻击两个单体目标,之后自身昏迷
            case 1007:
                AttackUseNextRoundSkill(skill_para, effect_data, actions_log, ba1);
                break;

            // 攻击伤害百分比 基于奇幻宝贝自身当前HP越低越高
            case 1008:
                AttackBaseOnSelfHPSkill(skill_para, effect_data, actions_log, ba1);
                break;

            // 攻击伤害百分比 基于敌人当前HP比率
            case 1009:
                AttackBaseOnEnemyHPSkill(skill_para, effect_data, actions_log, ba1);
                break;

            // 回血   	
            case 1010:
                team.RecoverHPSkill(skill_para, effect_data, actions_log, ba1);
                break;

            // 复活   	
            case 1011:
                team.ReviveSkill(skill_para, effect_data, actions_log, ba1);
                break;

            // 攻击副将   	
            case 1012:
                AttackWithCompanionSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //攻击是对副将数量的比例	
            case 1013:
                AttackBaseOnFriendNumSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //驱散你方
            case 1014:
                team.RemoveBuffSkill(skill_para, effect_data, actions_log, ba1);
                break;

            //抵御伤害
            case 1015:
                team.AddShieldSkill(skill_para, effect_data, actions_log, ba1);
                break;
            //HP百分比伤害
            case 1019:
                HPXPowerSkill(skill_para, effect_data, actions_log, ba1);
                break;
        }
    }

    // 得到技能攻击
    public int GetSkillAttackValue(float skill_ratio, JFFighter enemy)
    {
        int ratio = 1;
        if (maid.Conf.bossAtkRatio.Length > 0 && enemy.type_npc)
        {
            for (int i = 0; i < maid.Conf.bossAtkRatio.Length; i++)
            {
                if (enemy.maid.m_cardID == maid.Conf.bossAtkRatio[i].bossID)
                {
                    ratio = maid.Conf.bossAtkRatio[i].ratio;
                    break;
                }
            }
        }
        float attack = (currentAttack + comboAttack + itemAttack + cardAttack * skill_ratio) * attackBuff * ratio;
        return (int)attack;
    }

    // X倍攻击
    public void SkillXPowerAttack(JFTeam enemy_team, int[] all_target_seat, EffectConfigure effect_data, float additional_param, List<BattleAction> actions_log, BattleAction effect_log)
    {
        for (int i = 0; i < all_target_seat.Length; i++)
        {
            int sub_hp = 0;
            JFFighter fighter = enemy_team.GetFighterFromSeat(all_target_seat[i]);
            if (fighter != null && !fighter.IsDead())
            {
                int attack = GetSkillAttackValue((effect_data.paramX + additional_param) - 1, fighter);

                JFAttackResult result = DoAttack(fighter, attack, actions_log);

                sub_hp = result.attack_value;

            }
            List<int> damages = effect_log.m_damages != null ? new List<int>(effect_log.m_damages) : new List<int>();
            damages.Add(sub_hp);
            effect_log.m_damages = damages.ToArray();
        }
    }

    //攻击副将
    public void AttackWithCompanionSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        effect_log.Action = E_BattleAction.UnionAttack;
        JFFighter enemy = skill_para.enemy;

        int attack = GetNormalAttackValue(enemy);
        JFAttackResult result = DoAttack(enemy, attack, actions_log);
        int sub_hp = result.attack_value;
        effect_log.m_damages = effect_log.m_damages.Push(sub_hp);
        enemy.RemoveShield(actions_log);

        if (!enemy.IsDead())
        {
            int[] seats = team.GetActableCompanionRandom(1, seat);
            int companion_seat = seats[0];

            JFFighter companion = team.GetFighterFromSeat(companion_seat);
            int attack2 = companion.GetNormalAttackValue(enemy);

            JFAttackResult result2 = companion.DoAttack(enemy, attack2, actions_log);
            int sub_hp2 = result2.attack_value;

            effect_log.m_actorIDs = effect_log.m_actorIDs.Push(companion_seat + team.teamId * 5);
            effect_log.m_damages = effect_log.m_damages.Push(sub_hp2);
        }
    }

    // 攻击伤害百分比 基于奇幻宝贝自身当前HP越低越高
    public void AttackBaseOnSelfHPSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        float hp_ratio = (float)currentHP / (float)currentBaseHP;
        float additional_param = 1f - hp_ratio;
        additional_param = (float)Math.Round(additional_param * 100f) / 100f;

        SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, additional_param, actions_log, effect_log);
    }

    // 攻击伤害百分比 基于敌人当前HP比率
    public void AttackBaseOnEnemyHPSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        JFTeam enemy_team = skill_para.target_team;
        int[] all_target_seat = skill_para.all_target_seat;
        for (int i = 0; i < all_target_seat.Length; i++)
        {
            int sub_hp = 0;
            JFFighter fighter = enemy_team.GetFighterFromSeat(all_target_seat[i]);
            if (fighter != null && !fighter.IsDead())
            {
                float hp_ratio = (float)fighter.currentHP / (float)fighter.currentBaseHP;
                hp_ratio = (float)Math.Round(hp_ratio * 100f) / 100f;
                int attack = GetSkillAttackValue((effect_data.paramX + hp_ratio) - 1, fighter);

                JFAttackResult result = DoAttack(fighter, attack, actions_log);
                sub_hp = result.attack_value;
            }
            effect_log.m_damages = effect_log.m_damages.Push(sub_hp);
        }
    }

    public void AttackBaseOnFriendNumSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        // team.friendRatio is added to paramX the same way as the self-HP bonus in
        // AttackBaseOnSelfHPSkill.
        float friend_ratio = team.friendRatio;

        SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, friend_ratio, actions_log, effect_log);
    }

    /// <summary>
    /// Damage is a random value from JFBattle.RandomRange over paramX..paramY, sent straight to
    /// BeAttacked. It therefore ignores defence and nature, and it does not update round_damage_hp,
    /// effect_damage_hp or round_kill_enemy.
    /// </summary>
    public void FixDamageSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        float hp_ratio = 1f;
        // A callmagic passive whose effect paramA names this skill boosts it once, when own HP is
        // below paramY of max. For example, paramX 1.5 gives hp_ratio 1.5, and the passive is then
        // removed from the list.
        for (int i = 0; i < passive_skill_callmagic.Count; i++)
        {
            SkillConfigure skill_data = passive_skill_callmagic[i];
            EffectConfigure effect = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect1);
            int skill_id = (int)effect.paramA;
            if (skill_id == skill_para.skill_id)
            {
                int hp_point = (int)(currentBaseHP * effect.paramY);
                if (currentHP < hp_point)
                {
                    hp_ratio += effect.paramX - 1;
                    passive_skill_callmagic.RemoveAt(i);
                    break;
                }
            }
        }

        JFTeam enemy_team = skill_para.target_team;
        int[] all_target_seat = skill_para.all_target_seat;
        for (int i = 0; i < all_target_seat.Length; i++)
        {
            int sub_hp = 0;

            JFFighter fighter = enemy_team.GetFighterFromSeat(all_target_seat[i]);
            if (fighter != null && !fighter.IsDead())
            {
                JFAttackParam para = new JFAttackParam();
                para.type = 1;
                para.attack_value = JFBattle.RandomRange((int)effect_data.paramX, (int)effect_data.paramY);
                para.attack_value = (int)(para.attack_value * hp_ratio);
                JFAttackResult result = fighter.BeAttacked(para, actions_log);
                sub_hp = result.attack_value;
            }

            effect_log.m_damages = effect_log.m_damages.Push(sub_hp);
        }
    }

    //攻击并吸取对方的基于伤害的生命比率
    public void AttackAndTakeEnemyHPSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, 0, actions_log, effect_log);

        // Heals paramY of the damage dealt in this effect, capped at max HP. For example, 400
        // damage × 0.25 heals 100. heal_hp is recomputed so the log shows the amount actually
        // gained.
        int heal_hp = (int)(effect_damage_hp * effect_data.paramY);

        int old_hp = currentHP;
        currentHP += heal_hp;
        if (currentHP > currentBaseHP)
        {
            currentHP = currentBaseHP;
        }
        heal_hp = currentHP - old_hp;

        BattleAction ba1 = team.InitOneActionLog();
        ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba1.Action = E_BattleAction.Heal;
        ba1.m_effectID = effect_data.id;
        ba1.m_targetIDs = new long[] { seat + team.teamId * 5 };
        ba1.m_heals = new int[] { heal_hp };
        actions_log.Add(ba1);
    }

    public void XPowerAttackSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, 0, actions_log, effect_log);
    }

    public void AttackUseSelfHPSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, 0, actions_log, effect_log);

        // Self-cost of paramY × baseHP, paid after the hits and capped so the fighter keeps at
        // least 1 HP.
        int sub_hp = (int)(baseHP * effect_data.paramY);
        if (currentHP <= sub_hp)
        {
            sub_hp = currentHP - 1;
        }
        currentHP -= sub_hp;

        BattleAction ba1 = team.InitOneActionLog();
        ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba1.Action = E_BattleAction.Damage;
        ba1.m_effectID = effect_data.id;
        ba1.m_targetIDs = new long[] { seat + team.teamId * 5 };
        ba1.m_damages = ba1.m_damages.Push(sub_hp);
        actions_log.Add(ba1);
    }

    /// <summary>
    /// Repeats the whole target hit paramY times, stopping early once the first target dies. The
    /// first target loses one shield charge after each pass.
    /// </summary>
    public void AttackInRowsYTimesSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        int times = (int)effect_data.paramY;
        JFFighter enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[0]);
        if (enemy == null)
        {
            return;
        }
        for (int i = 0; i < times; i++)
        {
            if (enemy.IsDead())
            {
                break;
            }
            else
            {
                SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, 0, actions_log, effect_log);
                enemy.RemoveShield(actions_log);
            }
        }
    }

    public void AttackInRowsA2BTimesSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        JFFighter enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[0]);
        if (enemy == null)
        {
            return;
        }
        // Hit count comes from JFBattle.RandomRange between paramA and paramB + 1. The loop is
        // otherwise the same as AttackInRowsYTimesSkill.
        int times = JFBattle.RandomRange((int)effect_data.paramA, (int)effect_data.paramB + 1);
        for (int i = 0; i < times; i++)
        {
            if (enemy.IsDead())
            {
                break;
            }
            else
            {
                SkillXPowerAttack(skill_para.target_team, skill_para.all_target_seat, effect_data, 0, actions_log, effect_log);
                enemy.RemoveShield(actions_log);
            }
        }
    }

    /// <summary>
    /// Hits the main enemy, then whoever FindEnemy returns next. It retargets skill_para, so later
    /// buffs of the skill and the shield step in ActiveSkillAttack apply to the second enemy.
    /// Finally it puts m1007buff on this fighter.
    /// </summary>
    public void AttackUseNextRoundSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        JFFighter enemy1 = skill_para.enemy;

        int attack = GetSkillAttackValue(effect_data.paramX - 1, enemy1);
        JFAttackResult result = DoAttack(enemy1, attack, actions_log);
        int sub_hp = result.attack_value;
        effect_log.m_damages = effect_log.m_damages.Push(sub_hp);
        enemy1.RemoveShield(actions_log);

        JFTeam enemy_team = skill_para.target_team;

        JFFighter enemy2 = enemy_team.FindEnemy(seat);
        if (enemy2 == null)
        {
            return;
        }

        skill_para.enemy = enemy2;
        skill_para.all_target_seat = new int[] { enemy2.seat };

        attack = GetSkillAttackValue(effect_data.paramX - 1, enemy2);
        result = DoAttack(enemy2, attack, actions_log);
        sub_hp = result.attack_value;
        effect_log.m_targetIDs = effect_log.m_targetIDs.Push(enemy2.seat + 5 * enemy_team.teamId);
        effect_log.m_damages = effect_log.m_damages.Push(sub_hp);

        AddBuff(m1007buff, actions_log);
    }

    /// <summary>
    /// Damage is paramX of each target's own max HP (for example 0.1 × 3000 = 300), sent straight
    /// to BeAttacked without defence or nature.
    /// </summary>
    public void HPXPowerSkill(JFSkillParam skill_para, EffectConfigure effect_data, List<BattleAction> actions_log, BattleAction effect_log)
    {
        JFTeam enemy_team = skill_para.target_team;
        int[] all_target_seat = skill_para.all_target_seat;
        for (int i = 0; i < all_target_seat.Length; i++)
        {
            int sub_hp = 0;
            JFFighter fighter = enemy_team.GetFighterFromSeat(all_target_seat[i]);
            if (fighter != null && !fighter.IsDead())
            {
                JFAttackParam para = new JFAttackParam();
                para.type = 0;
                para.attack_value = (int)(fighter.currentBaseHP * effect_data.paramX);
                JFAttackResult result = fighter.BeAttacked(para, actions_log);

                sub_hp = result.attack_value;
            }
            effect_log.m_damages = effect_log.m_damages.Push(sub_hp);

        }
    }

    /// <summary>
    /// Target codes 1–3 pick from the enemy team and 11–15 from this fighter's team. 2 and 12 add
    /// the JFTeam.seat_relation neighbours of the base seat, 3 and 13 pick random living fighters,
    /// 14 picks dead ones, and 15 picks teammates with bad buffs. Any other code leaves both fields
    /// unset.
    /// </summary>
    public void GetSkillTarget(JFSkillParam skill_para, IEffectOrBuff effect_buff_data)
    {
        switch (effect_buff_data.target)
        {
            case 1:
                skill_para.target_team = skill_para.enemy_team;
                skill_para.all_target_seat = new int[] { skill_para.enemy.seat };
                break;

            case 2:
                skill_para.target_team = skill_para.enemy_team;
                skill_para.all_target_seat = new int[] { skill_para.enemy.seat };
                skill_para.all_target_seat = skill_para.all_target_seat.Concat(JFTeam.seat_relation[skill_para.enemy.seat]);
                break;

            case 3:
                skill_para.target_team = skill_para.enemy_team;
                int count3 = team.GetRandomTargetCount(effect_buff_data);
                skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(count3);
                break;

            case 11:
                skill_para.target_team = team;
                skill_para.all_target_seat = new int[] { seat };
                break;

            case 12:
                skill_para.target_team = team;
                skill_para.all_target_seat = new int[] { seat };
                skill_para.all_target_seat = skill_para.all_target_seat.Concat(JFTeam.seat_relation[seat]);
                break;

            case 13:
                skill_para.target_team = team;
                int count13 = team.GetRandomTargetCount(effect_buff_data);
                skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(count13);
                break;

            case 14:
                skill_para.target_team = team;
                int count14 = team.GetRandomTargetCount(effect_buff_data);
                skill_para.all_target_seat = skill_para.target_team.GetTargetsDeadRandom(count14);
                break;

            case 15:
                skill_para.target_team = team;
                skill_para.all_target_seat = skill_para.target_team.GetCountTargetHaveBadBuff(effect_buff_data);
                break;
        }
    }

    /// <summary>
    /// Logs one AddBuff record for all targets. Each target rolls the buff's chance separately, and
    /// m_buffResults[i] records whether AddBuff succeeded for the i-th seat (false for a missing,
    /// dead, immune or shielded target).
    /// </summary>
    public void ActiveSkillBuff(JFSkillParam skill_para, SkillBuffConfigure buff_data, List<BattleAction> actions_log)
    {
        if (buff_data == null)
        {
            return;
        }

        effect_damage_hp = 0;

        if (skill_para.all_target_seat == null)
        {
            GetSkillTarget(skill_para, buff_data);
        }

        BattleAction ba1 = team.InitOneActionLog();
        ba1.Action = E_BattleAction.AddBuff;
        ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
        ba1.m_skillID = skill_para.skill_id;
        ba1.m_buffID = buff_data.id;
        ba1.m_targetIDs = JFTeam.GetTargetsSeatWithTeamId(skill_para.all_target_seat, skill_para.target_team.teamId);
        ba1.m_buffResults = new bool[skill_para.all_target_seat.Length];
        actions_log.Add(ba1);

        for (int i = 0; i < skill_para.all_target_seat.Length; i++)
        {
            bool result = false;
            float r = JFBattle.Random();
            if (r <= buff_data.chance)
            {
                JFFighter fighter = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
                if (fighter != null && !fighter.IsDead())
                {
                    result = fighter.AddBuff(buff_data, actions_log);
                }
            }

            ba1.m_buffResults[i] = result;
        }
    }

    /// <summary>
    /// When attack ≥ 1.25 × defence, damage is (attack − defence) × nature ratio. Otherwise it is
    /// attack × 0.2 × 2.5^(attack / (1.25 × defence) − 1) × ratio. For example, 1000 against 1000
    /// gives about 166. The two branches meet at the threshold: 1250 against 1000 gives 250 either
    /// way. Defence 0 always takes the first branch.
    /// </summary>
    public JFAttackResult DoAttack(JFFighter enemy, int attack, List<BattleAction> actions_log)
    {
        int attack1 = attack;
        float defence1 = (enemy.currentDefence + enemy.comboDefence + enemy.itemDefence) * enemy.defenceBuff;
        int defence2 = (int)defence1;

        bool result = false;
        if (attack1 >= defence2 * 1.25f)
        {
            result = true;
        }

        float hero_ratio = 1f;

        float attack2 = 0;
        JFAttrValue attr_data = CalcAttrValue(enemy);

        if (result)
        {
            attack2 = (attack1 - defence2) * attr_data.ratio * hero_ratio;
        }
        else
        {
            // attack1 / (defence2 * 1.25f) divides by a float, so it keeps its fraction instead of
            // truncating.
            attack2 = attack1 * 0.25f / 1.25f * (float)Math.Pow(2.5, attack1 / (defence2 * 1.25f) - 1) * attr_data.ratio * hero_ratio;
        }

        JFAttackParam para = new JFAttackParam();
        para.type = 0;
        para.attack_value = (int)attack2;
        JFAttackResult result2 = enemy.BeAttacked(para, actions_log);

        if (result2.be_killed)
        {
            round_kill_enemy = true;
        }

        // Only the damage BeAttacked reports is counted, so absorbed or post-death hits add 0.
        round_damage_hp += result2.attack_value;
        effect_damage_hp += result2.attack_value;

        return result2;
    }

    /// <summary>
    /// relation = enemy nature − own nature, folded so that a difference of 2 or more becomes −1
    /// and −2 or less becomes 1. A non-zero relation indexes this fighter's rarity coefficient row
    /// at enemy rarity × 2 + 1 for −1, or rarity × 2 for 1. For example, enemy rarity 3 with −1
    /// gives index 7. A relation of 0 keeps the ratio at 1.
    /// </summary>
    public JFAttrValue CalcAttrValue(JFFighter enemy)
    {
        JFAttrValue result = new JFAttrValue();
        result.relation = (int)enemy.maid.Conf.nature - (int)maid.Conf.nature;
        if (result.relation >= 2)
        {
            result.relation = -1;
        }
        if (result.relation <= -2)
        {
            result.relation = 1;
        }

        int relation;

        if (result.relation == -1)
        {
            relation = enemy.maid.Conf.rarity * 2 + 1;
        }
        else if (result.relation == 1)
        {
            relation = enemy.maid.Conf.rarity * 2;
        }
        else
        {
            result.ratio = 1;
            return result;
        }

        BattleCoefficient coefficient = StaticConfigure.ins.battleCoefficient.Find(x => x.id == maid.Conf.rarity);

        result.ratio = coefficient.GetCoefficientByIndex(relation);

        return result;
    }

    /// <summary>
    /// One turn for this fighter. It does nothing when this fighter or the whole enemy team is
    /// dead, and buff ticks run before any attack.
    /// </summary>
    public void Action(JFTeam para, List<BattleAction> actions_log)
    {
        if (IsDead())
        {
            return;
        }

        if (para.IsAllDead())
        {
            return;
        }

        BuffAction(actions_log);

        // Re-checked after the buff ticks, because they change HP before any attack is chosen.
        if (IsDead())
        {
            return;
        }

        round_kill_enemy = false;
        round_damage_hp = 0;
        // A fighter with hunmi set does nothing this turn, but CheckBuff still runs below, so its
        // buffs keep counting down.
        if (hunmi)
        {
            //pass
        }
        else
        {
            // An enemy taunter overrides everything. Only a plain attack on that seat happens,
            // with no skill and no passive follow-ups, and team.nobodyAction is not cleared.
            int enemy_chaofenger_seat = para.GetChaofenger();
            if (enemy_chaofenger_seat >= 0)
            {
                HateAttack(para, enemy_chaofenger_seat, actions_log);
            }
            else
            {
                bool acted = false;
                if (!mabi)
                {
                    // team.RoundCanUseActiveSkill and RoundActiveSkillUsed share a per-round skill
                    // allowance across the team.
                    if (team.RoundCanUseActiveSkill())
                    {
                        acted = UseActiveSkill(para, actions_log);
                        if (acted)
                        {
                            team.RoundActiveSkillUsed();
                        }
                    }
                }
                if (!acted)
                {
                    NormalAttack(para, actions_log);
                }

                team.nobodyAction = false;

                // Every kill passive gets its own chance for an extra normal attack if this turn's
                // attacks killed someone.
                if (round_kill_enemy)
                {
                    for (int i = 0; i < passive_skill_killenemy.Count; i++)
                    {
                        AttackAgainSkill(para, passive_skill_killenemy[i], actions_log);
                    }
                }

                // After-attack passives apply only when the turn was a normal attack, not a skill.
                if (!acted)
                {
                    for (int i = 0; i < passive_skill_afterattack.Count; i++)
                    {
                        AttackAgainSkill(para, passive_skill_afterattack[i], actions_log);
                    }
                }
            }
        }

        CheckBuff(actions_log);
    }

    /// <summary>
    /// Only effect materials 2006 and 2007 are handled. paramX is the chance of one extra
    /// NormalAttack, and nothing happens once the enemy team is all dead.
    /// </summary>
    public void AttackAgainSkill(JFTeam enemy_team, SkillConfigure skill_data, List<BattleAction> actions_log)
    {
        if (!enemy_team.IsAllDead() && skill_data.effect1 != 0)
        {
            EffectConfigure effect_data = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect1);
            int materialID = effect_data.materialID;
            if (materialID == 2006 || materialID == 2007)
            {
                float r = JFBattle.Random();
                if (r < effect_data.paramX)
                {
                    NormalAttack(enemy_team, actions_log);
                }
            }
        }
    }

    public bool IsDead()
    {
        return currentHP <= 0;
    }

    // 被攻击
    public JFAttackResult BeAttacked(JFAttackParam para, List<BattleAction> actions_log)
    {
        JFAttackResult result = new JFAttackResult
        {
            be_killed = false,
            attack_value = 0,
        };

        // Copy of the incoming damage that the death-save below can reduce, and that is then
        // reported and added to totalLostHP.
        int attack_value = para.attack_value;

        // Hits on a dead or shielded fighter deal and report 0.
        if (IsDead())
        {
            return result;
        }

        if (shield > 0)
        {
            return result;
        }

        // 伤害结算
        if (para.type == 0)
        {
            currentHP -= para.attack_value;
        }
        else if (para.type == 1)
        {
            currentHP -= para.attack_value;
        }

        // HP判断
        if (IsDead())
        {
            //胎灭技触发
            for (int i = 0; i < passive_skill_dead.Count; i++)
            {
                // On lethal damage, the first death passive that passes its chance roll triggers,
                // and the loop then stops. Only material 2009 actually saves the fighter; the
                // ReceiveFetalAttack record is logged either way.
                SkillConfigure skill_data = passive_skill_dead[i];
                float r = JFBattle.Random();
                if (r < skill_data.chance)
                {
                    if (skill_data.effect1 != 0)
                    {
                        EffectConfigure effect_data = StaticConfigure.ins.effects.Find(x => x.id == skill_data.effect1);
                        switch (effect_data.materialID)
                        {
                            //胎灭技
                            case 2009:
                                // Sets HP to 1 and trims the reported damage by the overkill. For
                                // example, HP 100 hit for 150 goes to −50, lost_hp is 51, the
                                // report is 99, and HP ends at 1.
                                int lost_hp = 1 - currentHP;
                                attack_value -= lost_hp;
                                currentHP = 1;
                                break;
                        }
                    }

                    BattleAction ba1 = team.InitOneActionLog();
                    ba1.Action = E_BattleAction.ReceiveFetalAttack;
                    ba1.m_skillID = passive_skill_dead[i].id;
                    ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                    ba1.m_targetIDs = new long[] { seat + team.teamId * 5 };
                    actions_log.Add(ba1);

                    // Condition 8 makes the save single-use by removing it. Other death passives
                    // stay in the list.
                    if (skill_data.condition == 8)
                    {
                        passive_skill_dead.RemoveAt(i);
                    }

                    break;
                }
            }
        }

        if (IsDead())
        {
            ClearStatus();
            result.be_killed = true;

            BattleAction ba1 = team.InitOneActionLog();
            ba1.Action = E_BattleAction.Die;
            ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
            actions_log.Add(ba1);
        }

        // Without a save, the full hit is counted even when it exceeds the HP that was left. For
        // example, 150 against 100 HP adds 150.
        totalLostHP += attack_value;
        result.attack_value = attack_value;

        return result;
    }

    /// <summary>
    /// Sets the number of hits to absorb, overwriting any remaining count.
    /// </summary>
    public void AddShield(int times)
    {
        shield = times;
    }

    /// <summary>
    /// Uses up one charge and logs RemoveShield only when the last charge is gone.
    /// </summary>
    public void RemoveShield(List<BattleAction> actions_log)
    {
        if (shield > 0)
        {
            shield--;
            if (shield == 0)
            {
                BattleAction ba1 = team.InitOneActionLog();
                ba1.Action = E_BattleAction.RemoveShield;
                ba1.m_actorIDs = new long[] { seat + team.teamId * 5 };
                ba1.m_targetIDs = new long[] { seat + team.teamId * 5 };
                actions_log.Add(ba1);
            }
        }
    }

    /// <summary>
    /// Filled in Init. AddBuff reads it by materialID to get a buff's handlers and extra-round
    /// rule.
    /// </summary>
    public Dictionary<int, JFBuffActions> buff_action_dic;
}
