using System;

public class PathFinder
{
}
