/*
 * Holds the two version checks that run after the login button. StateVerifyBundleFile fetches
 * BundleVersion.txt, seeds local files from Resources when no local version exists, and compares
 * trimmed versions. A mismatch, a missing BundleInfo.bytes, or one that fails to parse as protobuf
 * leads to StateDownloadBundleData; otherwise the flow moves to StateVerifyConfigureFile. That
 * state does the same with ConfigureVersion.txt and Configure.bytes. On a match it loads
 * StaticConfigure from the local file and moves to StateDownloadAdditionalLocalization; otherwise
 * it goes to StateDownloadConfigureData. Each request is retried once after
 * CKResMgr.ChangeBundleServer, and a second failure offers a restart from StateVerifyBundleFile.
 */
using System;
using System.Collections;
using System.IO;
using Assets.Scripts.FSM;
using G = UnityEngine.GameObject;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    using UnityEngine;
    using MobageUnity.UIFramework;
    using Resources = UnityEngine.Resources;

    internal sealed class StateVerifyBundleFile : AbstractState
    {
        /// <summary>
        /// Reset on entry and kept on the instance, so the restarted coroutine sees the count.
        /// </summary>
        private int _retryTimesCounter;

        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    _retryTimesCounter = 0;
                    Singleton<MenuConnecting>.ins.Show();
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(CheckServerFileVersion()));
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }

        private IEnumerator CheckServerFileVersion()
        {
            var task = new CKWWW(CKResMgr.BUNDLE_SERVER_PATH_ROOT + "BundleVersion.txt", 20f);
            yield return task;
            var www = task.WWWData;

            // An empty or whitespace-only response counts as a failure, so the comparison below
            // always has a non-empty remote version.
            if (www == null || (!www.isDone || www.error != null || (www.text == null || (www.text != null && www.text.Trim() == string.Empty))))
            {
                if (_retryTimesCounter < 1)
                {
                    _retryTimesCounter += 1;
                    // The retry calls ChangeBundleServer first; on a second failure the counter is
                    // already 1, so the user is asked instead.
                    CKResMgr.ChangeBundleServer();
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(CheckServerFileVersion()));
                }
                else
                {
                    Singleton<MenuMessageBox>.ins.Show(GetType() + "_ConnectTimesOut", string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateVerifyBundleFile)), 0, E_ModalLayer.System);
                }
                yield break;
            }

            // Directory.CreateDirectory does nothing when the folder already exists, so no Exists
            // check is needed.
            Directory.CreateDirectory(CKResMgr.BUNDLE_LOCAL_PATH_ROOT);
            
            var localFileVersion = string.Empty;
            var localPath = CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleVersion.txt";

            if (File.Exists(localPath))
            {
                localFileVersion = File.ReadAllText(localPath);
            }
            else //init the file from our Assets dir
            {
                // Resources.Load takes a name without its extension, hence the Replace. The
                // shipped info and version are copied out, so the first run compares against the
                // shipped version.
                var data = (TextAsset)Resources.Load("BundleInfo.bytes".Replace(".bytes", string.Empty));
                if (data != null)
                {
                    File.WriteAllBytes(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleInfo.bytes", data.bytes);
                    Resources.UnloadAsset(data);
                }
                data = (TextAsset)Resources.Load("BundleVersion.txt".Replace(".txt", string.Empty));
                if (data != null)
                {
                    File.WriteAllText(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleVersion.txt", data.text);
                    localFileVersion = data.text;
                    Resources.UnloadAsset(data);
                }
            }
            Debug.Log(GetType() + ">>> L:" + localFileVersion.Trim() + " R:" + www.text.Trim());

            // When neither a local file nor a bundled resource exists, the local version stays
            // empty and cannot equal the non-empty remote one, which forces a download.
            if (localFileVersion.Trim() != www.text.Trim()) //need download bundle files
            {
                Parent.Arouse(typeof(StateDownloadBundleData));
            }
            else //check load local bundle files
            {
                if (!File.Exists(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleInfo.bytes"))
                {
                    Parent.Arouse(typeof(StateDownloadBundleData));
                    yield break;
                }

                try
                {
                    // The parse result is discarded; this only checks that the local
                    // BundleInfo.bytes is readable, and any exception sends it to be downloaded
                    // again.
                    File.ReadAllBytes(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "BundleInfo.bytes").FromProtoBuff<BundleInfo>();
                }
                catch (Exception)
                {
                    Parent.Arouse(typeof(StateDownloadBundleData));
                    yield break;
                }
                
                Parent.Arouse(typeof(StateVerifyConfigureFile));
            }
        }
    }

    internal sealed class StateVerifyConfigureFile : AbstractState
    {
        /// <summary>
        /// Same retry bookkeeping as the bundle check, reset on each entry.
        /// </summary>
        private int _retryTimesCounter;

        public override Action OnEnterAction
        {
            get
            {
                return new Action(() =>
                {
                    _retryTimesCounter = 0;
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(CheckServerFileVersion()));
                });
            }
        }

        public override Action OnUpdateAction { get { return null; } }

        private IEnumerator CheckServerFileVersion()
        {
            var task = new CKWWW(CKResMgr.BUNDLE_SERVER_PATH_ROOT + "ConfigureVersion.txt", 20f);
            yield return task;
            var www = task.WWWData;

            // Same failure rule as the bundle check: an empty body counts as a failure.
            if (www == null || (!www.isDone || www.error != null || (www.text == null || (www.text != null && www.text.Trim() == string.Empty))))
            {
                if (_retryTimesCounter < 1)
                {
                    _retryTimesCounter += 1;
                    CKResMgr.ChangeBundleServer();
                    Parent.GetContainer<UIMenuLogin>().StartCoroutine(RadicalRoutine.Run(CheckServerFileVersion()));
                }
                else
                {
                    // A second failure restarts from the bundle check, not from this state.
                    Singleton<MenuMessageBox>.ins.Show(GetType() + "_ConnectTimesOut", string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateVerifyBundleFile)), 0, E_ModalLayer.System);
                }
                yield break;
            }

            Directory.CreateDirectory(CKResMgr.BUNDLE_LOCAL_PATH_ROOT);

            var localFileVersion = string.Empty;
            var localPath = CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "ConfigureVersion.txt";

            if (File.Exists(localPath))
            {
                localFileVersion = File.ReadAllText(localPath);
            }
            else //init the file from our Assets dir
            {
                // On the first run, the shipped Configure data and its version are copied from
                // Resources into the local folder.
                var data = (TextAsset)Resources.Load("Configure.bytes".Replace(".bytes", string.Empty));
                if (data != null)
                {
                    File.WriteAllBytes(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "Configure.bytes", data.bytes);
                    Resources.UnloadAsset(data);
                }

                data = (TextAsset)Resources.Load("ConfigureVersion.txt".Replace(".txt", string.Empty));
                if (data != null)
                {
                    File.WriteAllText(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "ConfigureVersion.txt", data.text);
                    localFileVersion = data.text;
                    Resources.UnloadAsset(data);
                }
            }
            Debug.Log(GetType() + ">>> L:" + localFileVersion.Trim() + " R:" + www.text.Trim());

            if (localFileVersion.Trim() != www.text.Trim()) //need download configure files
            {
                Parent.Arouse(typeof(StateDownloadConfigureData));
            }
            else //check load local configure files
            {
                if (!File.Exists(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "Configure.bytes"))
                {
                    Parent.Arouse(typeof(StateDownloadConfigureData));
                    yield break;
                }

                try
                {
                    // When versions match, the local copy is loaded here and
                    // StateDownloadConfigureData is skipped entirely; a file that fails to load is
                    // downloaded again.
                    StaticConfigure.CreateByBytes(File.ReadAllBytes(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "Configure.bytes"));
                }
                catch (Exception)
                {
                    Parent.Arouse(typeof(StateDownloadConfigureData));
                    yield break;
                }

                Parent.Arouse(typeof(StateDownloadAdditionalLocalization));
            }
        }
    }
}
