using UnityEngine;

public class UIComboSelNode : MonoBehaviour
{
}
