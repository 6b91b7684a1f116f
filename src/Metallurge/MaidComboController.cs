/*
 * Looks up an alchemy skill configuration by id in Initiate; ExpressData then shows its icon and
 * localized name, so Initiate must run first.
 */
using UnityEngine;

public class MaidComboController : MonoBehaviour
{

	#region New Methods and Properties

	private AlchemySkillConfigure mComboInfo;
	public UITexture mIcon;

	public UILabel mName;

	public void Initiate(int combo_id)
	{
		DataCenter data = SingletonProvider<DataCenter>.Instance;
		mComboInfo = data.GetAlchemySkillConfigureFromId(combo_id);
	}

	public void ExpressData()
	{
		UIComboIcon72.SetTexture(mIcon, mComboInfo.icon);

		mName.text = Localization.instance.Get(mComboInfo.name);

	}


	#endregion

	// Use this for initialization
	void Start ()
	{

	}
}
