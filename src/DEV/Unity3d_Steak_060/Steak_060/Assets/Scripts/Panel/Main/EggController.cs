/*
 * Handles the gacha egg: when its animation ends it either draws a maid locally or asks the server
 * for one, then passes the maid id to GaChaPanelController. Start caches hunter configuration 3,
 * which supplies the star-level odds. In local connection mode the draw picks a star level from
 * cumulative thresholds, then picks a maid from that level's collection using a second set of
 * cumulative thresholds. In any other mode RequestGacha sends the same hunter id to the gacha
 * route, and OnRequestGachaComp uses the first maid that was added.
 */
using UnityEngine;

public class EggController : MonoBehaviour
{
    HunterConfigure mHunter;
    MaidsHuntedCollectionConfigure mMaidsHuntedCollection;

	// Use this for initialization
	void Start ()
    {
        DataCenter dc = SingletonProvider<DataCenter>.Instance;
        mHunter = dc.GetHunterConfFromId(3);
	}

    public void Initiate()
    {
        this.gameObject.SetActive(true);
    }

    void OnEggAnimEnd()
    {
        Debug.Log("OnEggAnimEnd");
        E_ConnectionState state = WWWConnect.ins.State;
        if (state == E_ConnectionState.Local)
        {
            //  获取稀有度
            int pct = UnityEngine.Random.Range(1, 10000);
            int star_level = 0;
            if (pct > 0 && pct <= mHunter.Star1Pct)
                star_level = 1;
            else if (pct > mHunter.Star1Pct && pct <= mHunter.Star2Pct)
                star_level = 2;
            else if (pct > mHunter.Star2Pct && pct <= mHunter.Star3Pct)
                star_level = 3;
            else if (pct > mHunter.Star3Pct && pct <= mHunter.Star4Pct)
                star_level = 4;
            else if (pct > mHunter.Star4Pct && pct <= mHunter.Star5Pct)
                star_level = 5;
            DataCenter dc = SingletonProvider<DataCenter>.Instance;
            mMaidsHuntedCollection = dc.GetMaidsHuntedCollectionConfFromStarLevel(star_level);

            //  获取女仆
            pct = UnityEngine.Random.Range(1, 10000);
            int maid_id = 0;
            if (pct > 0 && pct <= mMaidsHuntedCollection.MaidPct1)
                maid_id = mMaidsHuntedCollection.MaidId1;
            else if (pct > mMaidsHuntedCollection.MaidPct1 && pct <= mMaidsHuntedCollection.MaidPct2)
                maid_id = mMaidsHuntedCollection.MaidId2;
            else if (pct > mMaidsHuntedCollection.MaidPct2 && pct <= mMaidsHuntedCollection.MaidPct3)
                maid_id = mMaidsHuntedCollection.MaidId3;
            else if (pct > mMaidsHuntedCollection.MaidPct3 && pct <= mMaidsHuntedCollection.MaidPct4)
                maid_id = mMaidsHuntedCollection.MaidId4;
            else if (pct > mMaidsHuntedCollection.MaidPct4 && pct <= mMaidsHuntedCollection.MaidPct5)
                maid_id = mMaidsHuntedCollection.MaidId5;
            else if (pct > mMaidsHuntedCollection.MaidPct5 && pct <= mMaidsHuntedCollection.MaidPct6)
                maid_id = mMaidsHuntedCollection.MaidId6;
            else if (pct > mMaidsHuntedCollection.MaidPct6 && pct <= mMaidsHuntedCollection.MaidPct7)
                maid_id = mMaidsHuntedCollection.MaidId7;
            else if (pct > mMaidsHuntedCollection.MaidPct7 && pct <= mMaidsHuntedCollection.MaidPct8)
                maid_id = mMaidsHuntedCollection.MaidId8;
            else if (pct > mMaidsHuntedCollection.MaidPct8 && pct <= mMaidsHuntedCollection.MaidPct9)
                maid_id = mMaidsHuntedCollection.MaidId9;
            else if (pct > mMaidsHuntedCollection.MaidPct9 && pct <= mMaidsHuntedCollection.MaidPct10)
                maid_id = mMaidsHuntedCollection.MaidId10;
            else if (pct > mMaidsHuntedCollection.MaidPct10 && pct <= mMaidsHuntedCollection.MaidPct11)
                maid_id = mMaidsHuntedCollection.MaidId11;
            else if (pct > mMaidsHuntedCollection.MaidPct11 && pct <= mMaidsHuntedCollection.MaidPct12)
                maid_id = mMaidsHuntedCollection.MaidId12;
            else if (pct > mMaidsHuntedCollection.MaidPct12 && pct <= mMaidsHuntedCollection.MaidPct13)
                maid_id = mMaidsHuntedCollection.MaidId13;
            else if (pct > mMaidsHuntedCollection.MaidPct13 && pct <= mMaidsHuntedCollection.MaidPct14)
                maid_id = mMaidsHuntedCollection.MaidId14;
            else if (pct > mMaidsHuntedCollection.MaidPct14 && pct <= mMaidsHuntedCollection.MaidPct15)
                maid_id = mMaidsHuntedCollection.MaidId15;
            else if (pct > mMaidsHuntedCollection.MaidPct15 && pct <= mMaidsHuntedCollection.MaidPct16)
                maid_id = mMaidsHuntedCollection.MaidId16;
            else if (pct > mMaidsHuntedCollection.MaidPct16 && pct <= mMaidsHuntedCollection.MaidPct17)
                maid_id = mMaidsHuntedCollection.MaidId17;
            else if (pct > mMaidsHuntedCollection.MaidPct17 && pct <= mMaidsHuntedCollection.MaidPct18)
                maid_id = mMaidsHuntedCollection.MaidId18;
            else if (pct > mMaidsHuntedCollection.MaidPct18 && pct <= mMaidsHuntedCollection.MaidPct19)
                maid_id = mMaidsHuntedCollection.MaidId19;
            else if (pct > mMaidsHuntedCollection.MaidPct19 && pct <= mMaidsHuntedCollection.MaidPct20)
                maid_id = mMaidsHuntedCollection.MaidId20;

            // GachaDC runs on DataCenter before ExpressData re-reads the friendship points for the
            // label; then the egg hides and the result card appears.
            dc.GachaDC();
            GaChaPanelController.Instance().ExpressData();
            this.gameObject.SetActive(false);
            GaChaPanelController.Instance().GaChaResult(maid_id);
        }
        else
        {
            RequestGacha();
        }
    }

    /// <summary>
    /// Does nothing in local mode. Otherwise it posts the request with the OnPlayerChange signal
    /// type and sends the reply to OnRequestGachaComp.
    /// </summary>
    void RequestGacha()
    {
        E_ConnectionState state = WWWConnect.ins.State;
        if (state != E_ConnectionState.Local)
        {
            SimpleJson.JsonObject req = new SimpleJson.JsonObject();
            // The same hunter id 3 that Start uses for the local odds.
            req.Add("hunterid", (int)3);

            WWWConnect.ins.Request(Global.GACHA_ROUTE, req
  , E_SignalType.OnPlayerChange, this.OnRequestGachaComp);
        }
    }

    private void OnRequestGachaComp(SimpleJson.JsonObject response)
    {
        // When StandardErrorHandler returns true, handling ends here, leaving the egg visible and
        // showing no result.
        if (response.StandardErrorHandler()) { return; }
        RespPlayerChange resp = response.ToString().FromJSonString<RespPlayerChange>();
        if (resp.maids_add != null)
        {
            this.gameObject.SetActive(false);
            // Only the first added maid is shown, and a response without maids_add leaves the egg
            // visible with no card.
            int maid_id = resp.maids_add[0].configid;
            GaChaPanelController.Instance().GaChaResult(maid_id);
        }
    }
}
