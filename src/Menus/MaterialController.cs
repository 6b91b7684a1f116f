using UnityEngine;

public class MaterialController : MonoBehaviour
{
}
