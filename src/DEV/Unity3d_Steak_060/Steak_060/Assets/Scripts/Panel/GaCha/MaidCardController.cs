/*
 * Shows one maid's picture: Initiate fetches the maid configuration from DataCenter by id, and
 * ExpressData then sets its pic1 texture on m_TePhoto.
 */
using UnityEngine;

public class MaidCardController : MonoBehaviour
{
    public UITexture m_TePhoto;

    int mMaidId;
    MaidConfigure mMaidConf;

	// Use this for initialization
	void Start ()
    {
	}

    public void Initiate(int maid_id)
    {
        DataCenter dc = SingletonProvider<DataCenter>.Instance;
        mMaidConf = dc.GetMaidConfFromId(maid_id);
    }

    public void ExpressData()
    {
        UIMaidIcon128.SetTexture(m_TePhoto, mMaidConf.pic1);
    }
}
