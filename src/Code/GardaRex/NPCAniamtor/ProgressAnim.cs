/*
 * Empty component with no members.
 */
using UnityEngine;

public class ProgressAnim : MonoBehaviour {
}
