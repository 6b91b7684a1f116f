/*
 * Shows a maid's full name and the localized names of up to two alchemy skills across four labels.
 * Initiate finds the maid among the player's maids and must run before ExpressData.
 */
using UnityEngine;

public class MaidRoleSkillController : MonoBehaviour
{

	#region New Methods and Properties

	private MaidInfo mMaidInfo;

	public UILabel mMaidName;
	public UILabel mSkillName0;
	public UILabel mSkillName1;
	public UILabel mSkillName2;
	public UILabel mSkillName3;

	public void Initiate(long maid_id)
	{
		DataCenter data = SingletonProvider<DataCenter>.Instance;
		mMaidInfo = data.GetMaidInfoFromId(maid_id, data.PlayerInfo.maids);

	}

	public void ExpressData()
	{
		bool no_skill = true;
		DataCenter data = SingletonProvider<DataCenter>.Instance;

		mMaidName.text = mMaidInfo.CachedConf.FullName;

		if(mMaidInfo.CachedConf.alchemySkill1ID != 0)
		{
			mSkillName0.text = Localization.instance.Get(data.GetAlchemySkillConfigureFromId(mMaidInfo.CachedConf.alchemySkill1ID).name);
			no_skill = false;
		}
		else
		{
			mSkillName0.text = string.Empty;
		}

		if(mMaidInfo.CachedConf.alchemySkill2ID != 0)
		{
			mSkillName1.text = Localization.instance.Get(data.GetAlchemySkillConfigureFromId(mMaidInfo.CachedConf.alchemySkill2ID).name);
			no_skill = false;
		}
		else
		{
			mSkillName1.text = string.Empty;
		}

		mSkillName2.text = string.Empty;
		mSkillName3.text = string.Empty;

		// When both skill ids are 0, the first label gets the 'no skill' text instead of staying
		// empty. The third and fourth labels are always cleared.
		if(no_skill)
		{
			mSkillName0.text = Localization.instance.Get("pam_no_skill");
		}
	}

	#endregion

	void Start ()
	{
	}
}
