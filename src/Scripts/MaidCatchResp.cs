/*
 * Capture response: an array of maidid/success results, read from JSON through the member
 * attributes.
 */
using CodeTitans.JSon;

[JSonSerializable]
public class MaidCatchResp
{
    [JSonMember]
    public MaidCatchResultPair[] capture_result;
}
