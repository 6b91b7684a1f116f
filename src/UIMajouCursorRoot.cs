/*
 * Exposes this object's transform statically as the parent for dragged icons; the last instance to
 * wake overwrites it.
 */
using UnityEngine;

public class UIMajouCursorRoot : MonoBehaviour
{

	public static Transform root;

	void Awake ()
	{
		root = transform;
	}
}
