using UnityEngine;

public class AniSprite : MonoBehaviour
{
}
