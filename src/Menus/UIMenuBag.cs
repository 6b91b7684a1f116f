using UnityEngine;

public class UIMenuBag : MonoBehaviour
{
}
