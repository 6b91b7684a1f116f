/*
 * Provides lookup tables and extension methods for maid natures and growth. The nature factor
 * table and the growth-type table are indexed by enum int values. GetNatureFactor reads its result
 * directly from the factor table, and GetNatureSpriteName maps each nature to a sprite name.
 */
using System.Linq;

public static class MaidExtension
{
    /// <summary>
    /// NFX is read only when s_natureFactors is initialized, so assigning NFX later leaves the
    /// table entries unchanged.
    /// </summary>
    public static float NFX = 0.5f;

    /// <summary>
    /// Row is the caller's nature and column is the target, by int value. The diagonal is 0, and
    /// each row holds one +NFX and one -NFX in a cycle, so swapping the two natures flips the sign:
    /// [0][1] is 0.5 and [1][0] is -0.5.
    /// </summary>
    public static float[][] s_natureFactors = new float[][] 
    {
        new float[]{ 0, NFX,-NFX},
        new float[]{-NFX, 0, NFX},
        new float[]{ NFX,-NFX, 0},
    };
    /// <summary>
    /// In rows 1 to 6, writing the index in binary (last element as lowest bit) marks the Early
    /// positions: 5 is 101, which gives Early, Average, Early. Row 7 holds three default enum
    /// values (0).
    /// </summary>
    public static E_MaidGrowth[][] s_growthTypes = new E_MaidGrowth[][]{
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Average, E_MaidGrowth.Average},
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Average, E_MaidGrowth.Early},
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Early, E_MaidGrowth.Average},
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Early, E_MaidGrowth.Early},
        new E_MaidGrowth[]{ E_MaidGrowth.Early, E_MaidGrowth.Average, E_MaidGrowth.Average},
        new E_MaidGrowth[]{ E_MaidGrowth.Early, E_MaidGrowth.Average, E_MaidGrowth.Early},
        new E_MaidGrowth[]{ E_MaidGrowth.Early, E_MaidGrowth.Early, E_MaidGrowth.Average},
        new E_MaidGrowth[3],
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Average, E_MaidGrowth.Late},
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Late, E_MaidGrowth.Average},
        new E_MaidGrowth[]{ E_MaidGrowth.Average, E_MaidGrowth.Late, E_MaidGrowth.Late},
        new E_MaidGrowth[]{ E_MaidGrowth.Late, E_MaidGrowth.Average, E_MaidGrowth.Average},
        new E_MaidGrowth[]{ E_MaidGrowth.Late, E_MaidGrowth.Average, E_MaidGrowth.Late},
        new E_MaidGrowth[]{ E_MaidGrowth.Late, E_MaidGrowth.Late, E_MaidGrowth.Average},
        new E_MaidGrowth[]{ E_MaidGrowth.Late, E_MaidGrowth.Late, E_MaidGrowth.Late},
    };
    /// <summary>
    /// Nature values outside 0 to 2 index past the 3x3 table and throw IndexOutOfRangeException.
    /// </summary>
    public static float GetNatureFactor(this E_MaidNature myNature, E_MaidNature targetNature)
    {
        return s_natureFactors[(int)myNature][(int)targetNature];
    }
    public static string GetNatureSpriteName(this E_MaidNature nature)
    {
        // Any value other than the three listed, including out-of-range casts, gets the "all"
        // sprite.
        switch (nature)
        {
	        case E_MaidNature.Solid:
                return "img_element_solid";
	        case E_MaidNature.Liquid:
                return "img_element_liquid";
	        case E_MaidNature.Gas:
                return "img_element_Vapour";
            default:
                return "img_element_all";
        }

    }
}
