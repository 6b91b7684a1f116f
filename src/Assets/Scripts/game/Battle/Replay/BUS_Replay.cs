/*
 * Replay-side state for one battle unit: AttachTo copies health from a BattleUnit and installs
 * itself as that unit's m_state, then the Play methods turn replayed damage, heals, revives and
 * deaths into visuals on the linked UIBattleUnit. Buff visuals come from the SingleParticle
 * commands of a skill found through the buff's display id. Lasting buff effects are kept in
 * m_buffEffectDict by prefab name so that RemoveBuff and PlayDeath can destroy them later.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class BUS_Replay : BattleUnitState
{
	public int m_maxHealth;

	public int m_curHealth;

	public UIBattleUnit m_uiController;

	public Dictionary<int, Transform> m_buffIconDict = new Dictionary<int, Transform>();

	public Dictionary<string, Transform> m_buffEffectDict = new Dictionary<string, Transform>();

	public int MaxHealth
	{
		get
		{
			return this.m_maxHealth;
		}
		set
		{
			this.m_maxHealth = value;
		}
	}

	/// <summary>
	/// Only an upper clamp applies and there is no lower bound; the getter writes the clamp back,
	/// so a lowered MaxHealth takes effect on the next read.
	/// </summary>
	public int CurHealth
	{
		get
		{
			int maxHealth = this.MaxHealth;
			this.m_curHealth = ((this.m_curHealth <= maxHealth) ? this.m_curHealth : maxHealth);
			return this.m_curHealth;
		}
		set
		{
			int maxHealth = this.MaxHealth;
			this.m_curHealth = ((value <= maxHealth) ? value : maxHealth);
		}
	}

	public static BUS_Replay AttachTo(BattleUnit unit, UIBattleUnit uiController)
	{
		BUS_Replay bUS_Replay = new BUS_Replay();
		bUS_Replay.m_unit = unit;
		bUS_Replay.m_maxHealth = unit.m_maxHealth;
		bUS_Replay.m_curHealth = unit.m_health;
		bUS_Replay.m_uiController = uiController;
		unit.m_state = bUS_Replay;
		return bUS_Replay;
	}

	public void PlayDamage(int damage)
	{
		// Health can go negative here: with 100 max, 30 HP taking 50 damage leaves -20, which
		// reaches the bar as a ratio of -0.2.
		this.CurHealth -= damage;
		// The brief gray hit flash is only shown while the unit is still alive; PlayDeath applies
		// its own darker tint instead.
		if (this.CurHealth > 0)
		{
			TweenColor tweenColor = TweenColor.Begin(this.m_uiController.m_texMaid.cachedGameObject, 0.0667f, Color.gray);
			tweenColor.onFinished = delegate(UITweener x)
			{
				this.m_uiController.m_texMaid.color = Color.white;
			};
		}
		this.m_uiController.UpdateHPBar((float)this.CurHealth / (float)this.MaxHealth);
		if (damage > 0)
		{
			this.PlayHPChangeLabel(-damage);
		}
		// Units with m_playerID 0 also pass the raw damage to the battle menu's item bar.
		if (this.m_unit.m_playerID == 0L)
		{
			Singleton<MenuBattle>.ins.m_menuCtrl.UpdateItemBar(damage);
		}
	}

	public void PlayHPChangeLabel(int hpChange)
	{
		GameObject gameObject = BattleManager.ins.m_res.Load<GameObject>("Damage");
		Transform transform = MonoUtil.CreatePrefab(gameObject, "Damage", Singleton<MenuBattle>.ins.m_menuCtrl.m_skillPanel.cachedTransform, new Vector3(0f, 0f, 5f));
		Vector3 position = transform.position;
		position.x = this.m_uiController.cachedTrans.position.x;
		position.y = this.m_uiController.cachedTrans.position.y;
		transform.position = position;
		UIDamage component = transform.GetComponent<UIDamage>();
		// Positive values show as a green "+N"; zero and negatives show in red with ToString's own
		// sign, so 0 appears as a red "0".
		if (hpChange > 0)
		{
			component.m_lbDamage.text = "+" + hpChange.ToString();
			component.m_lbDamage.color = Color.green;
		}
		else
		{
			component.m_lbDamage.text = hpChange.ToString();
			component.m_lbDamage.color = Color.red;
		}
	}

	public void PlayDeath()
	{
		TweenColor.Begin(this.m_uiController.m_texMaid.cachedGameObject, 1f, new Color(0.33f, 0.33f, 0.33f));
		this.CurHealth = 0;
		this.ClearAllBuffs();
	}

	public void Shake(float duration = 0f)
	{
		AnimForSeconds.Play(this.m_uiController.m_maidTrans.gameObject, "SkillEffects/head_shake", "shake", duration);
	}

	public void PlayHeal(int heal)
	{
		// The setter clamps at MaxHealth but the label shows the full amount: 90 of 100 healed by
		// 20 ends at 100 with a "+20" label.
		this.CurHealth += heal;
		this.m_uiController.UpdateHPBar((float)this.CurHealth / (float)this.MaxHealth);
		this.PlayHPChangeLabel(heal);
	}

	public void PlayRevive(int heal)
	{
		// Health is not changed here, so the bar shows whatever CurHealth already holds; the
		// one-second white tween undoes the gray set by PlayDeath.
		this.m_uiController.UpdateHPBar((float)this.CurHealth / (float)this.MaxHealth);
		this.PlayHPChangeLabel(heal);
		TweenColor.Begin(this.m_uiController.m_texMaid.cachedGameObject, 1f, Color.white);
	}

	public float AddBuff(int buffID)
	{
		// The buff id maps to a configure entry whose display value selects a skill; a missing
		// entry or a missing skill falls back to the skill with display id 10.
		SkillBuffConfigure skillBuffConfigure = StaticConfigureExtension.Find<SkillBuffConfigure>(StaticConfigure.ins.skillBuffs, (SkillBuffConfigure x) => x.id == buffID);
		BattleSkill battleSkill = (skillBuffConfigure == null) ? null : BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == skillBuffConfigure.display);
		if (battleSkill == null)
		{
			battleSkill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == 10);
		}
		float num = 0f;
		// The return value is the longest first duration among the SingleParticle commands, or 0
		// when the skill has none.
		foreach (BattleSkillCommand battleSkillCommand in battleSkill.m_commands)
		{
			if (battleSkillCommand.m_command == E_SkillCommand.SingleParticle)
			{
				string text = battleSkillCommand.m_prefabNames[0];
				num = Mathf.Max(num, battleSkillCommand.m_durations[0]);
				// Inverse-bullet commands create a lasting effect once per prefab name, so a
				// repeated add spawns nothing new; other commands spawn an untracked one-shot
				// particle.
				if (battleSkillCommand.m_inverseBullet)
				{
					Transform transform;
					if (!this.m_buffEffectDict.TryGetValue(text, out transform))
					{
						GameObject gameObject = (GameObject)Resources.Load(text, typeof(GameObject));
						if (gameObject != null)
						{
							Transform transform2 = MonoUtil.CreatePrefab(gameObject, text, this.m_uiController.cachedTrans);
							bool flag = this.m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
							transform2.localPosition = ((!flag) ? battleSkillCommand.m_posOffsets[1] : battleSkillCommand.m_posOffsets[0]);
							this.m_buffEffectDict.Add(text, transform2);
						}
					}
				}
				else
				{
					GameObject gameObject2 = (GameObject)Resources.Load(text, typeof(GameObject));
					if (gameObject2 != null)
					{
						Transform transform3 = MonoUtil.CreatePrefab(gameObject2, text, this.m_uiController.cachedTrans);
						bool flag2 = this.m_uiController.m_anchor.side == UIAnchor.Side.Bottom;
						transform3.localPosition = ((!flag2) ? battleSkillCommand.m_posOffsets[1] : battleSkillCommand.m_posOffsets[0]);
						transform3.gameObject.AddComponent<OneShotParticle>();
					}
				}
				string text2 = battleSkillCommand.m_soundNames[0];
				// Both an empty name and the literal "NULL" mean no sound.
				if (text2 != "NULL" && !string.IsNullOrEmpty(text2))
				{
					MonoSingleton<AudioManager>.ins.PlaySFX(text2, battleSkillCommand.m_soundDelays[0], null, false);
				}
			}
		}
		return num;
	}

	public void RemoveBuff(int buffID)
	{
		SkillBuffConfigure skillBuffConfigure = StaticConfigureExtension.Find<SkillBuffConfigure>(StaticConfigure.ins.skillBuffs, (SkillBuffConfigure x) => x.id == buffID);
		// Unlike AddBuff, there is no fallback for an unknown id: it warns and returns.
		if (skillBuffConfigure == null)
		{
			Debug.LogWarning("Buff not found: " + buffID);
			return;
		}
		BattleSkill battleSkill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == skillBuffConfigure.display);
		if (battleSkill == null)
		{
			battleSkill = BattleManager.ins.m_skillLib.m_skillList.Find((BattleSkill x) => x.m_displayID == 10);
		}
		foreach (BattleSkillCommand battleSkillCommand in battleSkill.m_commands)
		{
			if (battleSkillCommand.m_command == E_SkillCommand.SingleParticle)
			{
				string text = battleSkillCommand.m_prefabNames[0];
				Transform transform;
				// Only effects tracked by prefab name are removed, so two buffs sharing a prefab
				// share one entry and removing either destroys it.
				if (this.m_buffEffectDict.TryGetValue(text, out transform))
				{
					UnityEngine.Object.Destroy(transform.gameObject);
					this.m_buffEffectDict.Remove(text);
				}
			}
		}
	}

	private void ClearAllBuffs()
	{
		foreach (KeyValuePair<string, Transform> keyValuePair in this.m_buffEffectDict)
		{
			if (keyValuePair.Value != null)
			{
				UnityEngine.Object.Destroy(keyValuePair.Value.gameObject);
			}
		}
		this.m_buffEffectDict.Clear();
	}
}
