using System;

public class ComboSelNode
{
}
