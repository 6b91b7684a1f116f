using UnityEngine;

public class UITabSearchFriend : MonoBehaviour
{
}
