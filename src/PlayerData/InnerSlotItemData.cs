using System;

public class InnerSlotItemData
{
}
