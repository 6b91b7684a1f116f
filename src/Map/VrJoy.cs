using UnityEngine;

namespace VrJoystick
{
    public class VrJoy : MonoBehaviour
    {
    }
}
