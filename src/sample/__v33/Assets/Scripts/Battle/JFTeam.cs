/*
 * Models one side of a battle: its fighters, item slots, queued active combos and the stat ratio
 * they share. Init runs the captain skill, then the passive combos, then builds the fighters,
 * sorts the combos and fills the item state, writing all actions it produced back to the init
 * data. During a round, UseActiveCombo and UseAssistItem pick a skill and pass it to
 * ActiveComboAttack, which picks targets once and runs each effect and buff through the handlers
 * below, adding BattleAction records to a shared log. IDs in logs are seat plus teamId*5, so both
 * teams share one ID space. Random picks use a partial shuffle driven by JFBattle's random calls.
 */
using System;
using System.Collections.Generic;

public class JFTeam
{
	/// <summary>
	/// Set in Init from the friend count divided by MAX_FRIEND_COUNT (30), rounded to two decimals.
	/// </summary>
	public float friendRatio;
	/// <summary>
	/// Seat of the captain; the captain skill log uses captainPos + teamId*5 as its actor ID.
	/// </summary>
	public int captainPos;
	/// <summary>
	/// Filled in the order the init data returns units; lookups go by seat through Find, so list
	/// order need not match seat order.
	/// </summary>
	public List< JFFighter > fighters = new List< JFFighter >();

	// 座位关系: 0中1左翼2右转3左头4右头
	public static int[][] seat_relation = new int[][]
	{
		new int[]{1, 2},
		new int[]{3, 0},
		new int[]{0, 4},
		new int[]{1},
		new int[]{2}
	};

	/// <summary>
	/// Stays -1 until Init; every seat-to-ID conversion adds teamId*5.
	/// </summary>
	public int teamId = -1;
	/// <summary>
	/// Highest seat index; FindEnemy wraps from past this value back to seat 0.
	/// </summary>
	public int maxSeat = 4;

	public bool nobodyAction = true; //所有人都动作完毕了吗

	//道具用的伤害系数
	public float itemAttackRatioX = 1.0f;
	/// <summary>
	/// X scales the item fixed-damage effects (1017, 1018) and Y scales the max-HP item effect
	/// (1016); passive material 4005 adds to them, e.g. paramX 0.2 makes X 1.2.
	/// </summary>
	public float itemAttackRatioY = 1.0f;

	//使用道具触发的血量比例
	public static float[] UseItemHPRatio = new float[]{0.15f, 0.3f, 0.45f, 0.6f};

	//潮汾儿
	public List<int> chaofenger = new List<int>();

	//连携
	public static int[] SortActiveCombo(int[] active_combo)
	{
		// Looks up each ID in the skill table and drops IDs it can't find, then sorts by ascending
		// priority with ties broken by ID. Example: 7 (priority 2), 5 (priority 2) and 9 (priority
		// 1) come out as 9, 5, 7. A null input gives an empty array.
		List< SkillConfigure > all_skill = new List< SkillConfigure >();
		for (int i = 0; active_combo != null && i < active_combo.Length; i++)
		{
			SkillConfigure one_skill = StaticConfigure.ins.skills.Find(x => 0 == x.id - active_combo[i]);
			if (one_skill != null) { all_skill.Add(one_skill); }
		}
		// Subtraction comparer: lower priority values come first.
		all_skill.Sort((x, y) => {
			if (x.priority != y.priority) { return x.priority - y.priority; }
			else { return x.id - y.id; }
		});
		List< int > all_skill_id = new List< int >();
		foreach (SkillConfigure one in all_skill) { all_skill_id.Add(one.id); }
		return all_skill_id.ToArray();
	}

	/// <summary>
	/// UseActiveCombo fires the first usable entry and removes it, so each combo fires at most once
	/// per battle.
	/// </summary>
	public List< int > active_combo = new List< int >();

	//道具
	public void InitItem(int[] item_formation, int[] item_count)
	{
		// Resets all item state. Every slot, zero included, is kept in itemFormation so slot i
		// lines up with UseItemHPRatio[i]; only nonzero IDs go into itemBag. item_count must be at
		// least as long as item_formation, and a repeated nonzero ID makes Dictionary.Add throw.
		itemFormation = new int[0];
		itemBag = new Dictionary< int, ItemInfo >();
		for (int i = 0; item_formation != null && i < item_formation.Length; i++)
		{
			if (0 != item_formation[i])
			{
				ItemInfo new_item = new ItemInfo();
				new_item.configid = item_formation[i];
				new_item.amount = item_count[i];
				this.itemBag.Add(new_item.configid, new_item);
			}
			itemFormation = itemFormation.Push(item_formation[i]);
		}

		// Counts all slots, empty ones included, so empty slots still use up a threshold step.
		this.itemNum = this.itemFormation.Length;
		this.itemUsedIndex = 0;

		//根据队伍的基础hp来触发
		this.teamTotalBaseHP = 0;
		// Reads the fighters' baseHP, so this must run after the fighters exist; Init calls it
		// after building them.
		for (int i = 0; i < this.fighters.Count; i++)
		{
			this.teamTotalBaseHP += this.fighters[i].baseHP;
		}
		this.teamTotalLostHP = 0;
	}

	public Dictionary< int, ItemInfo > itemBag; //所有的道具configid，道具数量
	public int[] itemFormation; //配置的道具编制 道具configID
	public int itemNum; //配置的道具数量
	/// <summary>
	/// Index of the next slot UseAssistItem considers; slots before it are spent.
	/// </summary>
	public int itemUsedIndex; //所有道具的使用情况
	public int teamTotalBaseHP; //队伍基础总血量
	public int teamTotalLostHP; //队伍总损失血量

	public void Init(BattleInitTeam para, int team_id)
	{
		// Collects the fighters' init actions; they are appended after the captain and passive
		// logs, so para.m_actions lists the captain skill, then the passive combos, then the
		// fighter actions.
		List< BattleAction > actions = new List< BattleAction >();
		List< BattleUnit > team = para.GetBattleUnits(team_id);

		this.teamId = team_id;
		this.captainPos = para.m_captainPos;

		//队长技和被动连携技只产生加成
		JFComboResult combo_result = new JFComboResult();
		combo_result.m_actions = new List< BattleAction >();
		// UseCaptainSkill resets attack, defence and health to 0 and expRatio to 1, so it has to
		// run before UsePassiveCombo or the passive bonuses would be wiped.
		combo_result.skill_ratio = new JFSkillRatio();

		//队长技
		this.UseCaptainSkill(para.m_captainSkill, combo_result);

		//被动连携技
		this.UsePassiveCombo(para.m_passiveCombo, combo_result);

		//全体角色予以装备的攻防效果
		JFSkillRatio ratio = combo_result.skill_ratio; //队长技和被动连携技加上装备效果，的三个系数
		// The addition ratios are divided by 1000 and rounded to one decimal place, and they live
		// on the same ratio object every fighter receives.
		ratio.additionAttackRatio = para.m_additionAttackRatio/1000;
		ratio.additionAttackRatio = (float)System.Math.Round(ratio.additionAttackRatio, 1);
		ratio.additionDefenceRatio = para.m_additionDefenceRatio/1000;
		ratio.additionDefenceRatio = (float)System.Math.Round(ratio.additionDefenceRatio, 1);

		//生成jffigher
		for (int j = 0; j < team.Count; j++)
		{
			// Every fighter gets the same ratio object and the same actions list.
			JFFighter fighter = new JFFighter();
			this.fighters.Add(fighter);
			fighter.Init(this, team[j], ratio, actions);
		}

		//连携排序
		this.active_combo = new List<int>(JFTeam.SortActiveCombo(para.m_activeCombo));

		//道具
		this.InitItem(para.m_battleItem, para.m_itemAmount);

		//朋友点数
		this.friendRatio = para.m_friendNum / this.MAX_FRIEND_COUNT;
		this.friendRatio = (float)System.Math.Round(this.friendRatio, 2);

		//所有的行为
		combo_result.m_actions.AddRange(actions);
		// Hands the combined log back through the init data.
		para.m_actions = combo_result.m_actions.ToArray();
	}
	int MAX_FRIEND_COUNT = 30;

	/// <summary>
	/// Only skills with timing 3 count. Effect1's material decides the bonus: 4001 adds to attack,
	/// defence and health; 4004 multiplies expRatio (1.2 then 1.5 gives 1.8 from the base of 1);
	/// 4005 raises the team's item ratios; 4002 and 4003 change nothing here. Each passive skill
	/// logs a Combo action with the team ID as actor, even when effect1 is 0. Every ID must exist
	/// in the skill table, since a missing one leaves skill_data null before timing is read.
	/// </summary>
	public JFComboResult UsePassiveCombo(int[] passive_combo, JFComboResult result)
	{
		JFSkillRatio ratio = result.skill_ratio;

		for (int i = 0; passive_combo != null && i < passive_combo.Length; i++)
		{
			int skill_id = passive_combo[i];
			SkillConfigure skill_data = StaticConfigure.ins.skills.Find(x => 0 == x.id - skill_id);
			if (skill_data.timing == 3) //被动
			{


				//连携技
				if (skill_data.effect1 != 0)
				{
					EffectConfigure effect = StaticConfigure.ins.effects.Find(x => 0 == x.id - skill_data.effect1);
					switch(effect.materialID)
					{
					case 4001: //攻防血加成
						ratio.attack += effect.paramX;
						ratio.defence += effect.paramY;
						ratio.health += effect.paramA;
						break;
					case 4002: //同属性攻防血加成

						break;
					case 4003: //全体攻防血加成

						break;
					case 4004://全员获得经验提升

						ratio.expRatio *= effect.paramX;
						break;
					case 4005://道具

						if (0 != effect.paramX) { this.itemAttackRatioX += effect.paramX; }
						if (0 != effect.paramY) { this.itemAttackRatioY += effect.paramY; }
						break;
					}
				}

				//计入行为
				BattleAction log = this.InitOneActionLog();
				log.Action = E_BattleAction.Combo;
				log.m_actorIDs = new long[]{this.teamId};
				log.m_skillID = skill_data.id;
				result.m_actions.Add(log);
			}
		}
		return result;
	}

	/// <summary>
	/// Resets the ratio and then applies only material 4001 from the first entry of Effects. A
	/// CaptainSkill action is logged only when the skill exists and effect1 is nonzero. The actor
	/// is the captain's seat-weighted ID; for example, team 1 with its captain in seat 2 gives 7.
	/// </summary>
	public void UseCaptainSkill(int captain_skill, JFComboResult result)
	{
		JFSkillRatio ratio = result.skill_ratio;
		ratio.attack = 0;
		ratio.defence = 0;
		ratio.health = 0;
		ratio.expRatio = 1;

		//连携技
		SkillConfigure skill_data = StaticConfigure.ins.skills.Find(x => 0 == x.id - captain_skill);
		if (skill_data != null && 0 != skill_data.effect1)
		{
			EffectConfigure effect = skill_data.Effects[0];
			switch(effect.materialID)
			{
			case 4001: //攻防血加成
				ratio.attack += effect.paramX;
				ratio.defence += effect.paramY;
				ratio.health += effect.paramA;
				break;
			}

			//计入行为
			BattleAction log = this.InitOneActionLog();
			log.Action = E_BattleAction.CaptainSkill;
			log.m_actorIDs = new long[]{(this.captainPos + this.teamId*5)}; //要加上队伍权值
			log.m_skillID = captain_skill;
			result.m_actions.Add(log);
		}
	}

	/// <summary>
	/// One active skill per round: RoundInit sets this, RoundActiveSkillUsed clears it, and it
	/// stays false until the next RoundInit.
	/// </summary>
	public bool round_can_use_active_skill;

	public void RoundInit()
	{
		this.round_can_use_active_skill = true;
	}

	public bool RoundCanUseActiveSkill()
	{
		return this.round_can_use_active_skill;
	}

	public void RoundActiveSkillUsed()
	{
		this.round_can_use_active_skill = false;
	}

	//抛采落英
	public void UseAssistItem(JFTeam para, List< BattleAction > actions_log)
	{
		//已经没有道具了
		if (this.itemUsedIndex >= this.itemNum) { return; }

		// The given team is the enemy side and is also the team ActiveComboAttack hits.
		JFTeam enemy_team = para;

		//计算自己队伍的损失 包括替死的
		this.teamTotalLostHP = 0;
		// Lost HP is summed fresh from the fighters on each call instead of being kept as a
		// running total.
		for (int i = 0; i < this.fighters.Count; i++)
		{
			this.teamTotalLostHP += this.fighters[i].totalLostHP;
		}
		float lostHPRatio = this.teamTotalLostHP/(float)(this.teamTotalBaseHP);

		// Slots are tried in order from itemUsedIndex, and several can fire in one call. Example:
		// base 1000 and lost 320 give 0.32, so slots 0 (0.15) and 1 (0.3) fire and slot 2 (0.45)
		// stops the loop. The threshold table has four entries, so at most four slots can be set.
		for (int i = this.itemUsedIndex; i < this.itemNum; i++)
		{
			//敌方队伍没人了
			if (enemy_team.IsAllDead()) { break; }

			if (lostHPRatio >= UseItemHPRatio[i])
			{
				ItemInfo one;
				// An empty slot (ID 0) or a used-up item logs nothing, but the slot still advances
				// below.
				bool ret = this.itemBag.TryGetValue(this.itemFormation[i], out one);
				if (ret && one.amount > 0)
				{
					one.amount -= 1;

					//行为
					BattleAction log = this.InitOneActionLog();
					log.Action = E_BattleAction.BattleItem;
					log.m_skillID = this.itemFormation[i];
					log.m_actorIDs = new long[]{this.teamId};
					actions_log.Add(log);

					//发起攻击
					int skill_id = one.CachedConf.itemSkillId;
					this.ActiveComboAttack(para, skill_id, actions_log);
				}

				//无论那种情况都使用道具
				this.itemUsedIndex++;
			}
			else
			{
				// Thresholds rise with the slot index, so one unmet threshold ends the scan.
				break;
			}
		}

	}
	/// <summary>
	/// Every log record in this class is created here, empty, and filled by the caller.
	/// </summary>
	public BattleAction InitOneActionLog()
	{
		BattleAction log = new BattleAction();
		return log;
	}

	/// <summary>
	/// Returns early when the enemy is wiped out. Combos are checked in sorted order, and each
	/// CanUseCombo call rolls its own chance, so the first combo that passes its roll and condition
	/// fires and is removed. The round flag is not checked here.
	/// </summary>
	public void UseActiveCombo(JFTeam enemy_team, List< BattleAction > actions_log)
	{
		//敌方队伍没人了
		if (enemy_team.IsAllDead()) { return; }

		//找可以使用的combo
		int combo_index = -1;
		for (int i = 0; i < this.active_combo.Count; i++)
		{
			if (this.CanUseCombo(this.active_combo[i])) { combo_index = i; break; }
		}
		if (combo_index > -1)
		{
			//行为
			BattleAction log = this.InitOneActionLog();
			log.Action = E_BattleAction.Combo;
			log.m_skillID = this.active_combo[combo_index];
			log.m_actorIDs = new long[]{this.teamId};
			actions_log.Add(log);

			//发起攻击
			this.ActiveComboAttack(enemy_team, this.active_combo[combo_index], actions_log);

			//使用完就没了
			this.active_combo.RemoveAt(combo_index);
		}
	}

	/// <summary>
	/// True when a living fighter on this team has a bad buff (good_bad 0) whose category matches
	/// param_c; a param_c of -1 matches any category.
	/// </summary>
	public bool IsSomebodyHaveBadBuff(SkillConfigure skill_data)
	{
		for (int i = 0; i < this.fighters.Count; i++)
		{
			JFFighter one = this.fighters[i];
			if (one.currentHP > 0)
			{
				List< JFBuff > all_buff = one.all_buff;
				for (int j = 0, max = all_buff.Count; j < max; j++)
				{
					JFBuff one_buff = all_buff[j];
					if (one_buff.buff_data.good_bad == 0)
					{
						if (skill_data.param_c == -1 || one_buff.buff_data.category == skill_data.param_c) { return true; }
					}
				}
			}
		}
		return false;
	}

	//所有的不良buff角色
	public int[] GetTargetsHaveBadBuff(IEffectOrBuff effect_buff_data, out int[] bad_buff_seat_array, out int[] not_bad_buff_seat_array)
	{
		// Splits the living fighters' seats into those with a matching bad buff (paramX category,
		// or -1 for any) and the rest; dead fighters go in neither. The returned array is the
		// first out array.
		List< int > result = new List<int>();
		List< int > not_bad_buff_seat = new List<int>();
		for (int i = 0; i < this.fighters.Count; i++)
		{
			JFFighter one = this.fighters[i];
			if (one.currentHP > 0)
			{
				bool has_bad_buff = false;
				if (one.all_buff.Exists(x => 0 == x.buff_data.good_bad && (effect_buff_data.paramX == -1 || x.buff_data.category == effect_buff_data.paramX)))
				{
					result.Add (one.seat);
					has_bad_buff = true;
				}

				if (!has_bad_buff)
				{
					not_bad_buff_seat.Add (one.seat);
				}
			}
		}

		bad_buff_seat_array = result.ToArray ();
		not_bad_buff_seat_array = not_bad_buff_seat.ToArray ();
		return bad_buff_seat_array;
	}

	/// <summary>
	/// Draws a target count from the effect data. A count of 5 picks among all living fighters.
	/// Otherwise debuffed seats come first: if there are enough, count of them are picked at
	/// random; if not, all of them are taken and the rest are filled with random non-debuffed
	/// seats. Example: count 3, debuffed [0], others [1,2,4] gives 0 plus two of 1, 2, 4. The
	/// result can be shorter than count.
	/// </summary>
	public int[] GetCountTargetHaveBadBuff(IEffectOrBuff effect_buff_data)
	{
		//获取目标数
		int target_count = GetRandomTargetCount(effect_buff_data);

		if (5 == target_count) {
			//到5人 就随机所有目标了
			return GetTargetsAliveRandom(5);
		}

		int[] bad_buff_seat_array ;
		int[] not_bad_buff_seat_array ;
		GetTargetsHaveBadBuff (effect_buff_data, out bad_buff_seat_array, out not_bad_buff_seat_array);

		List<int> seat_all = new List<int> ();
		if (bad_buff_seat_array.Length >= target_count) {
			//有不良buff的随机
			for (int i = 0; i < target_count; i++ ) {
				// Partial shuffle: slot i swaps with the index RandomNext(i, length) returns, and
				// the first count slots become the pick.
				int ri = JFBattle.RandomNext(i, bad_buff_seat_array.Length);
				if (ri != i) {
					int temp = bad_buff_seat_array[i];
					bad_buff_seat_array[i] = bad_buff_seat_array[ri];
					bad_buff_seat_array[ri] = temp;
				}
				
				seat_all.Add(bad_buff_seat_array[i]);
			}
		} else {
		
			//先无buff再调整
			
			int adjust_count = target_count - bad_buff_seat_array.Length;
			seat_all = new List<int>(bad_buff_seat_array);
			
			if (adjust_count > not_bad_buff_seat_array.Length)
			{
				adjust_count = not_bad_buff_seat_array.Length;
			}

			for (int i = 0; i < adjust_count; i++ ) {
				int ri = JFBattle.RandomNext(i,not_bad_buff_seat_array.Length);
				if (ri != i) {
					int temp = not_bad_buff_seat_array[i];
					not_bad_buff_seat_array[i] = not_bad_buff_seat_array[ri];
					not_bad_buff_seat_array[ri] = temp;
				}
				
				seat_all.Add(not_bad_buff_seat_array[i]);
			}
		}

		return seat_all.ToArray ();
	}

	/// <summary>
	/// The chance is rolled before the condition is checked. Condition 0 always passes, 1 needs a
	/// matching bad buff on this team, 3 needs a dead fighter on this team, and any other condition
	/// fails.
	/// </summary>
	public bool CanUseCombo(int skill_id)
	{
		bool res = false;

		//加载数据
		SkillConfigure skill_data = StaticConfigure.ins.skills.Find(x => 0 == x.id - skill_id);

		//概率
		float chance = JFBattle.Random();
		if (chance <= skill_data.chance)
		{
			if (0 == skill_data.condition)  //无条件
			{
				res = true;
			}
			else if (1 == skill_data.condition) //有任意debuff
			{
				if (this.IsSomebodyHaveBadBuff(skill_data)) { res = true; }
			}
			else if (3 == skill_data.condition) //敌方角色死亡
			{
				if (IsAnyoneDead()) { res = true; }
			}
		}
		return res;
	}

	//使用的合击技
	public void ActiveComboAttack(JFTeam enemy_team, int skill_id, List< BattleAction > actions_log)
	{
		// An unknown skill ID does nothing and logs nothing.
		SkillConfigure skill_data = StaticConfigure.ins.skills.Find(x => 0 == x.id - skill_id);
		if (skill_data == null) { return; }

		// One parameter object is shared by all effects and buffs of the skill, so the first
		// effect (or buff, if there are no effects) picks the targets and the rest reuse them.
		JFSkillParam skill_para = new JFSkillParam();
		skill_para.enemy_team = enemy_team;
		skill_para.skill_id = skill_id;
		
		//effects
		foreach (EffectConfigure effect_data in skill_data.Effects)
		{
			this.ActiveComboEffect(skill_para, effect_data, actions_log);
		}
		
		//buffs
		foreach (SkillBuffConfigure buff_data in skill_data.Buffs)
		{
			this.ActiveComboBuff(skill_para, buff_data, actions_log);
		}
		
		//王者之盾去除
		if (skill_para.all_target_seat != null && skill_para.target_team != this)
		{
			// After all effects and buffs, each targeted enemy loses its shield; fighters are
			// looked up on enemy_team, and this step is skipped when the skill targeted this team.
			for (int i = 0; i < skill_para.all_target_seat.Length; i++)
			{
				//目标
				JFFighter enemy = skill_para.enemy_team.GetFighterFromSeat(skill_para.all_target_seat[i]); 
				if (enemy != null)
				{
					enemy.RemoveShield(actions_log);
				}
			}
		}
	}

	//获取目标数量
	public int GetRandomTargetCount(IEffectOrBuff data)
	{
		int count = JFBattle.RandomRange(data.number, data.number2 + 1);
		return count;
	}

	//获取符合技能目标条件的角色
	public void GetSkillTarget(JFSkillParam skill_para, IEffectOrBuff effect_buff_data)
	{
		// Codes 1 to 3 target the enemy team and 11 to 15 this team. Codes 1 and 2 read the first
		// pick, so the enemy must have someone alive; both attack callers check IsAllDead first.
		switch(effect_buff_data.target)
		{
		case 1://单体
			skill_para.target_team = skill_para.enemy_team;
			skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(1);
			skill_para.enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[0]);
			break;
		case 2://自身及左右
			skill_para.target_team = skill_para.enemy_team;
			skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(1);
			skill_para.enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[0]);
			// Adds the neighbours of the picked seat from seat_relation (0 with 1 and 2, 1 with 3
			// and 0, 2 with 0 and 4, 3 with 1, 4 with 2), dead or alive; for example seat 1 gives
			// [1, 3, 0]. The effect handlers skip dead targets.
			skill_para.all_target_seat = skill_para.all_target_seat.Concat(JFTeam.seat_relation[skill_para.enemy.seat]);
			break;
		case 3://伙伴 随机生成1到5个角色
			skill_para.target_team = skill_para.enemy_team;
			int count = this.GetRandomTargetCount(effect_buff_data);
			skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(count);
			break;
		case 11:
			skill_para.target_team = this; //自己
			skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(1);
			break;
		case 12:
			skill_para.target_team = this; //自己
			skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(1);
			skill_para.all_target_seat = skill_para.all_target_seat.Concat(JFTeam.seat_relation[skill_para.all_target_seat[0]]);
			break;
		case 13:
			skill_para.target_team = this; //自己
			int count_1 = this.GetRandomTargetCount(effect_buff_data);
			skill_para.all_target_seat = skill_para.target_team.GetTargetsAliveRandom(count_1);
			break;
		case 14:
			skill_para.target_team = this; //自己
			int count_2 = this.GetRandomTargetCount(effect_buff_data);
			// Picks dead allies, which ReviveSkill needs.
			skill_para.all_target_seat = skill_para.target_team.GetTargetsDeadRandom(count_2);
			break;
		case 15:
			skill_para.target_team = this; //自己
			// Picks allies with a matching bad buff first, filling up with others.
			skill_para.all_target_seat = skill_para.target_team.GetCountTargetHaveBadBuff(effect_buff_data);
			break;
		}
	}

	//action
	//技能的效果
	/**
	 skill_para:攻击技能参数，effect_data:一个效果
	 */
	public void ActiveComboEffect(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log)
	{
		//effect行为
		BattleAction effect_log = this.InitOneActionLog();
		// The effect log goes into the list before the handler runs, so actions the handler logs
		// (hits, buff removals, shields) follow it.
		effect_log.Action = E_BattleAction.Effect;
		effect_log.m_skillID = skill_para.skill_id;
		effect_log.m_effectID = effect_data.id;
		effect_log.m_actorIDs = new long[0];

		//在战斗中再获取目标
		if (skill_para.all_target_seat == null) { this.GetSkillTarget(skill_para, effect_data); }
		// Target IDs are seat plus target team ID times 5.
		effect_log.m_targetIDs = JFTeam.GetTargetsSeatWithTeamId(skill_para.all_target_seat, skill_para.target_team.teamId);
		actions_log.Add(effect_log);

		// An unknown material leaves only the effect log.
		switch(effect_data.materialID)
		{
		case 1001: //固定伤害
				
			this.FixDamageSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1010: //恢复生命
			
			this.RecoverHPSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1011: //苏生 这边要提前加game上的限制
			
			this.ReviveSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1014: //移除debuff
			
			this.RemoveBuffSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1015: //王者之盾
			
			this.AddShieldSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1016://道具：XX%x最大HP
			this.ItemHPXPowerSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1017://道具：固伤
			this.ItemFixDamageSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		case 1018://道具：固伤，带属性加成
			this.ItemFixDamageAddSpecialNatureSkill(skill_para, effect_data, actions_log, effect_log);
			break;
		}
	}

	//伤害最大HP的一定百分比
	public void ItemHPXPowerSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		// Damage is the target's currentBaseHP times paramX times itemAttackRatioY, truncated.
		// Example: 2000 * 0.1 * 1.2 = 240. Missing or dead targets record 0, so m_damages has one
		// entry per target ID.
		JFTeam enemy_team = skill_para.target_team;
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			int real_damage = 0;
			JFFighter enemy = enemy_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (enemy != null && !enemy.IsDead())
			{
				JFAttackParam attack_param = new JFAttackParam();
				attack_param.type = 0; //物理
				attack_param.attack_value = (int)(enemy.currentBaseHP * effect_data.paramX*itemAttackRatioY); //paramX:%	Amount:数量或者持续回合数
				JFAttackResult result = enemy.BeAttacked(attack_param, actions_log);
				real_damage = result.attack_value;
			}
			
			//记录本次攻击各个目标的伤害
			effect_log.m_damages = effect_log.m_damages.Push(real_damage);
		}
	}

	//王者之盾
	public void AddShieldSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		//没死的人加护盾
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			// Only living targets get one shield, but the AddShield log lists every target seat.
			JFFighter one = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (one != null && !one.IsDead())
			{
				one.AddShield(1);
			}
		}
		
		//加护盾的行为
		BattleAction log = this.InitOneActionLog();
		log.Action = E_BattleAction.AddShield;
		log.m_actorIDs = new long[0]; //do not need
		log.m_targetIDs = JFTeam.GetTargetsSeatWithTeamId(skill_para.all_target_seat, skill_para.target_team.teamId);
		actions_log.Add(log);
	}
	
	//移除debuff
	public void RemoveBuffSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		// Bad buffs (good_bad 0) whose category matches paramX, or any category when paramX is -1,
		// are logged, undone through exit_action and removed.
		bool has_remove_bad_buff = false;
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			JFFighter one = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (one != null && !one.IsDead())
			{
				for (int j = 0; j < one.all_buff.Count; j++)
				{
					JFBuff one_buff = one.all_buff[j];
					if (one_buff.buff_data.good_bad == 0)
					{
						if (effect_data.paramX == -1 || one.all_buff[j].buff_data.category == effect_data.paramX)
						{
							//行为
							BattleAction log = this.InitOneActionLog();
							log.Action = E_BattleAction.RemoveBuff;
							// The actor ID uses this team's ID; for the own-team target codes it
							// equals the target team.
							log.m_actorIDs = new long[]{one.seat + this.teamId*5}; //移除buff的目标和target相同
							log.m_buffID = one_buff.buff_data.id;
							actions_log.Add(log);
							
							//exit 消除buff对角色的影响
							one_buff.exit_action(one, one_buff.buff_data, actions_log);
							
							//删除buff
							one.all_buff.RemoveAt(j);
							// Steps back after RemoveAt so the buff that moved into slot j is not
							// skipped.
							j--;
							has_remove_bad_buff = true;
						}
					}
				}
			}
		}
		
		//没有debuf要删除，删除最后的action
		if (has_remove_bad_buff == false) {
			// With nothing removed, no log was added here, so the last entry is this effect's log
			// from ActiveComboEffect, and it is dropped.
			actions_log.RemoveAt(actions_log.Count -1);
		}
	}
	
	//固定伤害
	public void FixDamageSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		// Each living target takes a random amount between paramX and paramY; the recorded value
		// is what BeAttacked reports, and 0 is recorded for missing or dead seats so the damages
		// line up with the targets.
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			int real_damage = 0;
			
			JFFighter enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (enemy != null && !enemy.IsDead())
			{
				JFAttackParam attack_param = new JFAttackParam();
				attack_param.type = 0; //物理
				attack_param.attack_value = JFBattle.RandomRange((int)effect_data.paramX, (int)effect_data.paramY); //暂时只用随机做固定伤害
				JFAttackResult result = enemy.BeAttacked(attack_param, actions_log);
				real_damage = result.attack_value;
			}
			
			//记录本次攻击各个目标的伤害
			effect_log.m_damages = effect_log.m_damages.Push(real_damage);
		}
	}

	//道具固伤
	public void ItemFixDamageSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			int real_damage = 0;
			
			JFFighter enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (enemy != null && !enemy.IsDead())
			{
				JFAttackParam attack_param = new JFAttackParam();
				attack_param.type = 0; //物理
				// Same as the fixed damage, scaled by itemAttackRatioX and truncated; a roll of
				// 100 with ratio 1.2 gives 120.
				attack_param.attack_value = (int)((JFBattle.RandomRange((int)effect_data.paramX, (int)effect_data.paramY))*itemAttackRatioX); 
				JFAttackResult result = enemy.BeAttacked(attack_param, actions_log);
				real_damage = result.attack_value;
			}
			
			//记录本次攻击各个目标的伤害
			effect_log.m_damages = effect_log.m_damages.Push(real_damage);
		}
	}

	//道具固伤 对拥有某种属性的目标造成额外的伤害
	public void ItemFixDamageAddSpecialNatureSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			int real_damage = 0;
			
			JFFighter enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (enemy != null && !enemy.IsDead())
			{
				JFAttackParam attack_param = new JFAttackParam();
				float specialAddRatio = 1;
				// Targets whose nature matches paramA take paramB more; a roll of 100, paramB 0.5
				// and ratio 1 give 150.
				if ((int)enemy.maid.Conf.nature == (int)effect_data.paramA)//对指定属性的目标伤害提升
				{
					specialAddRatio += effect_data.paramB;
				}
				attack_param.type = 0; //物理
				attack_param.attack_value = (int)((JFBattle.RandomRange((int)effect_data.paramX, (int)effect_data.paramY)) * specialAddRatio * itemAttackRatioX); 
				JFAttackResult result = enemy.BeAttacked(attack_param, actions_log);
				real_damage = result.attack_value;
			}
			
			//记录本次攻击各个目标的伤害
			effect_log.m_damages = effect_log.m_damages.Push(real_damage);
		}
	}

	
	//按基础血量比例回复
	public void RecoverHPSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		// The effect log is relabelled Heal, and m_heals gets one entry per target.
		effect_log.Action = E_BattleAction.Heal;
		
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			int heal = 0;
			JFFighter ally = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			if (ally != null && !ally.IsDead())
			{
				// Heal is a share of the current base HP, capped at the missing HP. Example: base
				// 1000, current 900, paramX 0.2: the heal of 200 would reach 1100, so it is cut to
				// 100 and HP ends at 1000.
				heal = (int)(ally.currentBaseHP * effect_data.paramX);
				ally.currentHP += heal;
				if (ally.currentHP > ally.currentBaseHP)
				{
					int minus = ally.currentHP - ally.currentBaseHP;
					heal -= minus;
					ally.currentHP = ally.currentBaseHP;
				}
			}
			
			//记录本次攻击各个目标的伤害 (为0的也记载着)
			effect_log.m_heals = effect_log.m_heals.Push(heal);
		}
	}

	//复活
	public void ReviveSkill(JFSkillParam skill_para, EffectConfigure effect_data, List< BattleAction > actions_log, BattleAction effect_log)
	{
		// Relabelled Revive, each target adds two entries to m_heals: current base HP, then
		// current HP.
		effect_log.Action = E_BattleAction.Revive;

		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			JFFighter ally = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);
			// Only dead targets come back: base HP returns to baseHP and HP is set to that base
			// times paramX. Living targets still report their values, and every seat must hold a
			// fighter because ally is read unchecked.
			if (ally != null && ally.IsDead())
			{
				ally.currentBaseHP = ally.baseHP;
				ally.currentHP = (int)(ally.currentBaseHP * effect_data.paramX);
			}

			//下发当前基础HP
			effect_log.m_heals = effect_log.m_heals.Push(ally.currentBaseHP);

			//下发当前HP -- 这个不便于score哪里计算
			effect_log.m_heals = effect_log.m_heals.Push(ally.currentHP);
		}
	}
	

	//添加buff
	public void ActiveComboBuff(JFSkillParam skill_para, SkillBuffConfigure buff_data, List< BattleAction > actions_log)
	{
		// Targets are picked here too if no effect ran before.
		BattleAction log = this.InitOneActionLog();
		log.Action = E_BattleAction.AddBuff;
		log.m_skillID = skill_para.skill_id;
		log.m_buffID = buff_data.id;
		log.m_actorIDs = new long[0]; //do not need
		//建立临时参数的时候还没有目标数量
		if (skill_para.all_target_seat == null) { this.GetSkillTarget(skill_para, buff_data); }
		log.m_targetIDs = JFTeam.GetTargetsSeatWithTeamId(skill_para.all_target_seat, skill_para.target_team.teamId);
		actions_log.Add(log);
		
		// Each target rolls its own chance, dead ones included, and m_buffResults gets one flag
		// per target ID.
		for (int i = 0; i < skill_para.all_target_seat.Length; i++)
		{
			bool success = false;
			
			//概率
			float chance = JFBattle.Random();
			if (chance <= buff_data.chance)
			{
				//目标
				JFFighter enemy = skill_para.target_team.GetFighterFromSeat(skill_para.all_target_seat[i]);

				if (enemy != null && !enemy.IsDead())
				{
					//添加buff会加上施加buff的攻击
					success = enemy.AddBuff(buff_data, actions_log);
				}
			}
			
			//记录本次攻击各个目标的伤害
			log.m_buffResults = log.m_buffResults.Push(success);
		}
	}
	
	//处理回合
	public void Action(JFTeam para, List<  BattleAction > actions_log)
	{
		// Fighters act in list order against the given enemy team.
		for (int i = 0; i < this.fighters.Count; i++)
		{
			this.fighters[i].Action(para, actions_log);
		}
	}

	//查找指定玩家在的尽量靠近的活着的敌人
	public JFFighter FindEnemy(int seat)
	{
		// Starting at the given seat, the search walks up through the seats, wrapping after
		// maxSeat to 0, until it finds a living fighter; seat 3 with seats 3 and 4 dead gives seat
		// 0. The IsAllDead check keeps the loop from running forever.
		if (this.IsAllDead()) { return null; }

		JFFighter result = GetAliveFighterFromSeat(seat);
		while (result == null) 
		{
			seat++;
			if (seat > this.maxSeat) { seat = 0; }
			result = GetAliveFighterFromSeat(seat);
		}
		return result;
	}

	/// <summary>
	/// An empty team counts as all dead.
	/// </summary>
	public bool IsAllDead()
	{
		for (int i = 0; i < this.fighters.Count; i++)
		{
			if (this.fighters[i].currentHP > 0) { return false; }
		}
		return true;
	}

	/// <summary>
	/// Checks this team; CanUseCombo's condition 3 relies on it.
	/// </summary>
	public bool IsAnyoneDead()
	{
		return this.fighters.Exists(x => x.currentHP <= 0);
	}

	/// <summary>
	/// Seats come back in fighter-list order.
	/// </summary>
	public int[] GetAllAlive()
	{
		List<int> result = new List<int>();
		foreach (JFFighter one in this.fighters)
		{
			if(one.currentHP > 0) { result.Add(one.seat); }	
		}
		return result.ToArray();
	}

	/// <summary>
	/// Fighters with hunmi set are left out as well as dead ones.
	/// </summary>
	public int[] GetAllActable()
	{
		List<int> result = new List<int>();
		foreach (JFFighter one in this.fighters)
		{
			if(one.currentHP > 0 && (!one.hunmi)) { result.Add(one.seat); }	
		}
		return result.ToArray();
	}

	//除自己

	public int[] GetAllActableCompanion(int self_seat)
	{
		// Same as GetAllActable but leaves out the given seat.
		List<int> result = new List<int>();
		foreach (JFFighter one in this.fighters)
		{
			if (one.seat != self_seat && one.currentHP > 0 && (!one.hunmi)) { result.Add(one.seat); }	
		}
		return result.ToArray();
	}

	/// <summary>
	/// When count meets or exceeds the available number, all seats come back unshuffled; otherwise
	/// the partial shuffle picks count of them.
	/// </summary>
	public int[] GetActableCompanionRandom(int count, int self_seat)
	{
		int[] all_actable = this.GetAllActableCompanion(self_seat);
		//数量不够
		if (count >= all_actable.Length) {return all_actable; }

		for (int i = 0; i < count; i++ )
		{
			int ri = JFBattle.RandomNext(i,all_actable.Length);
			if (ri != i) {
				int temp = all_actable[i];
				all_actable[i] = all_actable[ri];
				all_actable[ri] = temp;
			}
		}
		return all_actable.SubArray(0, count);
	}

	//随机n个活人
	public int[] GetTargetsAliveRandom(int count)
	{
		// Example: alive [0, 1, 3, 4] with count 2 gives two of them at random; count 5 gives all
		// four in list order.
		int[] all_actable = this.GetAllAlive();
		
		//数量不够，单挑吧
		if (count >= all_actable.Length) {return all_actable; }
		
		for (int i = 0; i < count; i++ )
		{
			int ri = JFBattle.RandomNext(i, all_actable.Length);
			if (ri != i) {
				int temp = all_actable[i];
				all_actable[i] = all_actable[ri];
				all_actable[ri] = temp;
			}
		}
		return all_actable.SubArray(0, count);
	}

	/// <summary>
	/// HP at or below 0 counts as dead.
	/// </summary>
	public int[] GetAllDead()
	{
		List<int> result = new List<int>();
		foreach (JFFighter one in this.fighters)
		{
			if (one.currentHP <= 0) { result.Add(one.seat); }	
		}
		return result.ToArray();
	}

	//随机n个死人
	public int[] GetTargetsDeadRandom(int count)
	{
		// Same picking as the living version, over dead fighters.
		int[] all_actable = this.GetAllDead();
		
		//数量不够，单挑吧
		if (count >= all_actable.Length) {return all_actable; }
		
		for (int i = 0; i < count; i++ )
		{
			int ri = JFBattle.RandomNext(i,all_actable.Length);
			if (ri != i) {
				int temp = all_actable[i];
				all_actable[i] = all_actable[ri];
				all_actable[ri] = temp;
			}
		}
		return all_actable.SubArray(0, count);
	}

	//针对整个圈子的id--队伍权值避免冲突
	public static long[] GetTargetsSeatWithTeamId(int[] all_target_seat, int team_id)
	{
		// Five seat slots per team: team 1 seats [0, 3] give [5, 8].
		long[] result = new long[all_target_seat.Length];
		int team_rate = team_id * 5;
		for (int i = 0; i < all_target_seat.Length; i++) {
			result[i] = all_target_seat[i] + team_rate;
		}
		return result;
	}
	
	//获取指定位置的角色
	public JFFighter GetFighterFromSeat(int seat)
	{
		// Returns the fighter on that seat whether alive or dead, or null if none.
		return this.fighters.Find(x => x.seat == seat);
	}

	/// <summary>
	/// Null when the seat is empty or its fighter is dead.
	/// </summary>
	public JFFighter GetAliveFighterFromSeat(int seat)
	{
		return this.fighters.Find(x => (x.currentHP > 0 && x.seat == seat));
	}

	/// <summary>
	/// The most recently added seat wins; -1 when the list is empty.
	/// </summary>
	public int GetChaofenger()
	{
		int count = this.chaofenger.Count;
		if (count > 0) return this.chaofenger[count - 1];
		return -1;
	}

	public void AddChaofenger(int seat)
	{
		// Duplicates are kept, so a seat added twice stays until removed twice.
		this.chaofenger.Add(seat);
	}

	public void RemoveChaofenger(int seat)
	{
		// List.Remove drops only the first matching entry.
		this.chaofenger.Remove(seat);
	}
}
