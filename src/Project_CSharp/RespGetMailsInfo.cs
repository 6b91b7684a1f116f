/*
 * Mail list response, where a missing mails field leaves an empty array.
 */
using CodeTitans.JSon;

[JSonSerializable]
public class RespGetMailsInfo
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public MailInfo[] mails = new MailInfo[0];
}
