using System;

public class ItemInfo
{
}
