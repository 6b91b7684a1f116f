/*
 * Login state that loads extra localization for the current language, then moves on to connecting
 * to the game server. The asynchronous load callback only records the outcome in _completedFlag.
 * OnUpdateAction polls the flag on each update and makes the state change, resetting the flag to
 * None first so the transition fires once.
 */
using System;
using UnityEngine;
using Assets.Scripts.FSM;

namespace Assets.Scripts.Menu.MenuLoginUI.States
{
    internal sealed class StateDownloadAdditionalLocalization : AbstractState
    {
        private enum DownloadStates
        {
            None,
            InDownloading,
            Successed,
            Failed
        }
        private DownloadStates _completedFlag = DownloadStates.None;
        private string _errorMessage;
        public override System.Action OnEnterAction
        {
            get
            {
                return () =>
                {
                    _completedFlag = DownloadStates.InDownloading;
                    // Mode 1 loads a plain .txt file with versioning, ciphering and caching turned
                    // off, and appends its raw bytes; a missing file (null bytes) still counts as
                    // success. Any other mode loads a .unity3d bundle and appends its TextAsset.
                    if (StaticConfigure.ins.playerAttr.localizationMode == 1)
                    {
                        MonoSingleton<CKResMgr>.ins.AsyncLoad(
                        "LocalizationAdditional/" + Localization.instance.currentLanguage,
                        delegate(CKResMgr.CKRes res)
                        {
                            if (res.m_bytes == null)
                                _completedFlag = DownloadStates.Successed;
                            else
                            {
                                Localization.instance.Append(res.m_bytes);
                                _completedFlag = DownloadStates.Successed;
                            }
                        }, null, ".txt", CKResMgr.E_AsyncLoadOptions.NoVersion | CKResMgr.E_AsyncLoadOptions.NoCipherability | CKResMgr.E_AsyncLoadOptions.NoCache);
                        
                    }
                    else
                    {
                        MonoSingleton<CKResMgr>.ins.AsyncLoad(
                        "LocalizationAdditional/" + Localization.instance.currentLanguage,
                        delegate(CKResMgr.CKRes res)
                        {
                            TextAsset ta = res.m_obj as TextAsset;
                            Localization.instance.Append(ta);
                            _completedFlag = DownloadStates.Successed;
                        }, null, ".unity3d", CKResMgr.E_AsyncLoadOptions.None);
                    }
                };
            }
        }

        public override System.Action OnUpdateAction
        {
            get
            {
                return () =>
                {
                    // On failure, the stored error message is shown, and closing it sends the
                    // login back to StateVerifyBundleFile.
                    if (_completedFlag == DownloadStates.Failed)
                    {
                        _completedFlag = DownloadStates.None;
                        Singleton<MenuMessageBox>.ins.Show(_errorMessage, string.Empty, UIWidget.Pivot.Center, () => Parent.Arouse(typeof(StateVerifyBundleFile)));
                    }
                    else if (_completedFlag == DownloadStates.Successed)
                    {
                        _completedFlag = DownloadStates.None;
                        Parent.Arouse(typeof(StateConnectToGameServerWithUserID));
                    }
                };
            }
        }
    }
}
