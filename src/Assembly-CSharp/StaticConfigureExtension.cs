/*
 * Adds List-style helpers to plain arrays. A null array, an empty array or a null predicate
 * short-circuits to default, an empty array, false or -1. Most helpers build a new array, but
 * RemoveAll and Concat can return the input array itself.
 */
using System.Collections.Generic;
using System;

public static class StaticConfigureExtension
{
	/// <summary>
	/// Returns the first match, or default(T) when nothing matches.
	/// </summary>
	public static T Find<T>(this T[] arr, Predicate<T> match)
	{
		if (arr == null || arr.Length == 0 || match == null) {
			return default(T);
		}

		for (int i = 0; i < arr.Length; ++i) {
			if (match(arr[i])) {
				return arr[i];
			}
		}
		return default(T);
	}

	/// <summary>
	/// Always returns a new array, which is empty when there is nothing to search.
	/// </summary>
	public static T[] FindAll<T>(this T[] arr, Predicate<T> match)
	{
		List<T> retList = new List<T>();
		if (arr == null || arr.Length == 0 || match == null) {
			return retList.ToArray();
		}
		
		for (int i = 0; i < arr.Length; ++i) {
			if (match(arr[i])) {
				retList.Add(arr[i]);
			}
		}
		return retList.ToArray();
	}

	/// <summary>
	/// Compares each element with x through Equals on the element.
	/// </summary>
	public static bool Exists<T>(this T[] arr, T x)
	{
		if (arr == null || arr.Length == 0) {
			return false;
		}

		for (int i = 0; i < arr.Length; ++i) {
			if (arr[i].Equals(x)) return true;
		}
		return false;
	}

	public static bool Exists<T>(this T[] arr, Predicate<T> match)
	{
		if (arr == null || arr.Length == 0 || match == null) {
			return false;
		}
		
		for (int i = 0; i < arr.Length; ++i) {
			if (match(arr[i])) return true;
		}
		return false;
	}

	/// <summary>
	/// Copies up to length elements and stops at the array's end. For example, length 5, start 3,
	/// length 4 yields the elements at indices 3 and 4. A start past the end, or a length of 0 or
	/// less, yields an empty array.
	/// </summary>
	public static T[] SubArray<T>(this T[] arr, int startIndex, int length)
	{
		List<T> list = new List<T>();
		if (arr == null || arr.Length == 0 || startIndex < 0) {
			return list.ToArray();
		}

		for (int i = 0; i < length; ++i) {
			int ind = startIndex + i;
			if (ind >= arr.Length) {
				break;
			}
			list.Add(arr[ind]);
		}
		return list.ToArray();
	}

	/// <summary>
	/// Keeps the elements that do not match. If the array is null or empty, or the predicate is
	/// null, the input array itself is returned rather than a copy.
	/// </summary>
	public static T[] RemoveAll<T>(this T[] arr, Predicate<T> match)
	{
		List<T> list = new List<T>();
		if (arr == null || arr.Length == 0 || match == null) {
			return arr;
		}
		
		for (int i = 0; i < arr.Length; ++i) {
			if (!match(arr[i])) {
				list.Add(arr[i]);
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Always returns a new array one element longer. A null array becomes a one-element array.
	/// </summary>
	public static T[] Push<T>(this T[] arr, T val)
	{
		if (arr == null) {
			return new List<T> { val }.ToArray();
		}
		
		List<T> retList = new List<T>(arr) { val };
		return retList.ToArray();
	}

	/// <summary>
	/// Returns arr itself, possibly null, when there is nothing to append. A null arr yields a copy
	/// of arrToConcat.
	/// </summary>
	public static T[] Concat<T>(this T[] arr, T[] arrToConcat)
	{
		if (arrToConcat == null || arrToConcat.Length < 1) {
			return arr;
		}

		if (arr == null) {
			return new List<T>(arrToConcat).ToArray();
		}
		
		List<T> retList = new List<T>(arr);
		retList.AddRange(arrToConcat);
		return retList.ToArray();
	}

	public static int FindIndex<T>(this T[] arr, Predicate<T> match)
	{
		if (arr == null || arr.Length == 0 || match == null) {
			return -1;
		}
		
		for (int i = 0; i < arr.Length; ++i) {
			if (match(arr[i])) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the first index whose element equals obj, or -1.
	/// </summary>
	public static int IndexOf<T>(this T[] arr, T obj)
	{
		if (arr == null || arr.Length == 0) {
			return -1;
		}
		
		for (int i = 0; i < arr.Length; ++i) {
			if ((arr[i] as object).Equals(obj)) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns the last element, or default(T) for a null or empty array.
	/// </summary>
	public static T Tail<T>(this T[] arr)
	{
		if (arr == null || arr.Length == 0) {
			return default(T);
		}

		return arr[arr.Length - 1];
	}
}
