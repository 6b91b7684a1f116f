using UnityEngine;

public class UIComboSelList : MonoBehaviour
{
}
