using UnityEngine;

public class UIMenuCarriageRepair : MonoBehaviour
{
}
