/*
 * Holds nineteen resource caches, one for each kind of dynamic asset. Each LoadX method builds the
 * asset path from its folder and the given name, then asks its cache to load it asynchronously as
 * a Texture or a GameObject. The result goes to the caller's callback. Dynamic server textures are
 * the exception: they pass the name unprefixed, along with a file format. ClearAll empties every
 * cache at once.
 */
using System;
using UnityEngine;

/// <summary>
/// The caches of the game's dynamic resources (maid and NPC pictures, icons, banners, dynamic menus and UI):
/// each kind is loaded through CKResMgr from its folder and kept in a cache of its size, which unloads what
/// falls out of it.
/// </summary>
public class CKResCache : Singleton<CKResCache>
{
    /// <summary>
    /// The constructor number is the cache's size. Larger pictures get fewer slots: 60 for Maid128,
    /// 20 for Maid256, 5 for Maid512.
    /// </summary>
    private readonly CKResCacheLRU m_maid128 = new CKResCacheLRU(60);
    private readonly CKResCacheLRU m_maid256 = new CKResCacheLRU(20);
    private readonly CKResCacheLRU m_maid512 = new CKResCacheLRU(5);
    private readonly CKResCacheLRU m_maid512Whole = new CKResCacheLRU(5);
    /// <summary>
    /// Maid1024 and the large dynamic textures use the FIFO cache type, with sizes 1 and 3.
    /// </summary>
    private readonly CKResCacheFIFO m_maid1024 = new CKResCacheFIFO(1);
    private readonly CKResCacheLRU m_npc512 = new CKResCacheLRU(5);
    private readonly CKResCacheLRU m_item96 = new CKResCacheLRU(40);
    private readonly CKResCacheLRU m_chip128 = new CKResCacheLRU(20);
    private readonly CKResCacheLRU m_combo72 = new CKResCacheLRU(20);
    private readonly CKResCacheLRU m_order128 = new CKResCacheLRU(10);
    private readonly CKResCacheLRU m_towerBanner = new CKResCacheLRU(5);
    private readonly CKResCacheLRU m_towerBanner512 = new CKResCacheLRU(2);
    private readonly CKResCacheLRU m_towerBox = new CKResCacheLRU(10);
    private readonly CKResCacheLRU m_towerMonster = new CKResCacheLRU(5);
    private readonly CKResCacheFIFO m_bgTexture = new CKResCacheFIFO(2);
    /// <summary>
    /// Small server textures alone use the Random cache type, with a size of 20.
    /// </summary>
    private readonly CKResCacheRandom m_dynTextureSmall = new CKResCacheRandom(20);
    private readonly CKResCacheFIFO m_dynTextureLarge = new CKResCacheFIFO(3);
    private readonly CKResCacheLRU m_dynMenu = new CKResCacheLRU(10);
    private readonly CKResCacheLRU m_dynUI = new CKResCacheLRU(10);

    /// <summary>
    /// For example, LoadMaid128("abc") asks its cache for "Maid128/abc" as a Texture.
    /// </summary>
    public void LoadMaid128(string name, Action<CKResMgr.CKRes> onLoaded) { m_maid128.AsyncLoad("Maid128/" + name, onLoaded, typeof(Texture)); }
    public void LoadMaid256(string name, Action<CKResMgr.CKRes> onLoaded) { m_maid256.AsyncLoad("Maid256/" + name, onLoaded, typeof(Texture)); }
    public void LoadMaid512(string name, Action<CKResMgr.CKRes> onLoaded) { m_maid512.AsyncLoad("Maid512/" + name, onLoaded, typeof(Texture)); }
    public void LoadMaid512Whole(string name, Action<CKResMgr.CKRes> onLoaded) { m_maid512Whole.AsyncLoad("Maid512Whole/" + name, onLoaded, typeof(Texture)); }
    public void LoadMaid1024(string name, Action<CKResMgr.CKRes> onLoaded) { m_maid1024.AsyncLoad("Maid1024/" + name, onLoaded, typeof(Texture)); }
    public void LoadNPC512(string name, Action<CKResMgr.CKRes> onLoaded) { m_npc512.AsyncLoad("NPC512/" + name, onLoaded, typeof(Texture)); }
    public void LoadItem96(string name, Action<CKResMgr.CKRes> onLoaded) { m_item96.AsyncLoad("Item96/" + name, onLoaded, typeof(Texture)); }
    public void LoadChip128(string name, Action<CKResMgr.CKRes> onLoaded) { m_chip128.AsyncLoad("Chip128/" + name, onLoaded, typeof(Texture)); }
    public void LoadCombo72(string name, Action<CKResMgr.CKRes> onLoaded) { m_combo72.AsyncLoad("Combo72/" + name, onLoaded, typeof(Texture)); }
    public void LoadOrder128(string name, Action<CKResMgr.CKRes> onLoaded) { m_order128.AsyncLoad("Order128/" + name, onLoaded, typeof(Texture)); }
    public void LoadTowerBanner(string name, Action<CKResMgr.CKRes> onLoaded) { m_towerBanner.AsyncLoad("TowerBanner/" + name, onLoaded, typeof(Texture)); }
    public void LoadTowerBanner512(string name, Action<CKResMgr.CKRes> onLoaded) { m_towerBanner512.AsyncLoad("TowerBanner512/" + name, onLoaded, typeof(Texture)); }
    /// <summary>
    /// The folder here is "TowerBox128/", although the method and field names carry no size.
    /// </summary>
    public void LoadTowerBox(string name, Action<CKResMgr.CKRes> onLoaded) { m_towerBox.AsyncLoad("TowerBox128/" + name, onLoaded, typeof(Texture)); }
    public void LoadTowerMonster(string name, Action<CKResMgr.CKRes> onLoaded) { m_towerMonster.AsyncLoad("TowerMonster/" + name, onLoaded, typeof(Texture)); }
    /// <summary>
    /// Backgrounds load from "BG/" into a cache of size 2.
    /// </summary>
    public void LoadBGTexture(string name, Action<CKResMgr.CKRes> onLoaded) { m_bgTexture.AsyncLoad("BG/" + name, onLoaded, typeof(Texture)); }

    /// <summary>
    /// A small picture of the server's (banners, icons) in its own file format (".png", ".jpg").
    /// </summary>
    public void LoadDynTextureSmall(string name, string fileFormat, Action<CKResMgr.CKRes> onLoaded)
    {
        // Unlike the loaders above, the name gets no folder prefix. The file format is passed on
        // to the cache.
        m_dynTextureSmall.AsyncLoad(name, onLoaded, typeof(Texture), fileFormat);
    }

    public void LoadDynTextureLarge(string name, string fileFormat, Action<CKResMgr.CKRes> onLoaded)
    {
        m_dynTextureLarge.AsyncLoad(name, onLoaded, typeof(Texture), fileFormat);
    }

    /// <summary>
    /// A menu prefab that comes in a bundle (MenuBase.AsyncShow adds its controller).
    /// </summary>
    public void LoadDynMenu(string menuName, Action<CKResMgr.CKRes> onLoaded)
    {
        // Menus and UI load as GameObject rather than Texture.
        m_dynMenu.AsyncLoad("DynMenu/" + menuName, onLoaded, typeof(GameObject));
    }

    public void LoadDynUI(string prefabName, Action<CKResMgr.CKRes> onLoaded)
    {
        m_dynUI.AsyncLoad("DynUI/" + prefabName, onLoaded, typeof(GameObject));
    }

    /// <summary>
    /// Unloads everything the caches hold.
    /// </summary>
    public void ClearAll()
    {
        // Each of the nineteen cache fields is cleared here, so a cache field added above needs
        // its own Clear call in this list.
        m_maid128.Clear();
        m_maid256.Clear();
        m_maid512.Clear();
        m_maid512Whole.Clear();
        m_maid1024.Clear();
        m_npc512.Clear();
        m_item96.Clear();
        m_chip128.Clear();
        m_combo72.Clear();
        m_order128.Clear();
        m_towerBanner.Clear();
        m_towerBanner512.Clear();
        m_towerBox.Clear();
        m_towerMonster.Clear();
        m_bgTexture.Clear();
        m_dynTextureSmall.Clear();
        m_dynTextureLarge.Clear();
        m_dynMenu.Clear();
        m_dynUI.Clear();
    }
}
