using UnityEngine;

public class UITabSocialActivities : MonoBehaviour
{
}
