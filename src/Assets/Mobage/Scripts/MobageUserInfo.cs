/*
 * Plain holder for a user's id and name.
 */
using UnityEngine;

using SimpleJson;
using ProtoBuf;
using CodeTitans.JSon;

public class MobageUserInfo
{
    public string m_userId;

    public string m_userName;
}
