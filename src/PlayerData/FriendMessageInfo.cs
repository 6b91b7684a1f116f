using System;

public class FriendMessageInfo
{
}
