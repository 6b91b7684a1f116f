/*
 * Fills a set of stat labels from a maid, an NPC config, or a before/after pair of maids. Each
 * label is written only when assigned, so one component serves layouts that show a subset. Labels
 * a method does not touch keep their earlier text.
 */
using System;
using UnityEngine;

public class UIMaidAttributes : MonoBehaviour
{
	public UILabel m_lbLV;

	public UILabel m_lbHP;

	public UILabel m_lbATK;

	public UILabel m_lbDEF;

	public UILabel m_lbALC;

	public UILabel m_lbCP;

	public UILabel m_lbHPDiff;

	public UILabel m_lbATKDiff;

	public UILabel m_lbDEFDiff;

	public UILabel m_lbALCDiff;

	public UILabel m_lbHPEnhance;

	public UILabel m_lbATKEnhance;

	public UILabel m_lbDEFEnhance;

	public UILabel m_lbALCEnhance;

	/// <summary>
	/// When true, the main stat labels show base values and the Enhance labels carry the bonus;
	/// when false, they show card values.
	/// </summary>
	public bool m_showBaseAndEnhanced;

	public void SetMaid(MaidInfo maid)
	{
		if (this.m_lbLV != null)
		{
			this.m_lbLV.text = maid.ColoredLevelText;
		}
		if (this.m_lbHP != null)
		{
			this.m_lbHP.text = ((!this.m_showBaseAndEnhanced) ? maid.CardHealth.ToString() : maid.BaseHealth.ToString());
		}
		if (this.m_lbATK != null)
		{
			this.m_lbATK.text = ((!this.m_showBaseAndEnhanced) ? maid.CardAttack.ToString() : maid.BaseAttack.ToString());
		}
		if (this.m_lbDEF != null)
		{
			this.m_lbDEF.text = ((!this.m_showBaseAndEnhanced) ? maid.CardDefence.ToString() : maid.BaseDefence.ToString());
		}
		if (this.m_lbALC != null)
		{
			this.m_lbALC.text = ((!this.m_showBaseAndEnhanced) ? maid.CardAlchemyValue.ToString() : maid.BaseAlchemyValue.ToString());
		}
		if (this.m_lbCP != null)
		{
			// Carriage points apply only to Normal-type maids; other types show "--".
			this.m_lbCP.text = ((maid.CachedConf.Type == E_MaidType.Normal) ? maid.CachedConf.carriagePoint.ToString() : "--");
		}
		if (this.m_lbHPEnhance != null)
		{
			// Blank when the enhancement is 0 or less.
			this.m_lbHPEnhance.text = ((maid.EnhancedHealth > 0) ? ("+" + maid.EnhancedHealth) : string.Empty);
		}
		if (this.m_lbATKEnhance != null)
		{
			this.m_lbATKEnhance.text = ((maid.EnhancedAttack > 0) ? ("+" + maid.EnhancedAttack) : string.Empty);
		}
		if (this.m_lbDEFEnhance != null)
		{
			this.m_lbDEFEnhance.text = ((maid.EnhancedDefence > 0) ? ("+" + maid.EnhancedDefence) : string.Empty);
		}
		if (this.m_lbALCEnhance != null)
		{
			this.m_lbALCEnhance.text = ((maid.EnhancedAlchemyValue > 0) ? ("+" + maid.EnhancedAlchemyValue) : string.Empty);
		}
	}

	/// <summary>
	/// Sets only level, HP, ATK and DEF; the alchemy, CP, diff and enhance labels stay as they
	/// were.
	/// </summary>
	public void SetNPC(NPCConfigure npcConf)
	{
		if (this.m_lbLV != null)
		{
			this.m_lbLV.text = npcConf.level.ToString();
		}
		if (this.m_lbHP != null)
		{
			this.m_lbHP.text = npcConf.hp.ToString();
		}
		if (this.m_lbATK != null)
		{
			this.m_lbATK.text = npcConf.atk.ToString();
		}
		if (this.m_lbDEF != null)
		{
			this.m_lbDEF.text = npcConf.def.ToString();
		}
	}

	/// <summary>
	/// Shows the after values as card values whatever m_showBaseAndEnhanced is, with each diff
	/// label holding the change from before.
	/// </summary>
	public void SetMaidChange(MaidInfo before, MaidInfo after)
	{
		if (this.m_lbLV != null)
		{
			this.m_lbLV.text = after.ColoredLevelText;
		}
		if (this.m_lbHP != null)
		{
			this.m_lbHP.text = after.CardHealth.ToString();
		}
		if (this.m_lbATK != null)
		{
			this.m_lbATK.text = after.CardAttack.ToString();
		}
		if (this.m_lbDEF != null)
		{
			this.m_lbDEF.text = after.CardDefence.ToString();
		}
		if (this.m_lbALC != null)
		{
			this.m_lbALC.text = after.CardAlchemyValue.ToString();
		}
		if (this.m_lbCP != null)
		{
			this.m_lbCP.text = ((after.CachedConf.Type == E_MaidType.Normal) ? after.CachedConf.carriagePoint.ToString() : "--");
		}
		if (this.m_lbHPDiff != null)
		{
			this.m_lbHPDiff.text = this.GetDiffText(before.CardHealth, after.CardHealth);
		}
		if (this.m_lbATKDiff != null)
		{
			this.m_lbATKDiff.text = this.GetDiffText(before.CardAttack, after.CardAttack);
		}
		if (this.m_lbDEFDiff != null)
		{
			this.m_lbDEFDiff.text = this.GetDiffText(before.CardDefence, after.CardDefence);
		}
		if (this.m_lbALCDiff != null)
		{
			this.m_lbALCDiff.text = this.GetDiffText(before.CardAlchemyValue, after.CardAlchemyValue);
		}
	}

	/// <summary>
	/// Example: 120 to 150 gives "([00ff00]+30[-])" in green. 150 to 120 gives "([ff0000]-30[-])",
	/// where the minus comes from the negative number. Equal values give an empty string.
	/// </summary>
	private string GetDiffText(int before, int after)
	{
		if (before == after)
		{
			return string.Empty;
		}
		if (before < after)
		{
			return "([00ff00]+" + (after - before) + "[-])";
		}
		return "([ff0000]" + (after - before) + "[-])";
	}
}
