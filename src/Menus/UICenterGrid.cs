using UnityEngine;

public class UICenterGrid : MonoBehaviour
{
}
