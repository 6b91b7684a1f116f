using UnityEngine;

public class UILevelExpAnimation : MonoBehaviour
{
}
