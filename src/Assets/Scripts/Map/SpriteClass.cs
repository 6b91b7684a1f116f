/*
 * Holds map data and the helpers that draw and lay out a map. StaticFileData gathers camera, fog,
 * water, layer and texture settings with the tile colour bytes, block tiles and placed objects,
 * and Save writes it as protobuf bytes compressed with CLZF2. TexturePool is a singleton that
 * builds one template material per custom shader, hands out copies, attaches effect prefabs and
 * caches sprite textures by name in a fixed array of 100 slots. TileBlock holds one tile's
 * attribute, path flag, step distance and random size and blend offsets.
 */
using System;
using UnityEngine;
using ProtoBuf;


/// <summary>
/// One placed map object; the ProtoMember numbers 1 to 40 fix the wire layout, so renumbering a
/// field stops older saved files from reading back into the same member.
/// </summary>
[ProtoContract()]
public class MapObjectEment
{
    [ProtoMember(1)]
    public float PosX;
    [ProtoMember(2)]
    public float PosY;
    [ProtoMember(3)]
    public float ObjectSX;
    [ProtoMember(4)]
    public float ObjectSY;
    [ProtoMember(5)]
    public float ObjectEX;
    [ProtoMember(6)]
    public float ObjectEY;
    [ProtoMember(7)]
    public float ObjectXSize;
    [ProtoMember(8)]
    public float ObjectYSize;


    [ProtoMember(9)]
    public float Layer;
    [ProtoMember(10)]
    public int Type;
    [ProtoMember(11)]
    public int Blend;
    [ProtoMember(12)]
    public int CollisionAttrib;
    [ProtoMember(13)]
    public int TargetType;
    [ProtoMember(14)]
    public int AttackType;
    [ProtoMember(15)]
    public int Direction;
    [ProtoMember(16)]
    public int Ai;
    [ProtoMember(17)]
    public float ZoomSize;
    /// <summary>
    /// Starts as an empty string so a newly built entry never holds a null name.
    /// </summary>
    [ProtoMember(18)]
    public string AttachEventDesName = string.Empty;
    [ProtoMember(19)]
    public string ReplacePrefabName = string.Empty;
    [ProtoMember(20)]
    public string IndexName = string.Empty;
    [ProtoMember(21)]
    public string AttackEffectID = string.Empty;
    [ProtoMember(22)]
    public string BeAttackEffectID = string.Empty;
    [ProtoMember(23)]
    public string SkillEffectID = string.Empty;

    [ProtoMember(24)]
    public int IndexId;
    [ProtoMember(25)]
    public float MoveSpeed;
    [ProtoMember(26)]
    public float AniSpeed;
    [ProtoMember(27)]
    public float AttackDistance;
    [ProtoMember(28)]
    public float SearchDistance;
    [ProtoMember(29)]
    public float AniCycle;
    [ProtoMember(30)]
    public int ObjAni;
    [ProtoMember(31)]
    public int Around;
    [ProtoMember(32)]
    public int AniMove;
    [ProtoMember(33)]
    public int HideSelf;
    [ProtoMember(34)]
    public int Mirror;
    [ProtoMember(35)]
    public int AniRotate;
    [ProtoMember(36)]
    public int Shadow;
    [ProtoMember(37)]
    public int Catch;

    [ProtoMember(38)]
    public int OnAwake;

    [ProtoMember(39)]
    public int GetCollision;

    [ProtoMember(40)]
    public int SetCollision;
}


/// <summary>
/// One tile cell: its grid X and Y index plus a TileAb value, stored as an array in StaticFileData.
/// </summary>
[ProtoContract()]
public class MapBlockByte
{
    [ProtoMember(1)]
    public int XId;
    [ProtoMember(2)]
    public int YId;
    [ProtoMember(3)]
    public int TileAb;
}

/// <summary>
/// Whole saved map: the scene settings, layer names and sizes, and the tile and object arrays.
/// </summary>
[ProtoContract()]
public class StaticFileData
{
    [ProtoMember(1)]
    public float fieldOfView;
    [ProtoMember(2)]
    public float CameraorthoSize;

    [ProtoMember(3)]
    public float MapWaterModelSizeSlider;
    [ProtoMember(4)]
    public float MapModelSizeSlider;
    [ProtoMember(5)]
    public float MapWaterScaleSlider;
    [ProtoMember(6)]
    public float MapWaterSpeedSlider;

    [ProtoMember(7)]
    public string SceneName = string.Empty;
    [ProtoMember(8)]
    public string SoundName = string.Empty;
    [ProtoMember(9)]
    public string MinLevel = string.Empty;
    [ProtoMember(10)]
    public string MaxLevel = string.Empty;
    [ProtoMember(11)]
    public float Layer0Size;
    [ProtoMember(12)]
    public float Layer1Size;
    [ProtoMember(13)]
    public float Layer2Size;
    [ProtoMember(14)]
    public float Layer3Size;

    [ProtoMember(15)]
    public float fogStartDistance;
    [ProtoMember(16)]
    public float fogEndDistance;
    [ProtoMember(17)]
    public float fogColorr;
    [ProtoMember(18)]
    public float fogColorg;
    [ProtoMember(19)]
    public float fogColorb;
    [ProtoMember(20)]
    public float BackColorr;
    [ProtoMember(21)]
    public float BackColorg;
    [ProtoMember(22)]
    public float BackColorb;

    [ProtoMember(23)]
    public bool OnOthWork;
    [ProtoMember(24)]
    public bool GroundNoAlpha;
    [ProtoMember(25)]
    public bool GroundSingleLayer;
    [ProtoMember(26)]
    public bool GroundWaterLayer;

    [ProtoMember(27)]
    public string Layer0Name = string.Empty;
    [ProtoMember(28)]
    public string Layer1Name = string.Empty;
    [ProtoMember(29)]
    public string Layer2Name = string.Empty;
    [ProtoMember(30)]
    public string Layer3Name = string.Empty;
    [ProtoMember(31)]
    public string ModelFilename = string.Empty;
    [ProtoMember(32)]
    public string TextureName = string.Empty;
    [ProtoMember(33)]
    public int TextureXsize;
    [ProtoMember(34)]
    public int TextureYsize;
    [ProtoMember(35)]
    public int TilesMapXsize;
    [ProtoMember(36)]
    public int TilesMapYsize;
    /// <summary>
    /// Raw colour bytes for the tile map; the code here does not check their length against
    /// TilesMapXsize or TilesMapYsize.
    /// </summary>
    [ProtoMember(37)]
    public byte[] MapColorBytes;
    [ProtoMember(38)]
    public MapBlockByte[] MapBlockBytes;
    [ProtoMember(39)]
    public MapObjectEment[] MapObject;

    /// <summary>
    /// The order is serialize, then compress, then write, so a reader must decompress with CLZF2
    /// before protobuf can read the bytes; an existing file at FileName is overwritten.
    /// </summary>
    public void Save(string FileName)
    {
        byte[] DataBytes = SerializerExtension.ToProtoBuff(this);
        byte[] CompressedBytes = CLZF2.Compress(DataBytes);
        System.IO.File.WriteAllBytes(FileName, CompressedBytes);
    }
}

/// <summary>
/// One cache slot; live marks that the slot holds a loaded texture under Name, and a slot whose
/// live is false can be reused.
/// </summary>
public class TextureEnemt
{
    public bool live;
    public string Name;
    public Texture2D TextureE;

    public TextureEnemt()
    {
        live = false;
        Name = string.Empty;
    }
}

/// <summary>
/// Texture and material cache; the materials come from shaders found once in the constructor, and
/// every caller after that gets copies or cached entries.
/// </summary>
public class TexturePool : Singleton<TexturePool>
{
    /// <summary>
    /// Fixed capacity: once all 100 slots are live under other names, AddTexture returns null for
    /// any new name.
    /// </summary>
    const int MaxTextureCount = 100;
    TextureEnemt[] TextureList;
    Material MaterialMutilBlend;
    Material MaterialStandBlend;
    Material MaterialSprite;
    Material MaterialSpriteShadow;

    GameObject EffectSrc;

    GameObject DoorEffectSrc;

    string LoadPath;
    /// <summary>
    /// Fills every slot up front, so the slots are never null. LoadPath is read from
    /// LoadMap.ActionGame only here, so the singleton must be created after that flag is set; a
    /// later change to the flag does not reach the pool.
    /// </summary>
    public TexturePool()
    {
        TextureList = new TextureEnemt[MaxTextureCount];
        for (int i = 0; i < TextureList.Length; i++)
        {
            TextureList[i] = new TextureEnemt();
        }
        MaterialMutilBlend = new Material(Shader.Find("Custom/MutilMapBlend"));
        MaterialStandBlend = new Material(Shader.Find("Custom/MapBlend"));
        MaterialSprite = new Material(Shader.Find("Custom/MapCutOut"));
        MaterialSpriteShadow = new Material(Shader.Find("Custom/MapCutOutShadow"));

        EffectSrc = Resources.Load("SceneRes/UIPreFab/SpriteEffect") as GameObject;
        GameObject.DontDestroyOnLoad(EffectSrc);

        DoorEffectSrc = Resources.Load("SceneRes/UIPreFab/DoorEffect") as GameObject;
        GameObject.DontDestroyOnLoad(DoorEffectSrc);
        if (MonoSingleton<LoadMap>.ins.ActionGame)
        {
            LoadPath = "SceneRes/ActionCharactorSprite/";
        }
        else
        {
            LoadPath = "SceneRes/CharactorSprite/";
        }
    }

    /// <summary>
    /// Each call makes a new copy of the template, so changing one object's material properties
    /// leaves the shared template and the other copies untouched; the caller owns the copy.
    /// </summary>
    public Material SetBlendMat()
    {
        Material NewMat = GameObject.Instantiate(MaterialStandBlend) as Material;
        return NewMat;
    }

    public Material SetSpriteMat()
    {
        Material NewMat = GameObject.Instantiate(MaterialSprite) as Material;
        return NewMat;
    }

    public Material SetSpriteShadowMat()
    {
        Material NewMat = GameObject.Instantiate(MaterialSpriteShadow) as Material;
        return NewMat;
    }

    public Material SetSpriteMutilBlend()
    {
        Material NewMat = GameObject.Instantiate(MaterialMutilBlend) as Material;
        return NewMat;
    }

    /// <summary>
    /// Builds a new copy of the effect prefab and places it under ParentObj; setting
    /// transform.parent keeps the copy's world position rather than resetting it.
    /// </summary>
    public void AddSpriteEffect(GameObject ParentObj)
    {
        GameObject EffectObj = GameObject.Instantiate(EffectSrc) as GameObject;
        EffectObj.transform.parent = ParentObj.transform;
    }

    public void AddDoorEffect(GameObject ParentObj)
    {
        GameObject EffectObj = GameObject.Instantiate(DoorEffectSrc) as GameObject;
        EffectObj.transform.parent = ParentObj.transform;
    }

    /// <summary>
    /// Searches in two passes. The first looks for a live slot with the same name and loads the
    /// texture again if its reference is null; if that load fails, the slot is freed and null is
    /// returned. The second takes the first slot that is not live.
    /// </summary>
    public TextureEnemt AddTexture(string TextureName)
    {
        TextureEnemt RetTexture = null;
        foreach (TextureEnemt Te in TextureList)
        {
            // Names must match exactly; Equals here compares case and every character.
            if (Te != null && Te.live && Te.Name.Equals(TextureName))
            {
                if (Te.TextureE == null)
                {
                    Te.TextureE = Resources.Load(LoadPath + Te.Name) as Texture2D;
                }
                if (Te.TextureE != null)
                {
                    RetTexture = Te;
                }
                else
                {
                    Te.live = false;
                }
                return RetTexture;
            }
        }

        foreach (TextureEnemt Te in TextureList)
        {
            if (Te == null)
            {
                Te.Name = TextureName;
                Te.TextureE = Resources.Load(LoadPath + TextureName) as Texture2D;
                if (Te.TextureE != null)
                {
                    RetTexture = Te;
                    Te.live = true;
                }
                return RetTexture;
            }
            else if (Te.live == false)
            {
                // The name is stored even when the load fails, but live stays false, so the slot
                // stays free. For example, a missing "Boss" texture returns null and leaves the
                // slot available for the next name.
                Te.Name = TextureName;
                Te.TextureE = Resources.Load(LoadPath + TextureName) as Texture2D;
                if (Te.TextureE != null)
                {
                    RetTexture = Te;
                    Te.live = true;
                }
                return RetTexture;
            }
        }

        // Reached only when every slot is live under a different name.
        return RetTexture;
    }
}

/// <summary>
/// One map tile; x and y are its grid position.
/// </summary>
public class TileBlock
{
    TileAttrib _TileAttrib;
    /// <summary>
    /// Each new tile starts at 10000 steps; the constructor sets the same value again through
    /// DistanceSteps.
    /// </summary>
    int _distanceSteps = 10000;
    bool _isPath;

    public int x;
    public int y;

    public float  ArrivedLight = 0.9f;
    public float OffsetSize = 0.9f;
    public float OffsetBlend= 0.9f;

    public TileBlock(int Cx, int Cy, int MaxX, int MaxY, TileAttrib Ta)
    {
        x = Cx;
        y = Cy;
        ArrivedLight = 0.9f;
        // Random.Range(-7f, 4f) gives a value from -7 to 4, so the scale falls between 0.3 and
        // 1.4. For example, a roll of -2 gives -0.2 + 1 = 0.8.
        OffsetSize = UnityEngine.Random.Range(-7f, 4f) * 0.1f + 1f;
        // Scales a roll from -6 to 0 the same way, so the blend lies between 0.4 and 1.0, and a
        // roll of -3 gives 0.7.
        OffsetBlend = UnityEngine.Random.Range(-6f, 0f) * 0.1f + 1f;

        _isPath = false;
        DistanceSteps = 10000;
        Attrib = Ta;
    }

    public TileAttrib Attrib
    {
        get
        {
            return _TileAttrib;
        }
        set
        {
            _TileAttrib = value;
        }
    }

    /// <summary>
    /// Plain stored value with no clamping; other code is free to write any int here.
    /// </summary>
    public int DistanceSteps
    {
        get
        {
            return _distanceSteps;
        }
        set
        {
            _distanceSteps = value;
        }
    }

    public bool IsPath
    {
        get
        {
            return _isPath;
        }
        set
        {
            _isPath = value;
        }
    }
}
