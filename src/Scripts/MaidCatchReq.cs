/*
 * Holds the contracted cards of one capture request and turns them into a JSON object. Its
 * capture_info array has one maidid/contract object per pair, in array order.
 */
using CodeTitans.JSon;
using SimpleJson;

[JSonSerializable]
public class MaidCatchReq
{
    [JSonMember]
    public MaidCatchPair[] capture_info;

    public JsonObject ToReqMessage()
    {
        JsonObject req = new JsonObject();
        JsonArray ja = new JsonArray();
        foreach(MaidCatchPair catchPair in capture_info)
        {
            JsonObject jo = new JsonObject();
            jo.Add("maidid", catchPair.maidid);
            jo.Add("contract", catchPair.contract);
            ja.Add(jo);
        }
        req.Add("capture_info", ja);
        return req;
    }
}
