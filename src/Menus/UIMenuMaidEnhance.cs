using UnityEngine;

public class UIMenuMaidEnhance : MonoBehaviour
{
}
