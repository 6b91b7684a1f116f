using System;
using UnityEngine;

namespace Assets.Scripts.FSM
{
    /// <summary>
    /// 状态基类
    /// </summary>
    internal interface IState
    {
        /// <summary>
        /// 初始化
        /// </summary>
        /// <typeparam name="TTranscation"></typeparam>
        /// <param name="container"></param>
        void Init<TTranscation>(TTranscation container)
            where TTranscation : ITranscation;
        /// <summary>
        /// 销毁
        /// </summary>
        void Unit();
        /// <summary>
        /// 进入状态触发的函数
        /// </summary>
        Action OnEnterAction { get; }
        /// <summary>
        /// 一直触发的函数
        /// </summary>
        Action OnUpdateAction { get; }
    }

    /// <summary>
    /// 管理器
    /// </summary>
    public interface ITranscation
    {
        /// <summary>
        /// 获得状态机容器
        /// </summary>
        /// <typeparam name="TContainer"></typeparam>
        /// <returns></returns>
        TContainer GetContainer<TContainer>()
            where TContainer : MonoBehaviour;
        /// <summary>
        /// 初始化状态管理器
        /// </summary>
        /// <typeparam name="TContainer"></typeparam>
        /// <param name="container"></param>
        void Init<TContainer>(TContainer container)
            where TContainer : MonoBehaviour;
        /// <summary>
        /// 销毁状态管理器
        /// </summary>
        void Uninit();
        /// <summary>
        /// 注册某个类型的状态
        /// </summary>
        /// <param name="stateClass">状态的类型</param>
        /// <returns>true：注册成功；false：注册失败</returns>
        bool Register(Type stateClass);
        /// <summary>
        /// 判断某个类型的状态是否已经注册
        /// </summary>
        /// <param name="stateID"></param>
        /// <returns></returns>
        bool IsRegisted(Type stateID);
        /// <summary>
        /// 触发状态相应的方法
        /// </summary>
        /// <param name="stateID">状态的类型</param>
        /// <returns></returns>
        bool Arouse(Type stateID);
        /// <summary>
        /// Read-write text on the manager; nothing in these interfaces reads it.
        /// </summary>
        string DebugString { get; set; }
    }
}
