/*
 * Produces a reproducible stream of floats in (0,1) from an int seed, using a minimal-standard
 * multiplicative generator whose outputs pass through a 32-entry shuffle table. The integer
 * helpers and GetRandArray all draw through ran(), so every draw advances RanCount and the same
 * seed replays the same sequence.
 */
using System;

public class BattleRandom
{
    /// <summary>
    /// Schrage factoring keeps IA*seed inside int: 127773*16807 + 2836 = 2147483647 = IM, so IA*(sd
    /// mod IQ) - IR*(sd/IQ) stays within (-IM, IM) without overflowing.
    /// </summary>
    private const int IA  		= 16807;
	private const int IM		= 2147483647;
	private const double AM	    = (1.0 / IM);
	private const int IQ		= 127773;
	private const int IR		= 2836;
	private const int NTAB		= 32;
	/// <summary>
	/// NDIV = 1 + 2147483646/32 = 67108864, so _iy/NDIV maps any state in 1..IM-1 to a table slot
	/// 0..31.
	/// </summary>
	private const int NDIV		= (1 + (IM - 1) / NTAB);
	private const double EPS	= 1.2e-7;
	private const double RNMX	= (1.0 - EPS);
	private int _sd;
	private int _iy;
	private int[] _iv;
	
	private int _ranCount;
	
	/// <summary>
	/// A zero state makes the first ran() seed with 1, which gives the same sequence as new
	/// BattleRandom(0).
	/// </summary>
	public BattleRandom()
	{
		_sd = 0;
		_iy = 0;
		_iv = new int[NTAB];
		_ranCount = 0;
	}
	
	public BattleRandom(int seed)
	{
		_sd = seed;
		_iy = 0;
		_iv = new int[NTAB];
		_ranCount = 0;
		
		srand(seed);
	}
	
	public int RanCount
	{
		get
		{
			return _ranCount;
		}
	}

	/// <summary>
	/// Stores the seed as -seed-1, which is never positive for seed &gt;= 0, so the next ran()
	/// rebuilds the shuffle table. For example, seed 5 becomes -6 and then state 6, and seed 0
	/// becomes -1 and then state 1.
	/// </summary>
	public void srand(int seed)
	{
		_sd = -seed - 1;
	}

	public float ran()
	{
		_ranCount++;
		int j;
		int k;
		
		// Reinitialises when the state is non-positive or the table is unbuilt; a state of 0 is
		// turned into 1 because 0 would stay 0 forever.
		if (_sd <= 0 || _iy == 0) {
			if (-_sd < 1)
			{
				_sd = 1;
			} else {
				_sd = -_sd;
			}
			
			// Runs 40 steps: the first 8 are discarded and the rest fill slots 31 down to 0.
			for (j=NTAB+7; j>=0; j--) { /* Load the shuffle table (after 8 warm-ups). */
				k = (int)(_sd / IQ);
				_sd = IA * (_sd-k*IQ) - IR*k;
				if (_sd < 0)
				{
					_sd += IM;
				}
				if (j < NTAB)
				{
					_iv[j] = _sd;
				}
			}
			_iy = _iv[0];
		}
		k = (int)(_sd / IQ);
		_sd = IA * (_sd-k*IQ) - IR*k;
		if (_sd < 0)
		{
			_sd += IM;
		}
		// The previous output picks the slot whose stored value is returned next, and the fresh
		// state replaces it.
		j = (int)(_iy / NDIV);
		_iy = _iv[j];
		_iv[j] = _sd;
		double temp = AM * _iy;
		if (temp > RNMX)
		{
			return (float)0.9999999;
		} else {
			return (float)temp;
		}
	}
	
	/// <summary>
	/// Truncates toward zero, so for min &gt;= 0 and a small span the result lies in [min, max).
	/// For example, min 2 and max 5 give ran()*3+2 in [2,5), so 2, 3 or 4.
	/// </summary>
	public int Range(int min, int max)
	{
		float rVal = ran() * (max - min) + min;
		return (int)rVal;
	}
	
	public int Next(int max)
	{
		float rVal = ran() * max;
		return (int)rVal;
	}
	
	public int Next(int min, int max)
	{
		float rVal = ran() * (max - min) + min;
		return (int)rVal;
	}
	
	/// <summary>
	/// Returns count distinct values from [min, max) in random order using a partial Fisher–Yates
	/// shuffle. Reversed bounds are swapped, count is capped at the span, and a span below 1 gives
	/// an empty array. For example, min 3, max 7, count 2 shuffles {3,4,5,6} for two steps and
	/// returns the first two, consuming exactly two draws.
	/// </summary>
	public int[] GetRandArray(int min, int max, int count)
	{
		int j = 0;
		if (max < min)
		{
			j = min;
			min = max;
			max = j;
		}
		
		int total = max - min;
		if (total < 1)
			return new int[]{};
		
		if (count > total)
		{
			count = total;
		}
		
		int[] array = new int[total];
		for (int i = 0; i < total; i++)
		{
			array[i] = min + i;
		}
		
		for (int i = 0; i < count; i++)
		{
			// Picks from slots i..total-1, so slots already settled are not swapped again.
			int pos = Next(i, total);
			if (pos != i)
			{
				j = array[i];
				array[i] = array[pos];
				array[pos] = j;
			}
		}
		
		int[] ret = new int[count];
		Array.Copy(array, ret, count);
		return ret;
	}
}
