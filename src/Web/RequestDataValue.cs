/*
 * JSON shapes for ID/amount pairs and for lists of item and maid view changes. amount and both
 * arrays may be missing from a reply without a throw.
 */
using UnityEngine;
using CodeTitans.JSon;

#region maidInfo 用
[JSonSerializable]
public class RespMaidIDCountPairs
{
    [JSonMember]
    public int id;

    [JSonMember(SuppressThrowWhenMissing = true)]
    public int amount;
}

[JSonSerializable]
public class RespPlayerViewChange
{
    [JSonMember(SuppressThrowWhenMissing = true)]
    public RespMaidIDCountPairs[] itemView;

    [JSonMember(SuppressThrowWhenMissing = true)]
    public RespMaidIDCountPairs[] maidView;
}
#endregion 
