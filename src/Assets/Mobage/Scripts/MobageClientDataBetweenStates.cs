/*
 * Holds the data that the SDK flow states pass to one another, as one lazily created instance.
 * Init starts a fresh session: it names a new error log file, disconnects any existing Pomelo
 * client, and clears credentials and transaction data. ResetTransaction clears only the purchase
 * fields.
 */
using System;
using System.IO;

using UnityEngine;

using Pomelo.DotNetClient;
using SimpleJson;

namespace Assets.Scripts.Mobage.States
{
	internal sealed class MobageClientDataBetweenStates
	{
        internal Pomelo.DotNetClient.PomeloClient PomeloClient;

        internal const int RequestTimeLine = 10;

        internal JsonObject RequestTemporaryCredentialResponse;

        internal string AuthVerifier;

        internal JsonObject AuthUsedForTransaction;

        /// <summary>
        /// 正在发起的Transaction ID
        /// </summary>
        internal string CurrentTransactionID;

        /// <summary>
        /// 正在发起的Transaction 请求字符串，不是用于程序解析的。
        /// </summary>
        internal string CurrentTransactionString;

        /// <summary>
        /// 正在发起的Transaction 对应的道具id
        /// </summary>
        internal int CurrentTransactionItemID;

        /// <summary>
        /// 交易结束后的回调函数
        /// </summary>
        internal Action TransactionFinishedAction;

        private string _errorFileAchor;

        private MobageClientDataBetweenStates()
        {
        }

        #region Implement Singleton

        public static MobageClientDataBetweenStates Instance { get { return Nest._instance; } }
        /// <summary>
        /// The nested class delays creating the instance until Instance is first read, and the
        /// runtime's type initialisation runs that creation once.
        /// </summary>
        private static class Nest
        {
            internal static readonly MobageClientDataBetweenStates _instance = new MobageClientDataBetweenStates();
        }

        #endregion

        internal void Init()
        {
            // The file name carries the whole seconds elapsed since a fixed epoch, so each Init
            // normally gets its own log file under the persistent data path.
            _errorFileAchor = Application.persistentDataPath + "/ERROR_(MobageClient)_" + (int)(DateTime.Now - new DateTime(2010, 1, 1, 0, 0, 0)).TotalSeconds + ".log";

            // A previous session's connection is disconnected before the reference is dropped, so
            // the new session starts with no client.
            if (PomeloClient != null)
            {
                PomeloClient.disconnect();
            }

            PomeloClient = null;
            RequestTemporaryCredentialResponse = null;
            AuthVerifier = string.Empty;
            AuthUsedForTransaction = null;
            ResetTransaction();
        }

        /// <summary>
        /// Logs only when SHOW_CHEAT is on. The console line drops the namespace prefix, but the
        /// file line keeps it. forceRewrite replaces the file's content; otherwise the line is
        /// appended, or the file is created. The file path is set by Init.
        /// </summary>
        internal void Write(string errorString, bool forceRewrite = false)
        {
            if (Singleton<GameDefine>.ins.SHOW_CHEAT)
            {
                Debug.Log(("[" + DateTime.Now + "]" + errorString).Replace("Assets.Scripts.", string.Empty));

                if (forceRewrite)
                {
                    File.WriteAllText(_errorFileAchor, "[" + DateTime.Now + "]" + errorString + "\n");
                }
                else
                {
                    if (File.Exists(_errorFileAchor))
                    {
                        File.AppendAllText(_errorFileAchor, "[" + DateTime.Now + "]" + errorString + "\n");
                    }
                    else
                    {
                        File.WriteAllText(_errorFileAchor, "[" + DateTime.Now + "]" + errorString + "\n");
                    }
                }
            }
        }

        internal void ResetTransaction()
        {
            // -1 and empty strings mark that no purchase is in progress.
            CurrentTransactionItemID = -1;
            CurrentTransactionID = string.Empty;
            CurrentTransactionString = string.Empty;
            TransactionFinishedAction = null;
        }
	}
}
