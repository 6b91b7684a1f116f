/*
 * Abstract base for UI controls: subclasses implement Init, Show, Refresh and Close, and Awake
 * deactivates the object through the virtual OnCreate unless a subclass overrides it. A timestamp
 * written by Trigger and read by IsReachTriggerTime gives subclasses a real-time gap check, and
 * Clone and Terminate copy or destroy the control's GameObject.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Menu.Common
{
    public abstract class UIBaseControl : MonoBehaviour
    {
        #region enum 简短描述
        protected enum UpdateState
        {
            None,
            Init,
            EnterTrigger,
            IsDoing,
            Finish,
            Failed,
            Idle,
        }
        #endregion

        #region class 属性注释
        /// 当前更新的状态
        protected UpdateState CurrentUpdateState { get; set; }
        #endregion

        #region class 属性注释
        /// 时间戳
        private float _triggerTimeStamp = 0;
        #endregion

        public abstract void Init();

        public abstract void Show();

        public abstract void Refresh();

        public abstract void Close();

        protected UIBaseControl()
        {

        }

        protected virtual void Trigger()
        {
            _triggerTimeStamp = Time.realtimeSinceStartup;
        }

        protected bool IsReachTriggerTime()
        {
            // Uses realtimeSinceStartup, so Time.timeScale does not affect the gap; with the
            // default 1-second gap and Trigger at 10.0 this is true only after 11.0. Before any
            // Trigger the stamp is 0, so it turns true one second after startup.
            if (Time.realtimeSinceStartup > _triggerTimeStamp + ConstTimeGapForIdleCheck)
            {
                return true;
            }
            return false;
        }

        /// 子类需要重写这个值
        /// 在一段Idle状态后，设置为idle状态
        protected virtual int ConstTimeGapForIdleCheck
        {
            get
            {
                return 1;
            }
        }


        #region function 初始化
        /**
         * \brief  当创建行为状态对象时被调用
         * \return void
         */
        #endregion
        private void Awake()
        {
            // Routing Awake through the virtual OnCreate lets subclasses replace the default
            // self-deactivation.
            OnCreate();
        }

        private void Start()
        {
        }
        private void OnEnable()
        {
        }
        private void OnDisable()
        {
        }

        public virtual void OnCreate()
        {
            this.gameObject.SetActive(false);
        }

        #region function 克隆
        /**
         * \brief  克隆UIBaseControl对象
         * \pre    localPosition，localScale，rotation有效
         * \post   返回克隆的gameObject
         * \param  localPosition 克隆对象的本地位置坐标
         * \param  localScale 克隆对象的本地缩放比例
         * \param  rotation 克隆对象的自转旋转顺序 ，范围为：xyz，分别为绕x轴，绕y轴，绕z轴，顺序为后绕 例如：Quaternion.Euler(0, x, 0) * Quaternion.Euler(y, 0, 0) * Quaternion.Euler(0, 0, z)  
         * \return GameObject 克隆的gameObject
         */
        #endregion
        public GameObject Clone(Vector3 localPosition, Vector3 localScale, Quaternion rotation)
        {
            // The copy shares this control's parent; position and scale are set locally, while
            // rotation is applied as world rotation.
            var newObject = (GameObject)(UnityEngine.Object.Instantiate(this.gameObject, Vector3.one, Quaternion.identity));
            newObject.transform.parent = this.transform.parent;
            newObject.transform.localPosition = localPosition;
            newObject.transform.localScale = localScale;
            newObject.transform.rotation = rotation;
            return newObject;
        }

        public void Terminate()
        {
            // DestroyImmediate removes the object at once instead of at the end of the frame.
            UnityEngine.Object.DestroyImmediate(this.gameObject);
        }

    }
}
