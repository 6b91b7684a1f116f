using UnityEngine;

public class UIAnimController : MonoBehaviour
{
}
