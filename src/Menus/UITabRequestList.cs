using UnityEngine;

public class UITabRequestList : MonoBehaviour
{
}
