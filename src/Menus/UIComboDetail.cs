using UnityEngine;

public class UIComboDetail : MonoBehaviour
{
}
