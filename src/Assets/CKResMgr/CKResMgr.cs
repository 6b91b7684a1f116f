/*
 * A singleton that loads resources by path, first from Resources, then from asset bundles cached
 * on local storage, then from a bundle server, and tracks each path's state in one CKRes record.
 * AsyncLoad picks a route from the record's state and starts the LoadLocalBundle or
 * LoadServerBundle coroutine. That coroutine fills the record, fires its queued callbacks and
 * applies any unload requested meanwhile. Unload releases loaded objects or flags in-flight ones,
 * and OnAwake reads the local BundleInfo that gates re-downloads and server requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ProtoBuf;
using System.IO;
using System.Text;


public class CKResMgr : MonoSingleton<CKResMgr>
{
    /// <summary>
    /// Bit flags tested with bitwise and, so options can be combined; NoVersion is IgnoreLocalFile
    /// plus IgnoreBundleInfo (1 | 2 = 3).
    /// </summary>
    public enum E_AsyncLoadOptions
    {
        None = 0,
        IgnoreLocalFile = 1,
        IgnoreBundleInfo = 2,
        NoCache = 4,
        CustomizeLocalPath = 8,
        NoVersion = IgnoreLocalFile | IgnoreBundleInfo,
        NoCipherability = 16,
        JAVA_URL = 32,
        LAN_ALLOWED = 64,
    }
    /// <summary>
    /// A record stays Unused until it is first loaded. Error still allows a new download through
    /// AsyncLoad, while Dead makes Load return null and AsyncLoad call back with a null object.
    /// </summary>
    public enum E_CKResState
    {
        Unused = 0,
        UnloadedInResources,
        LoadedFromResources,
        DownloadingFromServer,
        LoadingFromBundle,
        UnloadedInBundle,
        LoadedFromBundle,
        Error,
        Dead,
    }
    public enum E_CKResFormat
    {
        AssetBundle = 0,
        AudioClip,
        Bytes,
        Text,
        Texutre,
        TextureNonReadable,
    }
    /// <summary>
    /// Per-path record shared by every caller of that path. m_obj, m_text or m_bytes hold the
    /// result depending on Format, and m_loadedCallbacks holds callers waiting on an in-flight
    /// load.
    /// </summary>
    public class CKRes
    {
        public string m_path = string.Empty;
        public E_CKResState m_state = E_CKResState.Unused;
        public UnityEngine.Object m_obj = null;
        public string m_text = null;
        public byte[] m_bytes = null;

        /// <summary>
        /// Counts failed server downloads for this path; LoadServerBundle turns a failure into Dead
        /// once this reaches MAX_RETRY_TIMES.
        /// </summary>
        public int m_retry = 0;
        /// <summary>
        /// Set by Unload while a load is in flight; the loading coroutine releases the object after
        /// firing callbacks, then clears the flag.
        /// </summary>
        public bool m_willBeUnloaded = false;
        public string m_fileFormat;
        public List<Action<CKRes>> m_loadedCallbacks = new List<Action<CKRes>>();
        /// <summary>
        /// Derived from the extension given to the latest AsyncLoad; any extension not listed, such
        /// as the default ".unity3d", is treated as an asset bundle.
        /// </summary>
        public E_CKResFormat Format
        {
            get
            {
                switch (m_fileFormat)
                {
                case ".mp3":
                case ".ogg":
                    return E_CKResFormat.AudioClip;
                case ".bytes":
                    return E_CKResFormat.Bytes;
                case ".txt":
                    return E_CKResFormat.Text;
                case ".png":
                case ".jpg":
                    return E_CKResFormat.TextureNonReadable;
                }
                return E_CKResFormat.AssetBundle;
            }
        }
        public void AddOnLoaded(Action<CKRes> onLoaded)
        {
            if (onLoaded != null)
            {
                m_loadedCallbacks.Add(onLoaded);
            }
        }
        /// <summary>
        /// Each callback is removed before it runs, so each fires once, and callbacks added while
        /// firing run in the same loop.
        /// </summary>
        public void FireOnLoaded()
        {
            while (m_loadedCallbacks.Count > 0)
            {
                Action<CKRes> onLoaded = m_loadedCallbacks[0];
                m_loadedCallbacks.RemoveAt(0);
                if (onLoaded != null)
                {
                    onLoaded(this);
                }
            }
        }
    }
    /// <summary>
    /// Per-folder roots captured when the attribute is created; with CustomizeLocalPath the local
    /// root is empty, so the path itself serves as the local location.
    /// </summary>
    private class CKResAttr
    {
        public string m_folderPath;
        public string m_bundleServerPathRoot;
        public string m_bundleLocalPathRoot;
    }

    /// <summary>
    /// -1 means no server is chosen yet; the first read of BUNDLE_SERVER_PATH_ROOT picks one at
    /// random and keeps it until ChangeBundleServer.
    /// </summary>
    private static int BUNDLE_SERVER_INDEX = -1;
    public static string BUNDLE_SERVER_PATH_ROOT
    {
        get
        {
            if (BUNDLE_SERVER_INDEX == -1)
            {
                BUNDLE_SERVER_INDEX = UnityEngine.Random.Range(0, Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST.Length);
            }
            
            return Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[BUNDLE_SERVER_INDEX] + PLATFORM_PATH;
        }
    }
    /// <summary>
    /// Built once from the persistent data path and the platform folder; ChangeBundleLocalPath
    /// replaces it for all later reads.
    /// </summary>
    private static string __BUNDLE_LOCAL_PATH_ROOT__ = Application.persistentDataPath + "/CKBundles/" + PLATFORM_PATH;
    public static string BUNDLE_LOCAL_PATH_ROOT
    {
        get
        {
            return __BUNDLE_LOCAL_PATH_ROOT__;
        }
    }
    private static string PLATFORM_PATH
    {
        get
        {
            // Platforms other than iPhone also use the Android folder.
            switch (Application.platform)
            {
            case RuntimePlatform.IPhonePlayer:
                return "iOS/";
            case RuntimePlatform.Android:
                return "Android/";
            default:
                return "Android/";
            }
        }
    }
    
    /// <summary>
    /// Picks a different server uniformly among the others by drawing from one fewer slot and
    /// shifting draws at or above the current index up by one. Example with three servers and
    /// current index 1: draw 0 gives 0, draw 1 gives 2. With fewer than two servers nothing
    /// changes.
    /// </summary>
    public static void ChangeBundleServer()
    {
        if (Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST.Length < 2)
        {
            return;
        }
        int bundleServerIndex = BUNDLE_SERVER_INDEX;
        int randomNum = UnityEngine.Random.Range(0, Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST.Length - 1);
        BUNDLE_SERVER_INDEX = (randomNum < BUNDLE_SERVER_INDEX ? randomNum : randomNum + 1);
        Debug.LogWarning(string.Format("Bundle server switched from {0} to {1}.", Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[bundleServerIndex], Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST[BUNDLE_SERVER_INDEX]));
    }

    public static void ChangeBundleLocalPath(string localPath)
    {
        __BUNDLE_LOCAL_PATH_ROOT__ = localPath;
    }

    /// <summary>
    /// Holds one record per requested path; nothing in this class removes entries, so a path's
    /// state persists across loads and unloads.
    /// </summary>
    private Dictionary<string, CKRes> m_resDict = new Dictionary<string, CKRes>();
    private Dictionary<string, CKResAttr> m_resAttrDict = new Dictionary<string, CKResAttr>();

    public const int CONNECT_RETRY_TIMES = 1;
    public const int MAX_RETRY_TIMES = 4;
    public const string BUNDLEDATA_FILENAME = "BundleInfo.bytes";
    public const string BUNDLEVERSION_FILENAME = "BundleVersion.txt";
    public const string CONFIGUREDATA_FILENAME = "Configure.bytes";
    public const string CONFIGUREVERSION_FILENAME = "ConfigureVersion.txt";

    private BundleInfo m_bundleInfo;
    public BundleInfo CurBundleInfo
    {
        get
        {
            return m_bundleInfo;
        }
        set
        {
            m_bundleInfo = value;
        }
    }
    private PrefabLib m_localPrefabLib;
    public PrefabLib LocalPrefabLib
    {
        get
        {
            // Read from the PrefabLib text asset in Resources on first access and kept afterwards.
            if (m_localPrefabLib == null)
            {
                TextAsset prefabBytes = Resources.Load("PrefabLib", typeof(TextAsset)) as TextAsset;
                m_localPrefabLib = SerializerExtension.FromProtoBuff<PrefabLib>(prefabBytes.bytes);
            }

            return m_localPrefabLib;
        }
    }

    /// <summary>
    /// A missing or unreadable BundleInfo leaves m_bundleInfo null, which skips both the MD5
    /// freshness check in AsyncLoad and the listing check in LoadServerBundle.
    /// </summary>
    protected override void OnAwake()
    {
        string path = CKResMgr.BUNDLE_LOCAL_PATH_ROOT + BUNDLEDATA_FILENAME;
        try
        {
            byte[] bytes = File.ReadAllBytes(path);
            m_bundleInfo = SerializerExtension.FromProtoBuff<BundleInfo>(bytes);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Cannot load BundleInfo.\n" + e.ToString());
            m_bundleInfo = null;
        }
    }

    public void Unload(string path)
    {
        CKRes res;
        if (m_resDict.TryGetValue(path, out res) == false)
        {
            return;
        }
        // Only loaded or in-flight records change; records in other states are left as they are.
        switch (res.m_state)
        {
        case E_CKResState.LoadedFromResources:
            if (res.Format == E_CKResFormat.AssetBundle)
            {
                // Resources.UnloadAsset does not accept GameObjects, so a prefab is only dropped
                // from the record.
                if (!(res.m_obj is GameObject))
                {
                    Resources.UnloadAsset(res.m_obj);
                }
            }
            else
            {
                // Other formats hold objects created from downloaded data, so they are destroyed
                // outright.
                UnityEngine.Object.Destroy(res.m_obj);
            }
            res.m_obj = null;
            res.m_state = E_CKResState.UnloadedInResources;
            break;
        case E_CKResState.LoadedFromBundle:
            if (res.Format == E_CKResFormat.AssetBundle)
            {
                if (!(res.m_obj is GameObject))
                {
                    Resources.UnloadAsset(res.m_obj);
                }
            }
            else
            {
                UnityEngine.Object.Destroy(res.m_obj);
            }
            res.m_obj = null;
            res.m_state = E_CKResState.UnloadedInBundle;
            break;
        // An in-flight load cannot be cancelled here, so it is flagged and its coroutine releases
        // the object after the callbacks run.
        case E_CKResState.DownloadingFromServer:    // fallthrough
        case E_CKResState.LoadingFromBundle:
            res.m_willBeUnloaded = true;
            break;
        }
    }

    // load object
    public UnityEngine.Object Load(string path, Type instanceType = null)
    {
        // Synchronous path that only consults Resources; a record that is downloading or loading
        // from a bundle returns whatever m_obj currently holds.
        CKRes res;
        if (m_resDict.TryGetValue(path, out res) == false)
        {
            res = new CKRes{ m_path = path };
            m_resDict.Add(path, res);
        }
        if (res.m_state == E_CKResState.Dead)
        {
            return null;
        }
        switch (res.m_state)
        {
        case E_CKResState.Unused:
            res.m_obj = instanceType == null ? Resources.Load(path) : Resources.Load(path, instanceType);
            // A failed Resources load leaves the record Unused, so later calls try again and
            // AsyncLoad can fall back to bundles.
            if (res.m_obj != null)
            {
                res.m_state = E_CKResState.LoadedFromResources;
            }
            break;
        case E_CKResState.LoadedFromResources:  // fallthrough
        case E_CKResState.LoadedFromBundle:
            break;
        case E_CKResState.UnloadedInResources:
            res.m_obj = instanceType == null ? Resources.Load(path) : Resources.Load(path, instanceType);
            res.m_state = E_CKResState.LoadedFromResources;
            break;
        }
        return res.m_obj;
    }

    /// <summary>
    /// A path never requested reports Unused without creating a record.
    /// </summary>
    public E_CKResState GetState(string path)
    {
        CKRes res;
        if (m_resDict.TryGetValue(path, out res) == false)
        {
            return E_CKResState.Unused;
        }
        return res.m_state;
    }

    // load object with async mode
    public void AsyncLoad(string path, Action<CKRes> onLoaded, Type instanceType = null, string fileFormat = ".unity3d", E_AsyncLoadOptions options = E_AsyncLoadOptions.None)
    {
        // Every branch below either calls the callback or queues it, so a null callback is
        // rejected before any record is created.
        if (onLoaded == null)
        {
            throw new ArgumentNullException("onLoaded");
        }
        CKRes res;
        if (m_resDict.TryGetValue(path, out res) == false)
        {
            res = new CKRes{ m_path = path };
            m_resDict.Add(path, res);
        }
        // The record's format follows the extension of the latest request, and the coroutines use
        // it to decide how to decode the data.
        res.m_fileFormat = fileFormat;
        // For example, the path "ui/icons/star" gives the folder "ui/icons/", and the default root
        // gives the local file root + "ui/icons/star.unity3d".
        string folderPath = CKResMgr.GetFileFolder(path);
        CKResAttr resAttr;
        if (m_resAttrDict.TryGetValue(folderPath, out resAttr) == false)
        {
            resAttr = new CKResAttr{ 
                m_folderPath = folderPath, 
                m_bundleServerPathRoot = CKResMgr.BUNDLE_SERVER_PATH_ROOT, 
                m_bundleLocalPathRoot = (options & E_AsyncLoadOptions.CustomizeLocalPath) == 0 ? CKResMgr.BUNDLE_LOCAL_PATH_ROOT : string.Empty
            };
        }
        string localFolderPath = resAttr.m_bundleLocalPathRoot + folderPath;
        string localFilePath = resAttr.m_bundleLocalPathRoot + path + fileFormat;
        switch (res.m_state)
        {
        case E_CKResState.Unused:
            // Unless IgnoreLocalFile is set, Resources is tried first, then a locally cached file,
            // then the server.
            if ((options & E_AsyncLoadOptions.IgnoreLocalFile) == 0)
            {
                res.m_obj = instanceType == null ? Resources.Load(path) : Resources.Load(path, instanceType);
                if (res.m_obj != null)
                {
                    res.m_state = E_CKResState.LoadedFromResources;
                    onLoaded(res);
                }
                else if (File.Exists(localFilePath))
                {
                    // A cached file is downloaded again only when BundleInfo exists and its MD5
                    // comparison calls for it; otherwise the local copy is loaded.
                    if (m_bundleInfo != null && m_bundleInfo.ShouldDownloadBundle(path, BundleMeta.GetMD5HashFromFile(localFilePath)))
                    {
                        res.m_state = E_CKResState.DownloadingFromServer;
                        // Creates the local folder before the download so the downloaded bytes can
                        // be written there.
                        this.CheckBundlePath(localFolderPath);
                        res.AddOnLoaded(onLoaded);
                        StartCoroutine(LoadServerBundle(path, res, resAttr, options));
                    }
                    else
                    {
                        res.m_state = E_CKResState.LoadingFromBundle;
                        res.AddOnLoaded(onLoaded);
                        StartCoroutine(LoadLocalBundle(path, res, resAttr));
                    }
                }
                else
                {
                    res.m_state = E_CKResState.DownloadingFromServer;
                    this.CheckBundlePath(localFolderPath);
                    res.AddOnLoaded(onLoaded);
                    StartCoroutine(LoadServerBundle(path, res, resAttr, options));
                }
            }
            else
            {
                res.m_state = E_CKResState.DownloadingFromServer;
                this.CheckBundlePath(localFolderPath);
                res.AddOnLoaded(onLoaded);
                StartCoroutine(LoadServerBundle(path, res, resAttr, options));
            }
            break;
        // Already loaded, so the callback runs synchronously before AsyncLoad returns.
        case E_CKResState.LoadedFromResources:  // fallthrough
        case E_CKResState.LoadedFromBundle:
            onLoaded(res);
            break;
        case E_CKResState.UnloadedInResources:
            res.m_obj = instanceType == null ? Resources.Load(path) : Resources.Load(path, instanceType);
            res.m_state = E_CKResState.LoadedFromResources;
            onLoaded(res);
            break;
        // A load is already running for this path, so the caller waits on the same result.
        case E_CKResState.DownloadingFromServer:// fallthrough
        case E_CKResState.LoadingFromBundle:
            res.AddOnLoaded(onLoaded);
            break;
        // After an Unload of a bundle resource, the cached file is reused if it is still present;
        // otherwise it is downloaded again.
        case E_CKResState.UnloadedInBundle:
            if (File.Exists(localFilePath))
            {
                res.m_state = E_CKResState.LoadingFromBundle;
                res.AddOnLoaded(onLoaded);
                StartCoroutine(LoadLocalBundle(path, res, resAttr));
            }
            else
            {
                res.m_state = E_CKResState.DownloadingFromServer;
                this.CheckBundlePath(localFolderPath);
                res.AddOnLoaded(onLoaded);
                StartCoroutine(LoadServerBundle(path, res, resAttr, options));
            }
            break;
        // Error retries the download, and the record keeps its retry count, so repeated failures
        // eventually reach Dead.
        case E_CKResState.Error:
            res.m_state = E_CKResState.DownloadingFromServer;
            this.CheckBundlePath(localFolderPath);
            res.AddOnLoaded(onLoaded);
            StartCoroutine(LoadServerBundle(path, res, resAttr, options));
            break;
        // Dead, and any state not handled above, reports back at once with a null object.
        default:
            res.m_obj = null;
            onLoaded(res);
            break;
        }
    }

    /// <summary>
    /// Decodes a finished WWW into the record according to its format. Audio and textures become
    /// Error when the object is null, while Bytes and Text always count as loaded.
    /// </summary>
    private void GetObjFromWWW(WWW www, E_CKResFormat format, CKRes res)
    {
        switch (format)
        {
        case E_CKResFormat.AudioClip:
            res.m_obj = www.audioClip;
            res.m_state = res.m_obj != null ? E_CKResState.LoadedFromBundle : E_CKResState.Error;
            break;
        case E_CKResFormat.Bytes:
            res.m_obj = null;
            res.m_bytes = www.bytes;
            res.m_state = E_CKResState.LoadedFromBundle;
            break;
        case E_CKResFormat.Text:
            res.m_obj = null;
            res.m_text = www.text;
            // Text is kept both as a string and as its UTF-8 bytes.
            res.m_bytes = Encoding.UTF8.GetBytes(res.m_text);
            res.m_state = E_CKResState.LoadedFromBundle;
            break;
        case E_CKResFormat.Texutre:
            res.m_obj = www.texture;
            res.m_state = res.m_obj != null ? E_CKResState.LoadedFromBundle : E_CKResState.Error;
            break;
        case E_CKResFormat.TextureNonReadable:
            res.m_obj = www.textureNonReadable;
            res.m_state = res.m_obj != null ? E_CKResState.LoadedFromBundle : E_CKResState.Error;
            break;
        default:
            res.m_obj = null;
            res.m_state = E_CKResState.Error;
            break;
        }
    }

    /// <summary>
    /// Loads a locally cached file: bundles are read into memory and opened with CreateFromMemory,
    /// and other formats are read through WWW with a file URL. Each failure sets Error, fires the
    /// callbacks and ends the coroutine.
    /// </summary>
    private IEnumerator LoadLocalBundle(string resourcePath, CKRes ckres, CKResAttr ckresattr)
    {
        string filePath = ckresattr.m_bundleLocalPathRoot + resourcePath + ckres.m_fileFormat;
        E_CKResFormat format = ckres.Format;
        if (format == E_CKResFormat.AssetBundle)
        {
            byte[] bundleBytes = null;
            try
            {
                bundleBytes = File.ReadAllBytes(filePath);
            }
            catch(Exception e)
            {
                CKDebug.LogError(e.ToString());
                Debug.LogWarning(e.ToString());
                ckres.m_obj = null;
                ckres.m_state = E_CKResState.Error;
                ckres.FireOnLoaded();
                yield break;
            }
            AssetBundleCreateRequest req = AssetBundle.CreateFromMemory(bundleBytes);
            yield return req;
            if (req == null || req.isDone == false || req.assetBundle == null)
            {
                CKDebug.LogError("Load bundle error.");
                Debug.LogWarning("Load bundle error.");
                try
                {
                    // The unreadable file is deleted so that the next AsyncLoad, seeing Error,
                    // downloads a fresh copy.
                    File.Delete(filePath);
                }
                catch(Exception e)
                {
                    CKDebug.LogError(e.ToString());
                    Debug.LogWarning(e.ToString());
                }
                ckres.m_obj = null;
                ckres.m_state = E_CKResState.Error;
                ckres.FireOnLoaded();
                yield break;
            }
            // Unload(false) frees the bundle itself but keeps alive the main asset already taken
            // from it.
            ckres.m_obj = req.assetBundle.mainAsset;
            ckres.m_state = E_CKResState.LoadedFromBundle;
            req.assetBundle.Unload(false);
        }
        else
        {
            WWW www = new WWW("file:///" + filePath);
            yield return www;
            if (www.isDone == false || www.error != null)
            {
                CKDebug.LogError("Load bundle error.");
                Debug.LogWarning("Load bundle error.");
                Debug.LogWarning(www.error + "\n" + filePath);
                try
                {
                    File.Delete(filePath);
                }
                catch(Exception e)
                {
                    CKDebug.LogError(e.ToString());
                    Debug.LogWarning(e.ToString());
                }
                ckres.m_obj = null;
                ckres.m_state = E_CKResState.Error;
                ckres.FireOnLoaded();
                yield break;
            }
            GetObjFromWWW(www, format, ckres);
        }

        // Callbacks see the loaded object first; a pending Unload is applied only afterwards.
        ckres.FireOnLoaded();
        if (ckres.m_willBeUnloaded)
        {
            ckres.m_willBeUnloaded = false;
            if (ckres.Format == E_CKResFormat.AssetBundle)
            {
                Resources.UnloadAsset(ckres.m_obj);
            }
            else
            {
                UnityEngine.Object.Destroy(ckres.m_obj);
            }
            ckres.m_obj = null;
            ckres.m_state = E_CKResState.UnloadedInBundle;
        }
    }

    private void CheckBundlePath(string folderPath)
    {
        if (Directory.Exists(folderPath) == false)
        {
            Directory.CreateDirectory(folderPath);
        }
    }

    /// <summary>
    /// Downloads from the server root captured in the attribute, optionally writes the bytes to the
    /// local cache, then decodes them the way LoadLocalBundle does.
    /// </summary>
    private IEnumerator LoadServerBundle(string resourcePath, CKRes ckres, CKResAttr ckresattr, E_AsyncLoadOptions options)
    {
        // When BundleInfo exists and does not list the path, the resource is marked Dead without
        // any request, unless IgnoreBundleInfo is set.
        if ((options & E_AsyncLoadOptions.IgnoreBundleInfo) == 0 && m_bundleInfo != null && m_bundleInfo.Contains(resourcePath) == false)
        {
            ckres.m_state = E_CKResState.Dead;
            ckres.m_obj = null;
            ckres.FireOnLoaded();
            yield break;
        }
        string url = ckresattr.m_bundleServerPathRoot + resourcePath + ckres.m_fileFormat;
        string localFilePath = ckresattr.m_bundleLocalPathRoot + resourcePath + ckres.m_fileFormat;
        // The query parameter is the current millisecond of ServerTime, so the URL varies between
        // requests.
        WWW www = new WWW(url + "?p=" + ServerTime.Now.Millisecond);
        yield return www;
        if (www.isDone == false || www.error != null)
        {
            Debug.LogWarning(www.error + "\n" + url);
            // Retry trace: m_retry starts at 0 and grows by one with each failure that yields
            // Error; a failure seen at count 4 sets Dead, so the fifth failed download is final.
            if (ckres.m_retry >= MAX_RETRY_TIMES)
            {
                ckres.m_state = E_CKResState.Dead;
            }
            else
            {
                ckres.m_state = E_CKResState.Error;
                ckres.m_retry ++;
            }
            ckres.m_obj = null;
            ckres.FireOnLoaded();
            yield break;
        }
        if ((options & E_AsyncLoadOptions.NoCache) == 0)
        {
            try
            {
                // A write failure only shows a disk-space message; loading continues from the
                // downloaded bytes in memory.
                File.WriteAllBytes(localFilePath, www.bytes);
            }
            catch (Exception e)
            {
                CKDebug.LogError(e.ToString());
                Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_DiskSpace"),
                                                        string.Empty,
                                                        UIWidget.Pivot.Center,
                                                        null,
                                                        0,
                                                        E_ModalLayer.System);
            }
        }

        E_CKResFormat format = ckres.Format;
        if (format == E_CKResFormat.AssetBundle)
        {
            byte[] bundleBytes = www.bytes;
            AssetBundleCreateRequest req =
                AssetBundle.CreateFromMemory(bundleBytes);
            // Marked LoadingFromBundle while the bundle is created, so an Unload in this window is
            // deferred just as one during the download is.
            ckres.m_state = E_CKResState.LoadingFromBundle;
            yield return req;
            if (req == null || req.isDone == false || req.assetBundle == null)
            {
                CKDebug.LogError("Load bundle error.");
                Debug.LogWarning("Load bundle error.");
                try
                {
                    File.Delete(localFilePath);
                }
                catch(Exception e)
                {
                    CKDebug.LogError(e.ToString());
                    Debug.LogWarning(e.ToString());
                }
                ckres.m_obj = null;
                // A downloaded bundle that cannot be opened becomes Dead rather than Error, and
                // its cached file is removed.
                ckres.m_state = E_CKResState.Dead;
                ckres.FireOnLoaded();
                yield break;
            }
            ckres.m_obj = req.assetBundle.mainAsset;
            ckres.m_state = E_CKResState.LoadedFromBundle;
            req.assetBundle.Unload(false);
        } else
        {
            GetObjFromWWW(www, format, ckres);
        }

        ckres.FireOnLoaded();
        if (ckres.m_willBeUnloaded)
        {
            ckres.m_willBeUnloaded = false;
            if (ckres.Format == E_CKResFormat.AssetBundle)
            {
                Resources.UnloadAsset(ckres.m_obj);
            }
            else
            {
                UnityEngine.Object.Destroy(ckres.m_obj);
            }
            ckres.m_obj = null;
            ckres.m_state = E_CKResState.UnloadedInBundle;
        }
    }

    /// <summary>
    /// Returns everything up to and including the last '/', e.g. "ui/icons/star" gives "ui/icons/";
    /// a path with no slash, or only a leading one, gives an empty string.
    /// </summary>
    public static string GetFileFolder(string filePath)
    {
        int index = filePath.LastIndexOf('/');
        if (index > 0)
        {
            return filePath.Substring(0, index + 1);
        }
        return string.Empty;
    }

    /// <summary>
    /// For example, "ui/icons/star" gives "star"; a path with no slash past index 0 is returned
    /// whole.
    /// </summary>
    public static string GetFileName(string filePath)
    {
        int index = filePath.LastIndexOf('/');
        if (index > 0)
        {
            return filePath.Substring(index + 1);
        }
        return filePath;    
    }

    /// <summary>
    /// An extension counts only when the last '.' comes after the last '/': "a.b/c" gives an empty
    /// string, and "ui/star.png" gives "png", or ".png" with withDot.
    /// </summary>
    public static string GetFileExtension(string filePath, bool withDot = false)
    {
        int indexDot = filePath.LastIndexOf('.');
        int indexSlash = filePath.LastIndexOf('/');
        if (indexDot > indexSlash)
        {
            return filePath.Substring(indexDot + (withDot ? 0 : 1));
        }
        return string.Empty;
    }

    /// <summary>
    /// Uses the same rule as GetFileExtension: "ui/star.png" gives "ui/star", and "a.b/c" is
    /// returned unchanged.
    /// </summary>
    public static string RemoveFileExtension(string filePath)
    {
        int indexDot = filePath.LastIndexOf('.');
        int indexSlash = filePath.LastIndexOf('/');
        if (indexDot > indexSlash)
        {
            return filePath.Substring(0, indexDot);
        }
        return filePath;
    }
}
