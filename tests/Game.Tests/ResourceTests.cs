/*
 * Exercises the resource manager through a running TestGame. It covers loads from Resources and
 * from the server's bundle list with a local copy, MD5-based re-download decisions, the three
 * cache eviction policies and the game's shared cache, the settings batch download across repeated
 * logins, resumable packages with a fail limit, timed downloads and icon components. Tests pump
 * frames with RunUntil until a condition holds, then read each path's state back from the manager
 * singleton. Several tests locate the server's bundle folder from the build output directory, and
 * the batch download test works on a private copy of it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using State = CKResMgr.E_CKResState;

namespace Game.Tests
{
    public class ResourceTests
    {
        /// <summary>
        /// A property getter is evaluated on each access, so this returns whatever instance
        /// MonoSingleton holds at that moment rather than one captured earlier.
        /// </summary>
        static CKResMgr Mgr { get { return MonoSingleton<CKResMgr>.ins; } }

        /// <summary>
        /// The callback stores the delivered CKRes in got, and RunUntil pumps frames until it
        /// arrives; the assertion message names the path if the wait gives up. The result is
        /// returned even when its m_obj is null, which is how the Dead case below is observed.
        /// </summary>
        static CKResMgr.CKRes LoadAsync(TestGame game, string path, string format = ".unity3d", CKResMgr.E_AsyncLoadOptions options = CKResMgr.E_AsyncLoadOptions.None)
        {
            CKResMgr.CKRes got = null;
            Mgr.AsyncLoad(path, r => got = r, null, format, options);
            Assert.True(game.RunUntil(() => got != null), "loaded: " + path);
            return got;
        }

        [Fact]
        public void ResourcesBundlesFromTheServerAndTheLocalFolderLoadAndUnload()
        {
            using (TestGame game = new TestGame())
            {
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby));
                // the login fetched the server's bundle list
                Assert.Contains(Mgr.CurBundleInfo.metaList, m => m.path == "NPC512/npc_fira_2");

                // A path with no listed bundle loads from Resources, and unloading leaves it in
                // UnloadedInResources rather than returning it to Unused, so the state keeps
                // recording where the object came from.
                Assert.NotNull(Mgr.Load("Simplified"));
                Assert.Equal(State.LoadedFromResources, Mgr.GetState("Simplified"));
                Mgr.Unload("Simplified");
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("Simplified"));

                // The first fetch uses NoVersion and must leave the file under
                // BUNDLE_LOCAL_PATH_ROOT with the .unity3d extension; after Unload, a second load
                // with default options returns the same path to LoadedFromBundle.
                CKResMgr.CKRes res = LoadAsync(game, "NPC512/npc_fira_2", options: CKResMgr.E_AsyncLoadOptions.NoVersion);
                Assert.NotNull(res.m_obj);
                Assert.Equal(State.LoadedFromBundle, res.m_state);
                Assert.True(File.Exists(CKResMgr.BUNDLE_LOCAL_PATH_ROOT + "NPC512/npc_fira_2.unity3d"), "kept in the local bundle folder");
                Mgr.Unload(res.m_path);
                Assert.Equal(State.UnloadedInBundle, Mgr.GetState(res.m_path));
                Assert.NotNull(LoadAsync(game, "NPC512/npc_fira_2").m_obj);
                Assert.Equal(State.LoadedFromBundle, Mgr.GetState(res.m_path));

                // a bundle the server does not list is given up at once
                CKResMgr.CKRes missing = LoadAsync(game, "../WWWLoad/ActivityBanner/none", ".jpg");
                // The callback still fires for a bundle the server does not list, with m_obj null
                // and state Dead, so LoadAsync's wait ends instead of running out.
                Assert.Null(missing.m_obj);
                Assert.Equal(State.Dead, missing.m_state);
            }
        }

        [Fact]
        public void ABundleIsDownloadedAgainOnlyWhenTheServersMd5Differs()
        {
            using (TestGame game = new TestGame())
            {
                // The list is read straight from the server folder's BundleInfo.bytes via
                // protobuf. A matching MD5 means no download and a different one means download. A
                // path absent from the list returns false even with a differing hash, so unlisted
                // paths never trigger a fetch.
                string folder = BundleServerFolder();
                BundleInfo info = File.ReadAllBytes(folder + "BundleInfo.bytes").FromProtoBuff<BundleInfo>();
                string md5 = BundleMeta.GetMD5HashFromFile(folder + "NPC512/npc_fira_1.unity3d");
                Assert.False(info.ShouldDownloadBundle("NPC512/npc_fira_1", md5));
                Assert.True(info.ShouldDownloadBundle("NPC512/npc_fira_1", "0123456789abcdef0123456789abcdef"));
                Assert.False(info.ShouldDownloadBundle("NPC512/nobody", "0123456789abcdef0123456789abcdef"));
            }
        }

        static string BundleServerFolder()
        {
            // The trailing slash lets callers append file names such as BundleVersion.txt
            // directly.
            return GameServer.BundleData.FindFolder(System.AppContext.BaseDirectory) + "/Android/";
        }

        [Fact]
        public void EachCachePolicyUnloadsInItsOrder()
        {
            using (TestGame game = new TestGame())
            {
                // With capacity 2, the LRU sequence a, b, a, c re-touches a, so adding c evicts b
                // as least recently used. The checks run right after the calls, so eviction must
                // already have happened by then.
                CKResCacheLRU lru = new CKResCacheLRU(2);
                foreach (string p in new[] { "L/a", "L/b", "L/a", "L/c" }) lru.AsyncLoad(p, r => { });
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("L/b"));
                Assert.Equal(State.LoadedFromResources, Mgr.GetState("L/a"));

                // FIFO ignores the second request for a and evicts by insertion order, so adding c
                // removes a and keeps b, the reverse of the LRU result above.
                CKResCacheFIFO fifo = new CKResCacheFIFO(2);
                foreach (string p in new[] { "F/a", "F/b", "F/a", "F/c" }) fifo.AsyncLoad(p, r => { });
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("F/a"));
                Assert.Equal(State.LoadedFromResources, Mgr.GetState("F/b"));

                CKResCacheRandom random = new CKResCacheRandom(2);
                foreach (string p in new[] { "R/a", "R/b", "R/c" }) random.AsyncLoad(p, r => { });
                // Three loads into two slots must unload exactly one path, whichever the random
                // policy chose; Clear then unloads what remains, checked on R/c, the last one
                // loaded.
                int unloaded = 0;
                foreach (string p in new[] { "R/a", "R/b", "R/c" })
                    if (Mgr.GetState(p) == State.UnloadedInResources) unloaded++;
                Assert.Equal(1, unloaded);
                random.Clear();
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("R/c"));

                // the game's caches: a dynamic menu and a maid picture, all unloaded at once
                Singleton<CKResCache>.ins.LoadDynMenu("MenuGift", r => Assert.IsType<GameObject>(r.m_obj));
                Singleton<CKResCache>.ins.LoadMaid512Whole("maid_001", r => Assert.Equal("maid_001", r.m_obj.name));
                Singleton<CKResCache>.ins.ClearAll();
                // The game cache stores these under the prefixed paths DynMenu/ and Maid512Whole/,
                // so states are queried by those full names. The callbacks' assertions run only if
                // their loads deliver.
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("DynMenu/MenuGift"));
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("Maid512Whole/maid_001"));
            }
        }

        /// <summary>A login of alice on the device of that data folder, then the settings' batch download to its end.</summary>
        static void BatchDownload(string device, string server, List<string> shown)
        {
            using (TestGame game = new TestGame(data: device))
            {
                Singleton<GameDefine>.ins.BUNDLE_SERVER_PATH_ROOT_LIST = new[] { "file://" + server + "/" };
                game.LogIn("alice", "secret");
                Assert.True(game.RunUntil(() => game.State is GS_Lobby));
                game.Do("click MenuLobby OnPlayerInfo");
                Assert.True(game.RunUntil(() => Singleton<MenuPlayerInfo>.ins.IsShown));
                // Each "frames 3" gives the previous menu time to open before the next click
                // targets it.
                game.Do("click MenuPlayerInfo OnSetting", "frames 3", "click MenuSetting OnBatchDownload", "frames 3", "click MenuBatchDownload OnBeginDownload");
                UIMenuBatchDownload menu = (UIMenuBatchDownload)Singleton<MenuBatchDownload>.ins.Controller;
                // The progress label is appended to shown on every frame until a message box
                // appears, letting the caller check that intermediate percentages were displayed.
                Assert.True(game.RunUntil(() => { shown.Add(menu.m_lbProgress.text); return game.MessageBoxText != null; }));
                Assert.Equal("全部资源已是最新", game.MessageBoxText);
                Assert.Equal("100.0%", menu.m_lbProgress.text);
                // the NPC art comes from its bundle
                Assert.Equal(State.LoadedFromBundle, Mgr.GetState("NPC512/npc_fira_1"));
                // The menu's maid texture must be the very object Load returns for npc_fira_1.
                // Maid1024 stays Unused, matching the exclusion of paths containing "1024" in the
                // checks below.
                Assert.Same(Mgr.Load("NPC512/npc_fira_1"), menu.m_texMaid.mainTexture);
                Assert.Equal(State.Unused, Mgr.GetState("Maid1024/maid_001"));
                game.Do("click MenuBatchDownload OnClose");
                // After closing, CK_BD_PROGRESS holds the number of listed bundles whose path
                // lacks "1024", and CK_BD_VERSION holds the list's version.
                Assert.Equal(Mgr.CurBundleInfo.metaList.FindAll(m => !m.path.Contains("1024")).Count, PlayerPrefs.GetInt("CK_BD_PROGRESS", 0));
                Assert.Equal(Mgr.CurBundleInfo.version, PlayerPrefs.GetInt("CK_BD_VERSION", 0));
            }
        }

        [Fact]
        public void BatchDownloadFetchesEachListedBundleOnceAndAgainWhenTheServersMd5Changes()
        {
            // A GUID in "N" format gives each run its own server folder, with the device folder as
            // a sibling carrying a "-device" suffix, so runs share no files.
            string server = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid().ToString("N")), device = server + "-device";
            string checkout = GameServer.BundleData.FindFolder(System.AppContext.BaseDirectory);
            foreach (string f in Directory.GetFiles(checkout, "*", SearchOption.AllDirectories))
            {
                // Substring(checkout.Length) keeps the leading separator, so server plus the rest
                // rebuilds each file's relative path under the copy.
                Directory.CreateDirectory(Path.GetDirectoryName(server + f.Substring(checkout.Length)));
                File.Copy(f, server + f.Substring(checkout.Length));
            }
            // the bundles of the server's list: each in the local bundle folder with the listed MD5; when each came
            System.Func<System.DateTime[]> fetched = () => File.ReadAllBytes(server + "/Android/BundleInfo.bytes").FromProtoBuff<BundleInfo>()
                .metaList.FindAll(m => !m.path.Contains("1024") && !m.path.StartsWith("..")).ConvertAll(m =>
                {
                    // Each fetched bundle must sit under the device's CKBundles/Android folder
                    // with exactly the listed MD5. Write times are returned in metaList order,
                    // which the later index comparisons rely on; paths with "1024" or starting
                    // with ".." are left out.
                    string local = device + "/CKBundles/Android/" + m.path + ".unity3d";
                    Assert.Equal(m.md5, BundleMeta.GetMD5HashFromFile(local));
                    return File.GetLastWriteTimeUtc(local);
                }).ToArray();
            List<string> shown = new List<string>();
            BatchDownload(device, server, shown);
            // At least one label ending in "%" other than "100.0%" must have been shown, proving
            // progress was reported between start and end.
            Assert.Contains(shown, t => t.EndsWith("%") && t != "100.0%");
            System.DateTime[] first = fetched();
            Assert.Equal(3, first.Length); // Maid128/maid_001, NPC512/npc_fira_1 and _2

            // a second login finds them up to date
            BatchDownload(device, server, shown);
            // Identical write times on the second login show that no bundle was rewritten.
            Assert.Equal(first, fetched());

            // the server's npc_fira_2 redrawn, its list remade with a new version by the server's bundle step
            File.AppendAllText(server + "/Android/NPC512/npc_fira_2.unity3d", "redrawn\n");
            // Raising the version file to 2 before BundleData.Make rebuilds the list with the new
            // version and npc_fira_2's new MD5.
            File.WriteAllText(server + "/Android/BundleVersion.txt", "2");
            GameServer.BundleData.Make(server);
            BatchDownload(device, server, shown);
            System.DateTime[] third = fetched();
            // Only the third entry's write time changes, so only the bundle whose MD5 changed was
            // fetched again.
            Assert.Equal(new[] { first[0], first[1] }, new[] { third[0], third[1] });
            Assert.NotEqual(first[2], third[2]);
        }

        [Fact]
        public void APackageResumesAfterItsLastProgressAndStopsAtItsFailLimit()
        {
            using (TestGame game = new TestGame())
            {
                Assert.True(game.RunUntil(() => Singleton<MenuLogin>.ins.IsShown), "the Startup scene is up");
                bool ready = false;
                // lastProgress 2 of three paths skips the first two, so P/a stays Unused while
                // only P/c loads; Destroy then unloads what the package loaded.
                CKResPackage resumed = CKResPackage.Create(() => ready = true, new[] { "P/a", "P/b", "P/c" }, lastProgress: 2);
                Assert.True(game.RunUntil(() => ready));
                Assert.Equal(State.Unused, Mgr.GetState("P/a"));
                Assert.Equal(State.LoadedFromResources, Mgr.GetState("P/c"));
                CKResPackage.Destroy(resumed);
                Assert.Equal(State.UnloadedInResources, Mgr.GetState("P/c"));

                ready = false;
                // With one load at a time, a zero time limit and a fail limit of 1, the first
                // missing path fails the package. The ready callback still fires, but IsReady
                // stays false and P/d is never requested.
                CKResPackage failing = CKResPackage.Create(() => ready = true,
                    new[] { "../WWWLoad/none1", "../WWWLoad/none2", "P/d" }, concurrentLimit: 1, timeLimit: 0f, failLimit: 1);
                Assert.True(game.RunUntil(() => ready));
                Assert.Equal(1, failing.m_curFailCount);
                Assert.False(failing.IsReady);
                Assert.Equal(State.Unused, Mgr.GetState("P/d"));
            }
        }

        [Fact]
        public void ATimedDownloadEndsWithTheDataOrAtItsTimeLimit()
        {
            using (TestGame game = new TestGame())
            {
                // A 20-second limit is enough to read BundleVersion.txt from the bundle server
                // root; the text is compared trimmed against the folder's own file.
                CKWWW version = new CKWWW(CKResMgr.BUNDLE_SERVER_PATH_ROOT + "BundleVersion.txt", 20f);
                Assert.True(game.RunUntil(() => version.finished));
                Assert.Equal(File.ReadAllText(BundleServerFolder() + "BundleVersion.txt").Trim(), version.WWWData.text.Trim());

                // A negative time limit leaves the download finished with no data as soon as it is
                // constructed, before any frame runs.
                CKWWW late = new CKWWW("http://127.0.0.1:" + game.Server.Port + "/never", -1f);
                Assert.True(late.finished);
                Assert.Null(late.WWWData);
            }
        }

        static bool Shows(UITexture tex, string name)
        {
            // Only the last path segment is matched: "../WWWLoad/ActivityBanner/banner_1" checks
            // for "banner_1". For a name without '/', LastIndexOf gives -1, so Substring(0) keeps
            // the whole name.
            return tex.mainTexture != null && tex.mainTexture.name.Contains(name.Substring(name.LastIndexOf('/') + 1));
        }

        [Fact]
        public void EachIconKindShowsTheTextureItNames()
        {
            using (TestGame game = new TestGame())
            {
                Assert.True(game.RunUntil(() => Singleton<MenuLogin>.ins.IsShown), "the Startup scene is up");
                GameObject panel = new GameObject("Panel");
                // The textures are parented under an object carrying a UIPanel.
                panel.AddComponent<UIPanel>();
                UITexture[] tex = new UITexture[7];
                for (int i = 0; i < tex.Length; i++)
                {
                    GameObject go = new GameObject("tex" + i);
                    go.transform.parent = panel.transform;
                    tex[i] = go.AddComponent<UITexture>();
                }
                UIMaidIcon128.SetTexture(tex[0], "maid_001");
                UIItemIcon96.SetTexture(tex[1], "item_1");
                UITowerBanner.SetTexture(tex[2], "tower_1");
                UIBGTexture.SetTexture(tex[3], "bg_1");
                UIRolePhoto512.SetTexture(tex[4], 2, (NPCExpression)97);
                UIActivityBanner.SetTexture(tex[5], "banner_1.jpg");
                UIActivityBanner.SetTexture(tex[6], "banner_gone.jpg");
                string[] names = { "maid_001", "item_1", "tower_1", "bg_1", "npc_player_a_2", "../WWWLoad/ActivityBanner/banner_1" };
                // names lines up index by index with tex[0..5], and IndexOf maps each name back to
                // its slot; tex[6] is excluded so the wait only covers loads that should succeed.
                Assert.True(game.RunUntil(() => System.Array.TrueForAll(names, n => Shows(tex[System.Array.IndexOf(names, n)], n))));
                // The banner that does not exist never reaches LoadedFromBundle, and its texture
                // shows nothing matching it.
                Assert.NotEqual(State.LoadedFromBundle, Mgr.GetState("../WWWLoad/ActivityBanner/banner_gone"));
                Assert.False(Shows(tex[6], "../WWWLoad/ActivityBanner/banner_gone"), "a missing banner keeps the default");
            }
        }
    }
}
