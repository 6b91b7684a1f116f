using UnityEngine;

namespace VrJoystick
{
    /**
     * @brief 虚拟摇杆: the on-screen joystick of the exploration (on the JoyUI prefab).
     * A touch that starts on the stick's half of the screen drags the knob; Dir is the knob's offset from
     * the stick's centre, at most 1 long, which the main player walks by. The stick stands in the bottom
     * left corner for the left hand (PlayerPrefs "LeftHand", true by default), else in the bottom right one.
     */
    public class VrJoy : MonoBehaviour
    {
        /**
         * @brief 摇杆底座与摇杆头 (NGUI widgets, in pixels from the screen's centre)
         */
        public Transform m_joyBase;
        public Transform m_joyStick;

        /**
         * @brief 摇杆可拖动的半径, 摇杆中心离屏幕角的距离 (pixels)
         */
        public float m_radius = 80f;
        public float m_margin = 130f;

        /**
         * @brief 摇杆方向 (screen axes: x right, y up), 0 to 1 long
         */
        public static Vector2 Dir = Vector2.zero;
        public static bool IsPress = false;

        private static VrJoy s_ins;
        private static bool s_leftHand = true;
        private Vector2 m_center;

        void Awake()
        {
            s_ins = this;
            s_leftHand = bool.Parse(PlayerPrefs.GetString("LeftHand", "true"));
            PlaceJoy();
        }

        void OnDisable()
        {
            Release();
        }

        void OnDestroy()
        {
            if (s_ins == this)
            {
                s_ins = null;
            }
        }

        void Update()
        {
            Vector2 touch = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            if (!IsPress)
            {
                if (Input.GetMouseButtonDown(0) && OnJoySide(touch))
                {
                    IsPress = true;
                }
            }
            else if (!Input.GetMouseButton(0))
            {
                Release();
                return;
            }
            if (!IsPress)
            {
                return;
            }
            Vector2 offset = (touch - m_center) / m_radius;
            if (offset.magnitude > 1f)
            {
                offset = offset.normalized;
            }
            Dir = offset;
            MoveStick();
        }

        /**
         * @brief 摇杆归位: the knob back to the centre, the player stands
         */
        public static void Reset()
        {
            Dir = Vector2.zero;
            IsPress = false;
            if (s_ins != null)
            {
                s_ins.PlaceJoy();
            }
        }

        /**
         * @brief 设定摇杆在左手边 (true) 或右手边 (false)
         */
        public static void SetJoyPos(bool LeftHand)
        {
            s_leftHand = LeftHand;
            Reset();
        }

        private bool OnJoySide(Vector2 Touch)
        {
            if (Touch.y > Screen.height * 0.5f)
            {
                return false;
            }
            return s_leftHand ? Touch.x < Screen.width * 0.5f : Touch.x >= Screen.width * 0.5f;
        }

        private void Release()
        {
            Dir = Vector2.zero;
            IsPress = false;
            MoveStick();
        }

        private void PlaceJoy()
        {
            m_center = new Vector2(s_leftHand ? m_margin : Screen.width - m_margin, m_margin);
            if (m_joyBase != null)
            {
                m_joyBase.localPosition = new Vector3(m_center.x - Screen.width * 0.5f, m_center.y - Screen.height * 0.5f, 0f);
            }
            MoveStick();
        }

        private void MoveStick()
        {
            if (m_joyStick != null)
            {
                Vector2 pos = m_center + Dir * m_radius;
                m_joyStick.localPosition = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0f);
            }
        }
    }
}
