using System;

public class BundleInfo
{
}
