/*
 * Login state that downloads the server's BundleInfo.bytes, saves it and its version locally, and
 * makes it the current bundle info before moving on to StateVerifyConfigureFile. The work runs as
 * a coroutine on the UIMenuLogin container, and OnUpdateAction does nothing. A failed download is
 * tried once more. A second failure or a parse error shows a box whose close sends the login back
 * to an earlier state.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.FSM;
using UnityEngine;
using Mobage;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateDownloadBundleData : AbstractState
    {
        private int _retryTimesCounter;

        public StateDownloadBundleData()
        {
        }

        public override System.Action OnEnterAction
        {
            get
            {
                return () =>
                    {
                        // Reset on each entry, so each visit gets one retry.
                        _retryTimesCounter = 0;
                        Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(DownloadServerFileData()));
                    };
            }
        }

        public override System.Action OnUpdateAction
        {
            get
            {
                return null;
            }
        }

        private IEnumerator DownloadServerFileData()
        {
            CKWWW www = new CKWWW(CKResMgr.BUNDLE_SERVER_PATH_ROOT + "BundleInfo.bytes", 20f);
            yield return www;

            WWW RequestData = www.WWWData;

            // The download counts as failed if no WWW came back, if it is not done, or if it
            // reports an error.
            if (RequestData == null || !RequestData.isDone || RequestData.error != null)
            {
                // With the counter starting at 0, the first failure starts a fresh coroutine and
                // this one ends. The second failure shows the timeout box and returns to
                // StateVerifyBundleFile.
                if (_retryTimesCounter < 1)
                {
                    _retryTimesCounter++;
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(DownloadServerFileData()));
                }
                else
                {
                    Singleton<MenuMessageBox>.ins.Show(this.GetType() + "_" + "ConnectTimesOut", string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateVerifyBundleFile)));
                }
                yield break;
            }

            // The local bundle folder is created if missing, before the writes below.
            if (!Directory.Exists(CKResMgr.BUNDLE_LOCAL_PATH_ROOT))
                Directory.CreateDirectory(CKResMgr.BUNDLE_LOCAL_PATH_ROOT);

            BundleInfo bundleInfo;

            try
            {
                // Parsing happens before any file is written, so unreadable data is never saved.
                // On a parse error, closing the box goes to StateLoginUIAfterInit.
                bundleInfo = RequestData.bytes.FromProtoBuff<BundleInfo>();
            }
            catch (Exception)
            {
                Singleton<MenuMessageBox>.ins.Show(this.GetType() + "_" + "ToProtoBuffException", string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateLoginUIAfterInit)));
                yield break;
            }
            Debug.Log(GetType() + ">>> R:" + bundleInfo.version);
            File.WriteAllBytes(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleInfo.bytes", RequestData.bytes);
            // Invariant culture keeps the saved version text free of locale-specific formatting.
            File.WriteAllText(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleVersion.txt", bundleInfo.version.ToString(CultureInfo.InvariantCulture));
            MonoSingleton<CKResMgr>.ins.CurBundleInfo = bundleInfo;

            Parent.Arouse(typeof(StateVerifyConfigureFile));
        }
    }
}
