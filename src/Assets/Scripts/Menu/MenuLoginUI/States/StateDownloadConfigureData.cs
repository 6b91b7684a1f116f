/*
 * Downloads Configure.bytes from the bundle server, parses it into StaticConfigure, then saves the
 * file and its version locally before arousing StateDownloadAdditionalLocalization. A failed
 * request is retried once. A second failure shows a message that restarts from
 * StateVerifyBundleFile, and a parse failure returns to the login form.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using MobageUnity.UIFramework;
namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    using UnityEngine;
    using Assets.Scripts.FSM;
    internal sealed class StateDownloadConfigureData : AbstractState
    {
        /// <summary>
        /// Reset on entry and kept on the instance, so the count carries over from one retry
        /// coroutine to the next.
        /// </summary>
        private int _retryTimesCounter;
        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    _retryTimesCounter = 0;
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(DownloadServerFileData()));
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }

        private IEnumerator DownloadServerFileData()
        {
            var task = new CKWWW(CKResMgr.BUNDLE_SERVER_PATH_ROOT + "Configure.bytes", 20f);
            yield return task;
            var www = task.WWWData;

            if (www == null || (!www.isDone || www.error != null))
            {
                // On the first failure the counter goes from 0 to 1 and a fresh coroutine retries
                // while this one ends; on the second failure the counter is already 1, so the
                // message is shown.
                if (_retryTimesCounter < 1)
                {
                    _retryTimesCounter += 1;
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(DownloadServerFileData()));
                }
                else
                {
                    Singleton<MenuMessageBox>.ins.Show(GetType() + "_ConnectTimesOut", string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateVerifyBundleFile)), 0, E_ModalLayer.System);
                }
                yield break;
            }
            try
            {
                // Parsing happens before writing, so data that fails to parse never replaces the
                // local copy.
                StaticConfigure.CreateByBytes(www.bytes);
            }
            catch (Exception)
            {
                Singleton<MenuMessageBox>.ins.Show(GetType() + "_StaticConfigureException", string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateLoginUIAfterInit)), 0, E_ModalLayer.System);
                yield break;
            }

            if (!Directory.Exists(CKResMgr.BUNDLE_LOCAL_PATH_ROOT))
                Directory.CreateDirectory(CKResMgr.BUNDLE_LOCAL_PATH_ROOT);

            var localPath = CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "Configure.bytes";
            var localVersionPath = CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "ConfigureVersion.txt";

            UnityEngine.Debug.Log(GetType() + ">>> R:" + StaticConfigure.ins.version);
            File.WriteAllBytes(localPath, www.bytes);
            // The version written is the one parsed from the data, in invariant culture;
            // StateVerifyConfigureFile later compares it with the remote ConfigureVersion.txt.
            File.WriteAllText(localVersionPath, StaticConfigure.ins.version.ToString(CultureInfo.InvariantCulture));
            Parent.Arouse(typeof(StateDownloadAdditionalLocalization));
        }

    }
}
