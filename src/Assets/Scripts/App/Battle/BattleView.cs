/*
 * Replays a recorded battle log as an animated scene. Play creates the view and hands it the log.
 * Start gathers every sprite, voice and effect-prefab path the replay will need and loads them as
 * one package. When loading finishes, OnResReady shows the battle menu and sorts the pre-battle
 * actions into leader, passive-skill and passive-combo queues. Update then acts as a one-at-a-time
 * scheduler: while m_actionState is 0 it plays the next stage or round action as a coroutine, and
 * that coroutine sets the state back to 0 when it ends. The last step shows the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleView : MonoBehaviour
{
	/// <summary>
	/// Pre-battle stages play in the order LeaderSkills, PassiveSkills, PassiveCombos; BattleAction
	/// is the final stage, where the round actions run until the log is exhausted.
	/// </summary>
	private enum E_ViewStage
	{
		LeaderSkills,
		PassiveSkills,
		PassiveCombos,
		BattleAction
	}

	/// <summary>
	/// Points at the view most recently created by Play and is exposed through CurView.
	/// </summary>
	private static BattleView s_curView;

	public BattleLog m_report;

	/// <summary>
	/// Passed to MenuBattle and compared with the winner to choose the victory or defeat music.
	/// </summary>
	private long m_myPlayerID;

	private BattleView.E_ViewStage m_stage;

	/// <summary>
	/// 0 means idle, so Update may start the next step. 1 means a coroutine is playing and will
	/// reset the state to 0 when it ends. -1 is set at battle finish; since Update only acts on 0,
	/// nothing further is scheduled after that.
	/// </summary>
	private int m_actionState;

	/// <summary>
	/// Cursor into m_report.m_roundList, together with m_actionIdx; Update advances both as actions
	/// are taken.
	/// </summary>
	private int m_roundIdx;

	private int m_actionIdx;

	/// <summary>
	/// Real time when resources became ready; Update waits one second past this before playing
	/// anything.
	/// </summary>
	private float m_timeStart;

	/// <summary>
	/// Filled by LoadPreActions from both teams' initial actions, grouped by skill type.
	/// </summary>
	private List<BattleAction> m_leaderSkills = new List<BattleAction>();

	private List<BattleAction> m_passiveCombos = new List<BattleAction>();

	private List<BattleAction> m_passiveSkills = new List<BattleAction>();

	private CKResPackage m_package;

	private bool m_isResReady;

	public Camera m_battleCamera;

	/// <summary>
	/// Public, so other code can change it. A Pause action sets it, and Update plays nothing while
	/// it is true.
	/// </summary>
	public bool m_paused;

	public static BattleView CurView
	{
		get
		{
			return BattleView.s_curView;
		}
	}

	/// <summary>
	/// Builds the view and hands it the report. Start runs later, when Unity first updates the new
	/// behaviour, so m_report and m_myPlayerID are set before Start reads them.
	/// </summary>
	public static void Play(BattleLog report, long myPlayerID = 0)
	{
		// The BattleView is created under BattleManager.ins.m_viewRoot below, so BattleManager.ins
		// must be non-null once the BattleRoot prefab exists.
		if (BattleManager.ins == null)
		{
			GameObject original = Resources.Load("Prefabs/BattleRoot") as GameObject;
			MonoUtil.CreatePrefab(original, "BattleRoot", null);
		}
		BattleView battleView = MonoUtil.CreateBehaviour<BattleView>("BattleView", BattleManager.ins.m_viewRoot);
		BattleView.s_curView = battleView;
		battleView.m_report = report;
		battleView.m_myPlayerID = myPlayerID;
	}

	/// <summary>
	/// Builds the full resource list before anything plays. The list is not deduplicated, so a path
	/// can appear more than once.
	/// </summary>
	private void Start()
	{
		List<string> list = new List<string>();
		foreach (BattleUnit unit in this.m_report.m_init.AllUnits)
		{
			list.Add("Maid512/" + unit.Conf.spriteName);
			list.Add("Maid256/" + unit.Conf.spriteName);
			// NPC voices load the base clip. Other voices load the _04 and _05 variants, which are
			// the two that PlaySkill and PlayCombo choose between at random.
			if (unit.Conf.IsNPCVoice)
			{
				list.Add("Audio/VOX/" + unit.Conf.voice);
			}
			else
			{
				list.Add("Audio/VOX/" + unit.Conf.voice + "_04");
				list.Add("Audio/VOX/" + unit.Conf.voice + "_05");
			}
			// The unit's attack animation ID selects a BattleSkill, and the dependencies of every
			// prefab that skill's commands use are queued, so PlayAttack's effects are already
			// loaded.
			int display = unit.Conf.attackAnim;
			BattleSkill battleSkill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == display);
			if (battleSkill != null)
			{
				foreach (BattleSkillCommand command in battleSkill.m_commands)
				{
					string[] prefabNames = command.m_prefabNames;
					for (int i = 0; i < prefabNames.Length; i++)
					{
						string prefabName = prefabNames[i];
						if (!string.IsNullOrEmpty(prefabName))
						{
							PrefabResInfo prefabResInfo = MonoSingleton<CKResMgr>.ins.LocalPrefabLib.m_resInfos.Find((PrefabResInfo x) => x.m_resPath == prefabName);
							if (prefabResInfo != null)
							{
								list.AddRange(prefabResInfo.m_dependencies);
							}
						}
					}
				}
			}
		}
		// Effect actions play the skill whose display ID comes from the effect configuration (see
		// PlaySkillAttack), so their prefab dependencies are collected here too.
		foreach (BattleRound round in this.m_report.m_rounds)
		{
			foreach (BattleAction roundAction in round.m_actionList)
			{
				BattleAction action = roundAction;
				if (action.Action == E_BattleAction.Effect)
				{
					EffectConfigure effectConf = StaticConfigureExtension.Find<EffectConfigure>(StaticConfigure.ins.effects, (EffectConfigure x) => x.id == action.m_effectID);
					if (!(effectConf == null))
					{
						BattleSkill battleSkill2 = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == effectConf.display);
						if (!(battleSkill2 == null))
						{
							foreach (BattleSkillCommand command in battleSkill2.m_commands)
							{
								string[] prefabNames2 = command.m_prefabNames;
								for (int i = 0; i < prefabNames2.Length; i++)
								{
									string prefabName2 = prefabNames2[i];
									if (!string.IsNullOrEmpty(prefabName2))
									{
										PrefabResInfo prefabResInfo2 = MonoSingleton<CKResMgr>.ins.LocalPrefabLib.m_resInfos.Find((PrefabResInfo x) => x.m_resPath == prefabName2);
										if (prefabResInfo2 != null)
										{
											list.AddRange(prefabResInfo2.m_dependencies);
										}
									}
								}
							}
						}
					}
				}
			}
		}
		// Extra resources listed by the report itself are appended last.
		if (this.m_report.m_requiredReses != null && this.m_report.m_requiredReses.Length > 0)
		{
			list.AddRange(this.m_report.m_requiredReses);
		}
		// OnResReady is the completion callback. Until it runs, m_isResReady stays false and
		// Update does nothing.
		this.m_package = CKResPackage.Create(new Action(this.OnResReady), list.ToArray(), 0, 12f, 0, false, 0);
	}

	/// <summary>
	/// Sorts one team's initial actions. ChangeHP actions are applied at once without a label, so
	/// HP bars start correct. All other actions are tagged with teamID, which PlayPassiveSkill uses
	/// to split names by side, and are queued by skill type. Actions with no SkillConf, or with a
	/// type other than the three queued ones, are dropped.
	/// </summary>
	private void LoadPreActions(BattleAction[] actions, int teamID)
	{
		if (actions == null)
		{
			return;
		}
		BattleAction[] array = actions;
		for (int i = 0; i < array.Length; i++)
		{
			BattleAction battleAction = array[i];
			if (battleAction.Action == E_BattleAction.ChangeHP)
			{
				this.ChangeHP(battleAction, false);
			}
			else
			{
				battleAction.m_actorTeam = teamID;
				if (battleAction.SkillConf != null)
				{
					if (battleAction.SkillConf.Type == E_SkillType.Leader)
					{
						this.m_leaderSkills.Add(battleAction);
					}
					else
					{
						if (battleAction.SkillConf.Type == E_SkillType.PassiveCombo)
						{
							this.m_passiveCombos.Add(battleAction);
						}
						else
						{
							if (battleAction.SkillConf.Type == E_SkillType.PassiveMajou)
							{
								this.m_passiveSkills.Add(battleAction);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Runs once loading completes. Both teams' pre-actions are loaded before UpdateTeamBaseHP, so
	/// the base HP shown includes their ChangeHP values. m_isResReady is set last, so Update starts
	/// only after all of this is done.
	/// </summary>
	private void OnResReady()
	{
		Singleton<MenuBlackScreen>.ins.FadeOut();
		Singleton<MenuBattle>.ins.Show(this.m_report, this.m_myPlayerID);
		this.m_battleCamera = MonoSingleton<MenuManager>.ins.StageCamera;
		this.m_timeStart = Time.realtimeSinceStartup;
		this.LoadPreActions(this.m_report.m_init.m_team1Init.m_actions, 0);
		this.LoadPreActions(this.m_report.m_init.m_team2Init.m_actions, 1);
		Singleton<MenuBattle>.ins.m_menuCtrl.UpdateTeamBaseHP();
		this.m_isResReady = true;
	}

	/// <summary>
	/// Releases the loaded package and then unloads any assets it left unreferenced.
	/// </summary>
	private void OnDestroy()
	{
		if (this.m_package != null)
		{
			CKResPackage.Destroy(this.m_package);
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Each frame starts at most one step: a stage transition or one round action. Nothing plays
	/// until resources are ready and one real-time second has passed since then.
	/// </summary>
	private void Update()
	{
		if (!this.m_isResReady || Time.realtimeSinceStartup - this.m_timeStart < 1f)
		{
			return;
		}
		if (!this.m_paused && this.m_actionState == 0)
		{
			BattleAction battleAction = null;
			if (this.m_stage == BattleView.E_ViewStage.LeaderSkills)
			{
				if (this.m_leaderSkills.Count > 0)
				{
					// Two coroutines run at the same time: the step-in animation and the banner.
					// Only PlayPassiveSkill resets m_actionState, so the next step waits for the
					// banner, not for the step-in.
					this.m_actionState = 1;
					base.StartCoroutine(RadicalRoutine.Run(this.PlayStepInside(this.m_leaderSkills)));
					base.StartCoroutine(RadicalRoutine.Run(this.PlayPassiveSkill(this.m_leaderSkills)));
				}
				// The stage advances even when the queue is empty, so an empty stage costs one
				// frame and no animation.
				this.m_stage = BattleView.E_ViewStage.PassiveSkills;
				return;
			}
			if (this.m_stage == BattleView.E_ViewStage.PassiveSkills)
			{
				if (this.m_passiveSkills.Count > 0)
				{
					this.m_actionState = 1;
					base.StartCoroutine(RadicalRoutine.Run(this.PlayStepInside(this.m_passiveSkills)));
					base.StartCoroutine(RadicalRoutine.Run(this.PlayPassiveSkill(this.m_passiveSkills)));
				}
				this.m_stage = BattleView.E_ViewStage.PassiveCombos;
				return;
			}
			if (this.m_stage == BattleView.E_ViewStage.PassiveCombos)
			{
				// Passive combos show only the banner, with no step-in.
				if (this.m_passiveCombos.Count > 0)
				{
					this.m_actionState = 1;
					base.StartCoroutine(RadicalRoutine.Run(this.PlayPassiveSkill(this.m_passiveCombos)));
				}
				this.m_stage = BattleView.E_ViewStage.BattleAction;
				return;
			}
			// Once every round is consumed, the finish sequence starts and the state is set to -1
			// for good.
			if (this.m_roundIdx >= this.m_report.m_roundList.Count)
			{
				this.m_actionState = -1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayBattleFinish()));
				return;
			}
			// Reached only when a round has an empty action list. It skips that round without
			// playing an action this frame.
			if (this.m_actionIdx >= this.m_report.m_roundList[this.m_roundIdx].m_actionList.Count)
			{
				this.m_roundIdx++;
				this.m_actionIdx = 0;
				if (this.m_roundIdx < this.m_report.m_roundList.Count)
				{
					// The round label is 1-based. Moving from index 0 to 1 shows round 2. No
					// update is sent after the last round.
					Singleton<MenuBattle>.ins.m_menuCtrl.UpdateRound(this.m_roundIdx + 1);
				}
				return;
			}
			// The cursor moves past the action before it plays. If this was the round's last
			// action, the round advances at once, so the label changes as the action starts. For
			// example, with 3 actions in round 0, taking the third sets m_roundIdx to 1 and shows
			// round 2.
			battleAction = this.m_report.m_roundList[this.m_roundIdx].m_actionList[this.m_actionIdx];
			this.m_actionIdx++;
			if (this.m_actionIdx == this.m_report.m_roundList[this.m_roundIdx].m_actionList.Count)
			{
				this.m_roundIdx++;
				this.m_actionIdx = 0;
				if (this.m_roundIdx < this.m_report.m_roundList.Count)
				{
					Singleton<MenuBattle>.ins.m_menuCtrl.UpdateRound(this.m_roundIdx + 1);
				}
			}
			// Cases that start a coroutine set m_actionState to 1. RemoveBuff, ChangeHP and Die
			// run at once and leave it at 0, so the next action starts on the following frame.
			// Action kinds not listed here are consumed with no effect.
			switch (battleAction.Action)
			{
			case E_BattleAction.Pause:
				this.m_paused = true;
				break;
			case E_BattleAction.Attack:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayAttack(battleAction)));
				break;
			case E_BattleAction.Skill:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlaySkill(battleAction)));
				break;
			case E_BattleAction.Combo:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayCombo(battleAction)));
				break;
			case E_BattleAction.Damage:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayDamage(battleAction)));
				break;
			case E_BattleAction.Heal:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayHeal(battleAction)));
				break;
			case E_BattleAction.AddBuff:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayAddBuff(battleAction)));
				break;
			case E_BattleAction.RemoveBuff:
				this.RemoveBuffIcon(battleAction);
				break;
			case E_BattleAction.ChangeHP:
				this.ChangeHP(battleAction, true);
				break;
			case E_BattleAction.Effect:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlaySkillAttack(battleAction)));
				break;
			case E_BattleAction.Die:
				this.PlayDie(battleAction);
				break;
			case E_BattleAction.Revive:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayRevive(battleAction)));
				break;
			case E_BattleAction.BattleItem:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayItem(battleAction)));
				break;
			case E_BattleAction.UnionAttack:
				this.m_actionState = 1;
				base.StartCoroutine(RadicalRoutine.Run(this.PlayUnionAttack(battleAction)));
				break;
			}
		}
	}

	private void RemoveBuffIcon(BattleAction action)
	{
		BUS_Replay state = this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]);
		state.RemoveBuff(action.m_buffID);
	}

	/// <summary>
	/// m_heals[0] is the new maximum and m_heals[1] the new current HP. The label shows only a
	/// rise. For example, going from 300 to 450 with a max of 1000 shows +150 and sets the bar to
	/// 0.45.
	/// </summary>
	private void ChangeHP(BattleAction action, bool playHPLabel)
	{
		BUS_Replay state = this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]);
		if (playHPLabel && state.CurHealth < action.m_heals[1])
		{
			state.PlayHPChangeLabel(action.m_heals[1] - state.CurHealth);
		}
		state.MaxHealth = action.m_heals[0];
		state.CurHealth = action.m_heals[1];
		state.m_uiController.UpdateHPBar((float)state.CurHealth / (float)state.MaxHealth);
	}

	private void PlayDie(BattleAction action)
	{
		BUS_Replay state = this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]);
		state.PlayDeath();
	}

	/// <summary>
	/// Reorders damages to follow the resolved defenders. Input is returned unchanged when any
	/// array is null, when defenders and ids have equal length, or when ids and damages differ in
	/// length. Otherwise damages are looked up by unit guid. For example, ids [7,9], damages
	/// [120,80] and one defender with guid 9 give [80]. A repeated id makes Dictionary.Add throw,
	/// and a defender whose guid is absent makes the lookup throw.
	/// </summary>
	private int[] GetDamageArray(BUS_Replay[] defenders, long[] ids, int[] damages)
	{
		if (defenders == null || ids == null || damages == null || defenders.Length == ids.Length || ids.Length != damages.Length)
		{
			return damages;
		}
		Dictionary<long, int> dictionary = new Dictionary<long, int>();
		for (int i = 0; i < ids.Length; i++)
		{
			dictionary.Add(ids[i], damages[i]);
		}
		List<int> list = new List<int>();
		for (int j = 0; j < defenders.Length; j++)
		{
			list.Add(dictionary[defenders[j].m_unit.m_guid]);
		}
		return list.ToArray();
	}

	/// <summary>
	/// The attacker steps forward, pauses 0.0667s and steps back, then its attack-animation skill
	/// plays. Without an attacker, display ID 1 is used. The coroutine polls each frame until
	/// PlayBattleSkill's onEnd clears the flag, then frees the scheduler.
	/// </summary>
	private IEnumerator PlayAttack(BattleAction action)
	{
		BUS_Replay attacker = this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]);
		BUS_Replay[] defenders = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_targetIDs);
		int[] damages = this.GetDamageArray(defenders, action.m_targetIDs, action.m_damages);
		if (attacker != null)
		{
			yield return new CR_StepInside(attacker, 1, 0.1667f, 60f);
		}
		yield return new WaitForSeconds(0.0667f);
		if (attacker != null)
		{
			yield return new CR_StepInside(attacker, -1, 0.1667f, 60f);
		}
		int display = (attacker != null) ? attacker.m_unit.Conf.attackAnim : 1;
		BattleSkill skill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == display);
		if (skill == null)
		{
			this.m_actionState = 0;
			yield break;
		}
		bool waiting = true;
		base.StartCoroutine(RadicalRoutine.Run(this.PlayBattleSkill(skill, attacker, defenders, damages, delegate
		{
			waiting = false;
		})));
		while (waiting)
		{
			yield return null;
		}
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// All attackers step in together. Their attack skills then play one after another, each given
	/// a single-element damage array taken from m_damages by attacker index against the full
	/// defender list. Attackers with no matching skill are skipped. Everyone steps back only after
	/// all skills have finished.
	/// </summary>
	private IEnumerator PlayUnionAttack(BattleAction action)
	{
		BUS_Replay[] attackers = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_actorIDs);
		BUS_Replay[] defenders = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_targetIDs);
		yield return new CR_StepInside(attackers, 1, 0.1667f, 60f);
		yield return new WaitForSeconds(0.0667f);
		for (int i = 0; i < attackers.Length; i++)
		{
			int display = (attackers[i] != null) ? attackers[i].m_unit.Conf.attackAnim : 1;
			BattleSkill skill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == display);
			if (skill == null)
			{
				continue;
			}
			bool waiting = true;
			base.StartCoroutine(RadicalRoutine.Run(this.PlayBattleSkill(skill, attackers[i], defenders, new int[]
			{
				action.m_damages[i]
			}, delegate
			{
				waiting = false;
			})));
			while (waiting)
			{
				yield return null;
			}
		}
		yield return new CR_StepInside(attackers, -1, 0.1667f, 60f);
		this.m_actionState = 0;
		yield break;
	}

	private IEnumerator PlaySkill(BattleAction action)
	{
		// For ActiveCombo and Item skills there is no attacker, so the coroutine only resets
		// m_actionState.
		SkillConfigure skillConf = StaticConfigureExtension.Find<SkillConfigure>(StaticConfigure.ins.skills, (SkillConfigure x) => x.id == action.m_skillID);
		BUS_Replay attacker = (skillConf.Type != E_SkillType.ActiveCombo && skillConf.Type != E_SkillType.Item) ? this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]) : null;
		if (attacker != null)
		{
			yield return new CR_StepInside(attacker, 1, 0.1667f, 60f);
		}
		if (attacker != null)
		{
			// There is a 50/50 choice between the _04 and _05 voice variants. NPC voices play the
			// base clip, but the bubble key still uses the variant name. No audio plays when
			// playVoice is 0.
			float rand = UnityEngine.Random.Range(0f, 1f);
			bool isValidVoice = !string.IsNullOrEmpty(attacker.m_unit.Conf.voice);
			string voxName = string.Empty;
			if (isValidVoice)
			{
				voxName = attacker.m_unit.Conf.voice + ((rand >= 0.5f) ? "_05" : "_04");
				if (attacker.m_unit.Conf.playVoice != 0)
				{
					if (attacker.m_unit.Conf.IsNPCVoice)
					{
						MonoSingleton<AudioManager>.ins.PlayVOX(attacker.m_unit.Conf.voice, 0f);
					}
					else
					{
						MonoSingleton<AudioManager>.ins.PlayVOX(voxName, 0f);
					}
				}
			}
			// Units with a non-zero m_playerID get the first colour of each pair, and units with 0
			// get the second. PlayCombo uses the same pairs keyed on the actor ID.
			Color bubbleColor = (attacker.m_unit.m_playerID != 0L) ? new Color(0.96f, 0.47f, 0.33f) : new Color(1f, 1f, 1f, 0.3f);
			Color color = (attacker.m_unit.m_playerID != 0L) ? new Color(1f, 1f, 1f, 0f) : new Color(0.4f, 0.2f, 0.2f, 0f);
			Color bgColor = (attacker.m_unit.m_playerID != 0L) ? new Color(0.659f, 0f, 0f, 0f) : new Color(0.102f, 0.114f, 0.2f, 0f);
			yield return new CR_BattleSkill(attacker.m_unit.Conf.spriteName, Singleton<MenuBattle>.ins.m_menuCtrl.m_skillPanel.cachedTransform, isValidVoice ? ("voice_" + voxName) : string.Empty, bubbleColor, color, bgColor);
		}
		if (attacker != null)
		{
			yield return new CR_StepInside(attacker, -1, 0.1667f, 60f);
		}
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// Runs the skill's commands in order. Each yields its effect object, so the next command
	/// starts only after the previous one finishes. Commands not listed are skipped. onEnd fires
	/// once all commands are done, which is how PlayAttack, PlayUnionAttack and PlaySkillAttack
	/// know to continue.
	/// </summary>
	private IEnumerator PlayBattleSkill(BattleSkill skill, BUS_Replay attacker, BUS_Replay[] defenders, int[] damages, Action onEnd)
	{
		foreach (BattleSkillCommand command in skill.m_commands)
		{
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
					// With no attacker, bullets start from the side opposite the first defender:
					// defenders anchored at the bottom are hit from m_effectRootFoe, and all
					// others from m_effectRootMe.
					bool isBottom = defenders[0].m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
					Transform attackerTrans = (!isBottom) ? Singleton<MenuBattle>.ins.m_menuCtrl.m_effectRootMe : Singleton<MenuBattle>.ins.m_menuCtrl.m_effectRootFoe;
					yield return new CR_Bullet(attackerTrans, defenders, damages, command);
				}
				break;
			case E_SkillCommand.TeamParticle:
				yield return new CR_TeamParticle(attacker, defenders, damages, command);
				break;
			case E_SkillCommand.AttackInRow:
			{
				// The flash runs alongside the hits. There is one slash per damage entry, all on
				// the first defender, alternating the flip and reusing sound index 0. The command
				// ends only when both the slashes and the flash are done.
				bool flip = false;
				bool flashEnd = false;
				BattleView.ScreenFlash(delegate
				{
					flashEnd = true;
				});
				int i = 0;
				while (i < damages.Length)
				{
					yield return new CR_Slash(defenders[0], damages[i], command.m_soundNames[0], command.m_soundDelays[0], flip, 0.05f, 0.05f, 0.05f);
					flip = !flip;
					i++;
				}
				while (!flashEnd)
				{
					yield return null;
				}
				break;
			}
			case E_SkillCommand.Absorb:
				yield return new CR_Absorb(attacker, defenders, damages, command);
				break;
			}
		}
		if (onEnd != null)
		{
			onEnd();
		}
		yield break;
	}

	private IEnumerator PlaySkillAttack(BattleAction action)
	{
		SkillConfigure skillConf = StaticConfigureExtension.Find<SkillConfigure>(StaticConfigure.ins.skills, (SkillConfigure x) => x.id == action.m_skillID);
		BUS_Replay attacker = (skillConf.Type != E_SkillType.ActiveCombo && skillConf.Type != E_SkillType.Item) ? this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]) : null;
		BUS_Replay[] defenders = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_targetIDs);
		int[] damages = this.GetDamageArray(defenders, action.m_targetIDs, action.m_damages);
		// Without any resolved defender the effect is skipped and only the scheduler state is
		// reset.
		if (defenders == null || defenders.Length < 1)
		{
			this.m_actionState = 0;
		}
		else
		{
			EffectConfigure effectConf = StaticConfigureExtension.Find<EffectConfigure>(StaticConfigure.ins.effects, (EffectConfigure x) => x.id == action.m_effectID);
			BattleSkill skill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == effectConf.display);
			bool waiting = true;
			base.StartCoroutine(RadicalRoutine.Run(this.PlayBattleSkill(skill, attacker, defenders, damages, delegate
			{
				waiting = false;
			})));
			while (waiting)
			{
				yield return null;
			}
			this.m_actionState = 0;
		}
		yield break;
	}

	private IEnumerator PlayDamage(BattleAction action)
	{
		// The target comes from m_actorIDs, not m_targetIDs, and only m_damages[0] is shown. A
		// fixed 0.35s wait follows the shake.
		BUS_Replay unitState = this.m_report.m_init.AllUnits.Find((BattleUnit x) => x.m_guid == action.m_actorIDs[0]).GetState<BUS_Replay>();
		unitState.PlayDamage(action.m_damages[0]);
		unitState.Shake(0f);
		yield return new WaitForSeconds(0.35f);
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// m_heals runs parallel to m_targetIDs, one amount per resolved target.
	/// </summary>
	private IEnumerator PlayHeal(BattleAction action)
	{
		BUS_Replay[] targets = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_targetIDs);
		for (int i = 0; i < targets.Length; i++)
		{
			targets[i].PlayHeal(action.m_heals[i]);
		}
		yield return new WaitForSeconds(0.35f);
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// The front sprite goes from clear to white at alpha 0.7, then 0.2, then 0.5, at 0.0667s per
	/// step, then fades out over 0.4s. That is about 0.6s in total, after which onFlashEnd is
	/// called.
	/// </summary>
	public static void ScreenFlash(Action onFlashEnd = null)
	{
		Singleton<MenuBattle>.ins.m_menuCtrl.m_frontSprite.color = new Color(0f, 0f, 0f, 0f);
		GameObject go = Singleton<MenuBattle>.ins.m_menuCtrl.m_frontSprite.gameObject;
		TweenColor.Begin(go, 0.0667f, new Color(1f, 1f, 1f, 0.7f)).onFinished = delegate(UITweener x)
		{
			TweenColor.Begin(go, 0.0667f, new Color(1f, 1f, 1f, 0.2f)).onFinished = delegate(UITweener y)
			{
				TweenColor.Begin(go, 0.0667f, new Color(1f, 1f, 1f, 0.5f)).onFinished = delegate(UITweener z)
				{
					TweenColor.Begin(go, 0.4f, new Color(0f, 0f, 0f, 0f)).onFinished = delegate(UITweener w)
					{
						if (onFlashEnd != null)
						{
							onFlashEnd();
						}
					};
				};
			};
		};
	}

	/// <summary>
	/// The Animation component and its "shake" clip are added to the stage camera the first time
	/// they are needed. The shake loops until called with false, which stops it and resets the
	/// camera's local position to zero.
	/// </summary>
	public static void ShakeScreen(bool flag = true)
	{
		Animation shakeAnim = MonoSingleton<MenuManager>.ins.StageCamera.animation;
		if (flag)
		{
			if (shakeAnim == null)
			{
				shakeAnim = MonoSingleton<MenuManager>.ins.StageCamera.gameObject.AddComponent<Animation>();
				shakeAnim.AddClip(BattleManager.ins.m_res.Load<AnimationClip>("HeadShake"), "shake");
			}
			if (!shakeAnim.IsPlaying("shake"))
			{
				shakeAnim.clip = shakeAnim["shake"].clip;
				shakeAnim["shake"].wrapMode = WrapMode.Loop;
				shakeAnim.Play("shake");
			}
		}
		else
		{
			if (shakeAnim != null)
			{
				shakeAnim.Stop();
			}
			MonoSingleton<MenuManager>.ins.StageCamera.transform.localPosition = Vector3.zero;
		}
	}

	/// <summary>
	/// Only targets whose m_buffResults entry is true get the buff. The coroutine waits for the
	/// longest duration AddBuff returns: durations of 0.5 and 0.8 give a 0.8s wait, and no
	/// successful buff gives a 0s wait.
	/// </summary>
	private IEnumerator PlayAddBuff(BattleAction action)
	{
		BUS_Replay[] targets = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_targetIDs);
		float duration = 0f;
		for (int i = 0; i < targets.Length; i++)
		{
			if (action.m_buffResults[i])
			{
				float time = targets[i].AddBuff(action.m_buffID);
				duration = Mathf.Max(duration, time);
			}
		}
		yield return new WaitForSeconds(duration);
		this.m_actionState = 0;
		yield break;
	}

	private IEnumerator PlayChangeHP(BattleAction action)
	{
		this.ChangeHP(action, true);
		yield return null;
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// m_heals holds a pair per target, max then current, so target i reads indices 2i and 2i+1.
	/// For example, the second target uses entries 2 and 3. HP is set before the revive effect,
	/// which uses the first command of the effect's display skill.
	/// </summary>
	private IEnumerator PlayRevive(BattleAction action)
	{
		BUS_Replay[] targets = this.m_report.m_init.AllUnits.GetStates<BUS_Replay>(action.m_targetIDs);
		for (int i = 0; i < targets.Length; i++)
		{
			BUS_Replay target = targets[i];
			target.MaxHealth = action.m_heals[i * 2];
			target.CurHealth = action.m_heals[i * 2 + 1];
			target.PlayRevive(target.CurHealth);
		}
		EffectConfigure effectConf = StaticConfigureExtension.Find<EffectConfigure>(StaticConfigure.ins.effects, (EffectConfigure x) => x.id == action.m_effectID);
		BattleSkill skill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == effectConf.display);
		yield return new CR_SingleParticle(null, targets, null, skill.m_commands[0]);
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// m_actorIDs[0] is read as a side here: 0 selects team 1 and any other value selects team 2.
	/// Each combo maid's form comes from that team's combo-maid list, defaulting to 0 when the list
	/// or the entry is missing.
	/// </summary>
	private IEnumerator PlayCombo(BattleAction action)
	{
		List<string> maidSprites = new List<string>();
		int playerID = (int)action.m_actorIDs[0];
		BattleInitTeam initTeam = (playerID != 0) ? this.m_report.m_init.m_team2Init : this.m_report.m_init.m_team1Init;
		string voxName = string.Empty;
		bool playVoice = true;
		MaidConfigure[] array = action.SkillConf.MaidConfs;
		for (int i = 0; i < array.Length; i++)
		{
			MaidConfigure maidConf = array[i];
			int form = 0;
			if (initTeam.m_comboMaid != null)
			{
				BattleInitComboMaid battleInitComboMaid = StaticConfigureExtension.Find<BattleInitComboMaid>(initTeam.m_comboMaid, (BattleInitComboMaid x) => x.m_maidID == maidConf.id);
				if (battleInitComboMaid != null)
				{
					form = battleInitComboMaid.m_form;
				}
			}
			maidSprites.Add(maidConf.GetSpriteName(form));
			// The voice is taken from the first maid with a non-zero form. If no maid has one, the
			// first maid's voice still names the bubble, but no audio is played.
			if (string.IsNullOrEmpty(voxName) && form != 0)
			{
				voxName = maidConf.voice;
			}
		}
		if (string.IsNullOrEmpty(voxName))
		{
			voxName = action.SkillConf.MaidConfs[0].voice;
			playVoice = false;
		}
		string[] spells;
		if (playerID == 0)
		{
			// Side 0 reads spells from the local player's details, or from a fresh PlayerDetails
			// when those are null. The other side uses the current enemy's details.
			spells = ((!(Singleton<PlayerInfoManager>.ins.PlayerDetails != null)) ? new PlayerDetails().Spells : Singleton<PlayerInfoManager>.ins.PlayerDetails.Spells);
		}
		else
		{
			spells = BattleProxy.s_curEnemyDetails.Spells;
		}
		float rand = UnityEngine.Random.Range(0f, 1f);
		bool isValidVoice = !string.IsNullOrEmpty(voxName);
		string text = string.Empty;
		if (isValidVoice)
		{
			text = voxName + ((rand >= 0.5f) ? "_05" : "_04");
			if (playVoice)
			{
				MonoSingleton<AudioManager>.ins.PlayVOX(text, 0f);
			}
		}
		Color bubbleColor = (action.m_actorIDs[0] != 0L) ? new Color(0.96f, 0.47f, 0.33f) : new Color(1f, 1f, 1f, 0.3f);
		Color color = (action.m_actorIDs[0] != 0L) ? new Color(1f, 1f, 1f, 0f) : new Color(0.4f, 0.2f, 0.2f, 0f);
		Color bgColor = (action.m_actorIDs[0] != 0L) ? new Color(0.659f, 0f, 0f, 0f) : new Color(0.102f, 0.114f, 0.2f, 0f);
		yield return new CR_BattleSkill(maidSprites.ToArray(), Singleton<MenuBattle>.ins.m_menuCtrl.m_skillPanel.cachedTransform, (!isValidVoice) ? string.Empty : ("voice_" + text), bubbleColor, color, bgColor, spells);
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// Steps every resolvable actor forward together, holds 0.2s and steps back. It leaves
	/// m_actionState alone because it always runs beside PlayPassiveSkill.
	/// </summary>
	private IEnumerator PlayStepInside(List<BattleAction> actions)
	{
		List<BUS_Replay> attackers = new List<BUS_Replay>();
		foreach (BattleAction action in actions)
		{
			BUS_Replay state = this.m_report.m_init.AllUnits.GetState<BUS_Replay>(action.m_actorIDs[0]);
			if (state != null)
			{
				attackers.Add(state);
			}
		}
		BUS_Replay[] attackStates = attackers.ToArray();
		if (attackStates.Length > 0)
		{
			yield return new CR_StepInside(attackStates, 1, 0.1667f, 60f);
		}
		yield return new WaitForSeconds(0.2f);
		if (attackStates.Length > 0)
		{
			yield return new CR_StepInside(attackStates, -1, 0.1667f, 60f);
		}
		yield break;
	}

	/// <summary>
	/// The banner heading comes from the first recognised skill type in the list. Localised skill
	/// names are joined with spaces into one string per team, using the m_actorTeam value set by
	/// LoadPreActions.
	/// </summary>
	private IEnumerator PlayPassiveSkill(List<BattleAction> actions)
	{
		string skillType = string.Empty;
		string skillNames1 = string.Empty;
		string skillNames2 = string.Empty;
		foreach (BattleAction action in actions)
		{
			if (string.IsNullOrEmpty(skillType))
			{
				switch (action.SkillConf.Type)
				{
				case E_SkillType.Leader:
					skillType = "beforeBattle_LEADER SKILL";
					break;
				case E_SkillType.PassiveCombo:
					skillType = "beforeBattle_PASSIVE COMBO";
					break;
				case E_SkillType.PassiveMajou:
					skillType = "beforeBattle_PASSIVE SKILL";
					break;
				}
			}
			if (action.m_actorTeam == 0)
			{
				if (!string.IsNullOrEmpty(skillNames1))
				{
					skillNames1 += " ";
				}
				skillNames1 += Localization.instance.Get(action.SkillConf.name);
			}
			else
			{
				if (!string.IsNullOrEmpty(skillNames2))
				{
					skillNames2 += " ";
				}
				skillNames2 += Localization.instance.Get(action.SkillConf.name);
			}
		}
		yield return new CR_PassiveSkill(skillType, skillNames1, skillNames2, Singleton<MenuBattle>.ins.m_menuCtrl.m_skillPanel.cachedTransform);
		this.m_actionState = 0;
		yield break;
	}

	private IEnumerator PlayItem(BattleAction action)
	{
		// For item actions, m_skillID holds the item ID. A missing item is logged and the
		// scheduler is freed without animation.
		ItemConfigure itemConf = StaticConfigureExtension.Find<ItemConfigure>(StaticConfigure.ins.items, (ItemConfigure x) => x.ItemId == action.m_skillID);
		if (itemConf == null)
		{
			Debug.LogError("Item not found: " + action.m_skillID);
			this.m_actionState = 0;
		}
		else
		{
			yield return new CR_BattleItem("npc_fira_6", itemConf.ItemIcon, Singleton<MenuBattle>.ins.m_menuCtrl.m_skillPanel.cachedTransform, string.Empty);
			this.m_actionState = 0;
		}
		yield break;
	}

	private IEnumerator PlayBattleStart()
	{
		yield return new WaitForSeconds(1f);
		this.m_actionState = 0;
		yield break;
	}

	/// <summary>
	/// Saves the speed-up toggle and resets the time scale, then dims the scene with the result
	/// overlay, stops any screen shake and shows the result. m_actionState stays -1 afterwards, so
	/// Update schedules nothing more.
	/// </summary>
	private IEnumerator PlayBattleFinish()
	{
		Singleton<MenuBattle>.ins.m_lastSpeedFlag = Singleton<MenuBattle>.ins.m_menuCtrl.m_spSpeedUp.enabled;
		Singleton<MenuBattle>.ins.ResetTimeScale(false);
		TweenAlpha.Begin(Singleton<MenuBattle>.ins.m_menuCtrl.m_frontResultSprite.gameObject, 0.33f, 0.8f);
		BattleView.ShakeScreen(false);
		BattleView.PlayBattleResult(this.m_report, this.m_myPlayerID);
		yield return new WaitForSeconds(1f);
		yield break;
	}

	/// <summary>
	/// The music depends only on whether the winner equals myPlayerID. PVP, Ladder and Boss battles
	/// each get their own result menu, and every other battle type gets the PVE one.
	/// </summary>
	public static void PlayBattleResult(BattleLog battleLog, long myPlayerID = 0)
	{
		if (Singleton<MenuBlackScreen>.ins.IsShown)
		{
			Singleton<MenuBlackScreen>.ins.FadeOut();
		}
		string bgm = (battleLog.m_battleResult.m_winner != myPlayerID) ? "BGM_Defeat" : "BGM_Victory";
		MonoSingleton<AudioManager>.ins.PlayBGM(bgm);
		if (battleLog.m_battleType == E_BattleType.PVP)
		{
			Singleton<MenuBattleResultPVP>.ins.Show(battleLog);
		}
		else
		{
			if (battleLog.m_battleType == E_BattleType.Ladder)
			{
				Singleton<MenuBattleResultLadder>.ins.Show(battleLog);
			}
			else
			{
				if (battleLog.m_battleType == E_BattleType.Boss)
				{
					Singleton<MenuBattleResultPVBoss>.ins.Show(battleLog);
				}
				else
				{
					Singleton<MenuBattleResultPVE>.ins.Show(battleLog);
				}
			}
		}
	}
}
