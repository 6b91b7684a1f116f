/*
 * Holds small static helpers: parsing string arrays to ints, and an in-place bubble sort.
 */
using UnityEngine;

public class PublicFunction {

    /// <summary>
    /// Parses each string with int.Parse, e.g. ["3", "12"] gives [3, 12]. Any text that is not an
    /// integer throws FormatException.
    /// </summary>
    public static int[] TranslateStringS(string[] string_s)
    {
        int[] integers = new int[string_s.Length];
        for (int i = 0; i < string_s.Length; i++)
        {
            string s = string_s[i];
            int j = int.Parse(s);
            integers[i] = j;
        }
        return integers;
    }

    /// <summary>
    /// flag holds the position of the last swap. Everything from there to the end is already
    /// sorted, so the next pass stops before it. For example, [3, 1, 2] swaps twice in the first
    /// pass to give [1, 2, 3] with flag = 2; the second pass checks only index 1, makes no swap,
    /// and the loop ends.
    /// </summary>
    public static void BubbleSort(int[] s)
    {
        int i, j, flag = s.Length;    
        while (flag > 0)                               
        {
            j = flag;                        
            flag = 0;
            for (i = 1; i < j; i++)  
                if (s[i - 1] > s[i])
                {   
                    Swap(ref s[i - 1], ref s[i]);
                    flag = i;
                }
        }
    }

    private static void Swap<T>(ref T value1, ref T value2)
    {
        // For value types such as int, neither argument is ever null, so this check never returns
        // early for the sort above.
        if (value1 == null || value2 == null)
        {
            return;
        }
        T temp = value1;
        value1 = value2;
        value2 = temp;
    }
}
