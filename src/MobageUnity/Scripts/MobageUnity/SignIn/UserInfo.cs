using UnityEngine;

/// <summary>
/// Plain holder for the signed-in user; id is a 64-bit long.
/// </summary>
public class UserInfo
{
    public long id;                     //usser guid
    public string name;                 //user name
}
