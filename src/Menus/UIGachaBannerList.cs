using UnityEngine;

public class UIGachaBannerList : MonoBehaviour
{
}
