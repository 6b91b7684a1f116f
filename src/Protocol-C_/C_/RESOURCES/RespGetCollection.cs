/*
 * Deserialized response whose uint collection array may be absent without error.
 */
using CodeTitans.JSon;
using CodeTitans.JSon.Aot;

[JSonSerializable]
public class RespGetCollection
{
	[JSonMember(SuppressThrowWhenMissing = true)]
	public uint[] collection;
}
