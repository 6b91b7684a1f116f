/*
 * Holds one loaded scene map and builds its render objects: a ground quad, a water quad and ten
 * batched meshes. Those meshes turn the scene's static and animated sprites into one quad each,
 * split by blend mode, with a separate shadow mesh for each group. Callers register textures
 * through CheckImageData, push them into materials with SetGroundTexture and LoadTexture, fill
 * InstanceObjList and the per-bucket counts, then call MakeObjectList and MakeAnimationObjectList.
 * AnimationObjectUpdate and UpdateWater then rewrite vertices and water parameters from Unity's
 * frame time. A square tile grid maps world x/z positions to tile attributes and IDs. LowLevelRun
 * swaps the layered ground for a flat material sampling a snapshot made by GetWorldMap, and hides
 * shadows and water.
 */
using UnityEngine;

public class MapStruct
{
	public string TextName;
	public float TextXSize=0;
	public float TextYSize=0;
	/// <summary>
	/// Ground is a 100 by 100 quad that SetGroundTexture scales by SceneZoom; it carries a
	/// MeshCollider and the "GroundObject" tag. Water is a separate quad scaled by twice
	/// SceneWaterZoom.
	/// </summary>
	public GameObject GroundObject=null;
	public GameObject WaterObject=null;
	/// <summary>
	/// Parent for models instantiated by GenObjMesh. It must be assigned by the caller before
	/// MakeObjectList meets a ModelObject entry whose source child has a MeshRenderer.
	/// CleanModelObj destroys it and sets it to null.
	/// </summary>
	public GameObject ModelObject=null;
	/// <summary>
	/// Every material is created once in the constructor from a named shader. The static and
	/// animated holders of one blend group share the same material instance, so one LoadTexture
	/// call retextures both.
	/// </summary>
	public Material TileShadowMat=null;
	public Material TextObjectMat=null;
	public Material TextBlendObjectMat=null;
	public Material MutilTextBlendObjectMat=null;
	public Material OneTextBlendObjectMat=null;
	public Material NoBlendObjectMat=null;
	public Material NoBlendObjectColorMat=null;
	public Material ShadowObjectMat=null;
	public Material GroundLayerMatBasic=null;
	public Material GroundLayerMat=null;
	public Material GroundBlendLayerMat=null;
	public Material GroundSingleLayerMat=null;
	public Material GroundWaterLayerMat=null;
	/// <summary>
	/// Ground material precedence used by SetGroundTexture, GetWorldMap and ChangeLowLevelRun:
	/// OnGroundSingleLayer wins, then OnGroundNoAlpha, otherwise the blend material.
	/// OnGroundWaterLayer decides whether the water quad is active.
	/// </summary>
	public bool OnGroundNoAlpha=true;
	public bool OnGroundSingleLayer=true;
	public bool OnGroundWaterLayer=true;
	/// <summary>
	/// The ground textures are released with Resources.UnloadAsset by CheckImageData when a new
	/// name arrives for their slot, then set to null until the caller assigns the new asset.
	/// </summary>
	public Texture2D GroundControl=null;
	public Texture GroundLayer0=null;
	public Texture GroundLayer1=null;
	public Texture GroundLayer2=null;
	public Texture GroundLayer3=null;
	/// <summary>
	/// Side length of the square tile grid in cells. Cells are 2 world units wide, so the grid
	/// covers x and z from -MapBlockSize to +MapBlockSize.
	/// </summary>
	public int MapBlockSize=0;
	/// <summary>
	/// Row-major tile array: tile (X, Y) sits at index Y*MapBlockSize+X, the same layout used by
	/// CreateSceneBlock, SetSceneBlock and the lookup methods.
	/// </summary>
	public TileBlock[] MapBlockObject=null;
	public MapSrcObject[] InstanceObjList=null;
	
	/// <summary>
	/// Quad counts per bucket. Each must equal the number of objects the matching Gen method
	/// accepts for that bucket. Fewer throws IndexOutOfRangeException while filling; more leaves
	/// trailing quads whose indices stay zero and draw nothing.
	/// </summary>
	public int TextObjectCount=0;
	public int ShadowObjectCount=0;
	public int TextBlendObjectCount=0;
	public int MutilTextBlendObjectCount=0;
	public int OneTextBlendObjectCount=0;
	
	public int AniTextObjectCount=0;
	public int AniShadowObjectCount=0;
	public int AniTextBlendObjectCount=0;
	public int AniMutilTextBlendObjectCount=0;
	public int AniOneTextBlendObjectCount=0;
	
	/// <summary>
	/// Holders for the batched meshes. They stay at the origin with unit scale, so the quad
	/// vertices written into them are world coordinates.
	/// </summary>
	GameObject TextObject=null;
	GameObject ShadowObject=null;
	GameObject TextBlendObject=null;
	GameObject MutilTextBlendObject=null;
	GameObject OneTextBlendObject=null;
	
	GameObject AniTextObject=null;
	GameObject AniShadowObject=null;
	GameObject AniTextBlendObject=null;
	GameObject AniMutilTextBlendObject=null;
	GameObject AniOneTextBlendObject=null;
	
	/// <summary>
	/// Uniform scale of the ground quad. At the default of 100 the ±50 quad spans ±5000 world
	/// units.
	/// </summary>
	public float SceneZoom=100;
	public float SceneWaterZoom=100;
	/// <summary>
	/// WaterMove and WaterScale are the live values pushed into the water material. MapWaterSpeed
	/// and MapWaterScale are the per-map rates that UpdateWater turns into them; zero or below
	/// disables each effect.
	/// </summary>
	public float WaterMove=0;
	public float WaterScale=0;
	public float MapWaterSpeed=0;
	public float MapWaterScale=0;
	
	/// <summary>
	/// Tiling factors for the ground layers. Layer 3 feeds the water material's _TileRepeat.
	/// </summary>
	public float Layer0Rep=1;
	public float Layer1Rep=1;
	public float Layer2Rep=1;
	public float Layer3Rep=1;
	
	public float CameraViewSize=40;
	public PathFinder Pather = null;
	
	/// <summary>
	/// 1024 by 1024 target that GetWorldMap renders into. The basic ground material samples it as
	/// _Layer0 in low-detail mode.
	/// </summary>
	public  RenderTexture ScreenMapTexture=null;
	/// <summary>
	/// LowLevelRun records the detail mode currently applied, and LevelShow whether the scene is
	/// visible. The Change methods compare against these to skip redundant switches.
	/// </summary>
	private bool LowLevelRun=false;
	private bool LevelShow=true;
	
	/// <summary>
	/// Names of the assets currently held per slot. CheckImageData compares incoming names against
	/// them to decide whether a slot must be unloaded and reloaded.
	/// </summary>
	public string  PreDateXmlName="";
	public string  PreDataName="";
	public string  PreModelFilename="";
	public string  PreLayer0Name="";
	public string  PreLayer1Name="";
	public string  PreLayer2Name="";
	public string  PreLayer3Name="";
	public string  PreControlName="";
	public Texture ImageTextureMap=null;
	/// <summary>
	/// Source hierarchy whose children are looked up by MapSrcObject.ModelID in GenObjMesh.
	/// </summary>
	public GameObject SceneModelSrc=null;
	public Texture SceneTexSrc=null;
    /// <summary>
    /// Sets every counter and scale to its default, creates all materials, builds the ground and
    /// water quads, allocates the snapshot render texture and creates the ten empty batch holders.
    /// LowLevelRun0 only picks the ground's starting material here; later switches go through
    /// ChangeLowLevelRun.
    /// </summary>
    public MapStruct( bool LowLevelRun0)
	{
		MapBlockSize=0;
		TextObjectCount=0;
		ShadowObjectCount=0;
		TextBlendObjectCount=0;
		MutilTextBlendObjectCount=0;
		OneTextBlendObjectCount=0;
		AniTextObjectCount=0;
		AniShadowObjectCount=0;
		AniTextBlendObjectCount=0;
		AniMutilTextBlendObjectCount=0;
		AniOneTextBlendObjectCount=0;
		
			
		LowLevelRun=LowLevelRun0;
		
		WaterMove=0;
		WaterScale=0;
		MapWaterSpeed=0;
		MapWaterScale=0;
		LevelShow=true;
		SceneZoom=100;
		SceneWaterZoom=100;
		
		Layer0Rep=1;
		Layer1Rep=1;
		Layer2Rep=1;
		Layer3Rep=1;
		
		CameraViewSize=40;
		
		PreDataName="";
		PreLayer0Name="";
		PreLayer1Name="";
		PreLayer2Name="";
		PreLayer3Name="";
		PreDateXmlName="";
		PreControlName="";
		PreModelFilename="";
		ImageTextureMap=null;
		//几个基本材质和图片*/
		TileShadowMat=new Material(Shader.Find("Custom/TileShadow"));
		TileShadowMat.mainTexture= Resources.Load("SceneRes/Scene/Cloud") as Texture;
		
		TextObjectMat=new Material(Shader.Find("Custom/MapCutOut"));
		// Sets the _Cutoff property of the cut-out shader to 0.5.
		TextObjectMat.SetFloat("_Cutoff",0.5f);
		ShadowObjectMat=new Material(Shader.Find("Custom/MapCutOutShadow"));
			
		TextBlendObjectMat=new Material(Shader.Find("Custom/MapBlend"));
		MutilTextBlendObjectMat=new Material(Shader.Find("Custom/MutilMapBlend"));
		OneTextBlendObjectMat=new Material(Shader.Find("Custom/OneMapBlend"));
		
		NoBlendObjectMat=new Material(Shader.Find("Custom/NoBlendTexture"));
		NoBlendObjectColorMat=new Material(Shader.Find("Custom/NoBlendTextureColor"));
			
		GroundLayerMatBasic=new Material(Shader.Find("Custom/GroundLayerBasicS"));
		GroundLayerMat=new Material(Shader.Find("Custom/GroundLayer"));
		// These _TileRepeat values are starting defaults. SetGroundTexture later sets the
		// per-layer _TileRepeat0.._TileRepeat2 on the ground materials and overwrites the water's
		// _TileRepeat with Layer3Rep.
		GroundLayerMat.SetFloat("_TileRepeat",10.0f);
		GroundBlendLayerMat=new Material(Shader.Find("Custom/GroundBlendLayer"));
		GroundBlendLayerMat.SetFloat("_TileRepeat",10.0f);
		GroundSingleLayerMat=new Material(Shader.Find("Custom/GroundSingleLayer"));
		GroundWaterLayerMat=new Material(Shader.Find("Custom/GroundWaterLayer"));
		GroundWaterLayerMat.SetFloat("_TileRepeat",10.0f);
		// The water scroll and scale start at zero until UpdateWater or SetGroundTexture supplies
		// WaterMove and WaterScale.
		GroundWaterLayerMat.SetFloat("_TileRepeat0",0.0f);
		GroundWaterLayerMat.SetFloat("_TileScale0",0.0f);

		//创建地面对象和水面对象并生成几何模型
		GroundObject=new GameObject("Ground");
		GroundObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		GroundObject.tag="GroundObject";
		Mesh mesh = GroundObject.AddComponent<MeshFilter>().mesh;
		MeshRenderer Render = GroundObject.AddComponent<MeshRenderer>();
		// In low-detail mode the ground starts on the basic material, which shows the
		// ScreenMapTexture snapshot instead of blending the layer textures.
		if(LowLevelRun)
		{
			Render.renderer.material=GroundLayerMatBasic;
		}
		else
		{
			Render.renderer.material=GroundLayerMat;
		}
		// Corners at ±50 on x/z with y = 0, wound 0-1-2 and 2-3-0, which gives one flat square
		// facing up.
		mesh.vertices = new Vector3[] {
			new Vector3(50,0,50),
			new Vector3(50,0,-50),
			new Vector3(-50,0,-50),	
			new Vector3(-50,0,50)	
		};
		mesh.triangles = new int[] {
		 	0,1,2,
			2,3,0
		};	
		// UVs are inset to 0.01..0.99 rather than 0..1. GetWorldMap swaps in full 0..1 UVs only
		// while rendering the snapshot.
		mesh.uv = new Vector2[] {
			new Vector2(0.99f,0.01f),
			new Vector2(0.99f, 0.99f),
			new Vector2(0.01f, 0.99f),
		
			new Vector2(0.01f,0.01f)
		};
		Render.castShadows=false;
		Render.receiveShadows=false;
		Render.renderer.enabled=true;
		// The collider is added after the mesh is filled, so it takes the finished quad; the
		// ground is then hit-testable for ray casts.
		GroundObject.AddComponent<MeshCollider>();
		GroundObject.transform.localScale=new Vector3(1,1,1);
		
		/*创建水面对象*/
		WaterObject=new GameObject("Water");
		WaterObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		mesh = WaterObject.AddComponent<MeshFilter>().mesh;
		Render = WaterObject.AddComponent<MeshRenderer>();
		// The water quad spans about 240 units on each axis at scale 1. SetGroundTexture
		// multiplies that by twice SceneWaterZoom; at the default of 100 that is ×200.
		mesh.vertices = new Vector3[] {
			new Vector3(110,0,130),
			new Vector3(110,0,-110),
			new Vector3(-130,0,-110),	
			new Vector3(-130,0,110)	
		};
		mesh.triangles = new int[] {
		 	0,1,2,
			2,3,0
		};	
		mesh.uv = new Vector2[] {
			new Vector2(0.99f,0.01f),
			new Vector2(0.99f, 0.99f),
			new Vector2(0.01f, 0.99f),
		
			new Vector2(0.01f,0.01f)
		};
		Render.castShadows=false;
		Render.receiveShadows=false;
		Render.renderer.enabled=true;
		Render.renderer.material=GroundWaterLayerMat;
		WaterObject.transform.localScale=new Vector3(1,1,1);
	
	
		// Temporary render texture of 1024×1024 with a 16-bit depth buffer, kept for the lifetime
		// of this object as the snapshot target.
		ScreenMapTexture=RenderTexture.GetTemporary(1024,1024,depthBuffer:16);		
		
	
		// Static batch holders. Their meshes stay empty until MakeObjectList fills them.
		ShadowObject=new GameObject("ShadowObject");
		TextObject=new GameObject("TextObject");
		TextBlendObject=new GameObject("TextBlendObject");
		MutilTextBlendObject=new GameObject("MutilTextBlendObject");
		OneTextBlendObject=new GameObject("OneTextBlendObject");
		ShadowObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		TextObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		TextBlendObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		MutilTextBlendObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		OneTextBlendObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		ShadowObject.AddComponent<MeshFilter>();
		TextObject.AddComponent<MeshFilter>();
		TextBlendObject.AddComponent<MeshFilter>();
		MutilTextBlendObject.AddComponent<MeshFilter>();
		OneTextBlendObject.AddComponent<MeshFilter>();
		ShadowObject.AddComponent<MeshRenderer>();
		TextObject.AddComponent<MeshRenderer>();
		TextBlendObject.AddComponent<MeshRenderer>();
		MutilTextBlendObject.AddComponent<MeshRenderer>();
		OneTextBlendObject.AddComponent<MeshRenderer>();
		
		// Animated batch holders reuse the static holders' names and the same five materials; only
		// their vertex data differs.
		AniShadowObject=new GameObject("ShadowObject");
		AniTextObject=new GameObject("TextObject");
		AniTextBlendObject=new GameObject("TextBlendObject");
		AniMutilTextBlendObject=new GameObject("MutilTextBlendObject");
		AniOneTextBlendObject=new GameObject("OneTextBlendObject");
		AniShadowObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		AniTextObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		AniTextBlendObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		AniMutilTextBlendObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		AniOneTextBlendObject.hideFlags=LoadMap.MAP_GO_HIDE_FLAG;
		AniShadowObject.AddComponent<MeshFilter>();
		AniTextObject.AddComponent<MeshFilter>();
		AniTextBlendObject.AddComponent<MeshFilter>();
		AniMutilTextBlendObject.AddComponent<MeshFilter>();
		AniOneTextBlendObject.AddComponent<MeshFilter>();
		AniShadowObject.AddComponent<MeshRenderer>();
		AniTextObject.AddComponent<MeshRenderer>();
		AniTextBlendObject.AddComponent<MeshRenderer>();
		AniMutilTextBlendObject.AddComponent<MeshRenderer>();
		AniOneTextBlendObject.AddComponent<MeshRenderer>();
		
		// Unit transform at the origin, so every vertex written by GenObjMesh and GenObjAniMesh
		// lands at its given world position.
		ShadowObject.transform.position=new Vector3(0,0,0);
		ShadowObject.transform.localScale=new Vector3(1,1,1);
		ShadowObject.renderer.castShadows=false;
		ShadowObject.renderer.receiveShadows=false;
		ShadowObject.renderer.material=ShadowObjectMat;
		ShadowObject.renderer.enabled=true;
		
		TextObject.transform.position=new Vector3(0,0,0);
		TextObject.transform.localScale=new Vector3(1,1,1);
		TextObject.renderer.castShadows=false;
		TextObject.renderer.receiveShadows=false;
		TextObject.renderer.material=TextObjectMat;
		TextObject.renderer.enabled=true;
		
		TextBlendObject.transform.position=new Vector3(0,0,0);
		TextBlendObject.transform.localScale=new Vector3(1,1,1);
		TextBlendObject.renderer.castShadows=false;
		TextBlendObject.renderer.receiveShadows=false;
		TextBlendObject.renderer.material=TextBlendObjectMat;
		TextBlendObject.renderer.enabled=true;
		
		MutilTextBlendObject.transform.position=new Vector3(0,0,0);
		MutilTextBlendObject.transform.localScale=new Vector3(1,1,1);
		MutilTextBlendObject.renderer.castShadows=false;
		MutilTextBlendObject.renderer.receiveShadows=false;
		MutilTextBlendObject.renderer.material=MutilTextBlendObjectMat;
		MutilTextBlendObject.renderer.enabled=true;
		
		OneTextBlendObject.transform.position=new Vector3(0,0,0);
		OneTextBlendObject.transform.localScale=new Vector3(1,1,1);
		OneTextBlendObject.renderer.castShadows=false;
		OneTextBlendObject.renderer.receiveShadows=false;
		OneTextBlendObject.renderer.material=OneTextBlendObjectMat;
		OneTextBlendObject.renderer.enabled=true;
		
		AniShadowObject.transform.position=new Vector3(0,0,0);
		AniShadowObject.transform.localScale=new Vector3(1,1,1);
		AniShadowObject.renderer.castShadows=false;
		AniShadowObject.renderer.receiveShadows=false;
		AniShadowObject.renderer.material=ShadowObjectMat;
		AniShadowObject.renderer.enabled=true;
		
		AniTextObject.transform.position=new Vector3(0,0,0);
		AniTextObject.transform.localScale=new Vector3(1,1,1);
		AniTextObject.renderer.castShadows=false;
		AniTextObject.renderer.receiveShadows=false;
		AniTextObject.renderer.material=TextObjectMat;
		AniTextObject.renderer.enabled=true;
		
		AniTextBlendObject.transform.position=new Vector3(0,0,0);
		AniTextBlendObject.transform.localScale=new Vector3(1,1,1);
		AniTextBlendObject.renderer.castShadows=false;
		AniTextBlendObject.renderer.receiveShadows=false;
		AniTextBlendObject.renderer.material=TextBlendObjectMat;
		AniTextBlendObject.renderer.enabled=true;
		
		AniMutilTextBlendObject.transform.position=new Vector3(0,0,0);
		AniMutilTextBlendObject.transform.localScale=new Vector3(1,1,1);
		AniMutilTextBlendObject.renderer.castShadows=false;
		AniMutilTextBlendObject.renderer.receiveShadows=false;
		AniMutilTextBlendObject.renderer.material=MutilTextBlendObjectMat;
		AniMutilTextBlendObject.renderer.enabled=true;
		
		AniOneTextBlendObject.transform.position=new Vector3(0,0,0);
		AniOneTextBlendObject.transform.localScale=new Vector3(1,1,1);
		AniOneTextBlendObject.renderer.castShadows=false;
		AniOneTextBlendObject.renderer.receiveShadows=false;
		AniOneTextBlendObject.renderer.material=OneTextBlendObjectMat;
		AniOneTextBlendObject.renderer.enabled=true;
	
		// Ground and water stay hidden until MakeObjectList activates the ground and
		// SetGroundTexture decides the water.
		GroundObject.SetActive(false);
		WaterObject.SetActive(false);
	}

	/*检查贴图资源是否有影响*/
	public bool CheckImageData(string ImageName, int ID)
	{
		// Returns false when ImageName matches the name already recorded for the slot, so the
		// caller can skip reloading. Otherwise it unloads the old asset, records the new name and
		// returns true. IDs 0-3 are the ground layers, 4 is the control map and 5 is the shared
		// object atlas. Any other ID changes nothing and returns true.
		switch(ID)
		{
			case 0 :
				if(PreLayer0Name.Equals(ImageName))
				{
					return false;
				}
				else
				{
					if(GroundLayer0!=null)
					{
						Resources.UnloadAsset(GroundLayer0);
						GroundLayer0=null;
					}
					PreLayer0Name=ImageName;
				}
				break;
			case 1 :
				if(PreLayer1Name.Equals(ImageName))
				{
					return false;
				}
				else
				{
					if(GroundLayer1!=null)
					{
						Resources.UnloadAsset(GroundLayer1);
						GroundLayer1=null;
					}
					PreLayer1Name=ImageName;
				}
				break;
			case 2 :
				if(PreLayer2Name.Equals(ImageName))
				{
					return false;
				}
				else
				{
					if(GroundLayer2!=null)
					{
						Resources.UnloadAsset(GroundLayer2);
						GroundLayer2=null;
					}
					PreLayer2Name=ImageName;
				}
				break;
			case 3 :
				if(PreLayer3Name.Equals(ImageName))
				{
					return false;
				}
				else
				{
					if(GroundLayer3!=null)
					{
						Resources.UnloadAsset(GroundLayer3);
						GroundLayer3=null;
					}
					PreLayer3Name=ImageName;
				}
				break;
			case 4 :
				if(PreControlName.Equals(ImageName))
				{
					return false;
				}
				else
				{
					if(GroundControl!=null)
					{
						Resources.UnloadAsset(GroundControl);
						GroundControl=null;
					}
					PreControlName=ImageName;
				}
				break;
			// For the atlas slot, all five object materials also lose their mainTexture, since
			// they all pointed at the unloaded ImageTextureMap. IsInitFinish then reports false
			// until LoadTexture supplies a new one.
			case 5 :
				if(PreDataName.Equals(ImageName))
				{
					return false;
				}
				else
				{
					if(ImageTextureMap!=null)
					{
						Resources.UnloadAsset(ImageTextureMap);
						ImageTextureMap=null;
						TextObjectMat.mainTexture=null;
						ShadowObjectMat.mainTexture=null;
						MutilTextBlendObjectMat.mainTexture=null;
						TextBlendObjectMat.mainTexture=null;
						OneTextBlendObjectMat.mainTexture=null;
					}
					PreDataName=ImageName;
				}
				break;
		}
		return true;
	}
	
	/*创建场景block数据*/
	public void CreateSceneBlock(float Radius)
	{
		// Drops the old grid before building the new one. Radius is truncated to an int and used
		// as the grid side.
		if(MapBlockObject!=null)
		{
			for(int i=0;i<MapBlockObject.Length;i++)
			{
				MapBlockObject[i]=null;
			}
			MapBlockObject=null;
			MapBlockSize=0;
		}
		// Example: Radius 64.7 gives MapBlockSize 64, 4096 tiles, covering world x/z from -64 to
		// 64.
		MapBlockSize=(int)Radius;
		MapBlockObject=new TileBlock[MapBlockSize*MapBlockSize];
		for(int i=0;i<MapBlockSize;i++)
		{
			for(int j=0;j<MapBlockSize;j++)
			{
				// i is the column (X) and j the row (Y), stored at j*size+i. Every tile starts as
				// TileAttrib.Stand until SetSceneBlock changes it.
				MapBlockObject[j*MapBlockSize+i]=new TileBlock(i, j, MapBlockSize, MapBlockSize, TileAttrib.Stand);
			}
		}
		// Any existing path finder is cleaned and dropped, so none stays tied to the discarded
		// grid; the caller must build a new one.
		if(Pather!=null)
		{
			Pather.Clean();
			Pather=null;
		}
	}
	
	/*更新场景block数据*/
	public void SetSceneBlock(int X, int Y, TileAttrib Attrib)
	{
		// Writes one tile's attribute. Coordinates outside 0..MapBlockSize-1, or a grid not yet
		// built, are ignored silently.
		if(MapBlockObject!=null&&MapBlockSize>0&&X<=MapBlockSize-1&&Y<=MapBlockSize-1&&X>=0&&Y>=0)
		{
			MapBlockObject[Y*MapBlockSize+X].Attrib=Attrib;
		}
	}
	
	/*贴图资源是否都加载完毕*/
	public bool IsInitFinish()
	{
		// Ready only when the control map, ground layers 0-2 and the object atlas are all present.
		// Layer 3, the water, is not required.
		if(GroundControl==null){ return false;}
		if(GroundLayer0==null){ return false;}
		if(GroundLayer1==null){ return false;}
		if(GroundLayer2==null){ return false;}
		if(TextObjectMat.mainTexture==null){ return false;}
		return true;
	}

	/*资源上传*/
	public void ResLoadTexture(Texture texturemap)
	{
		// Points all five object materials at one atlas texture. It has the same effect as
		// LoadTexture.
		TextObjectMat.mainTexture=texturemap;
		ShadowObjectMat.mainTexture=texturemap;
		MutilTextBlendObjectMat.mainTexture=texturemap;
		TextBlendObjectMat.mainTexture=texturemap;
		OneTextBlendObjectMat.mainTexture=texturemap;
	}

	/// <summary>
	/// Assigns the shared atlas to every object material. Static and animated holders both follow,
	/// since they share these materials.
	/// </summary>
	public void LoadTexture(Texture texture0)
	{
		TextObjectMat.mainTexture=texture0;
		ShadowObjectMat.mainTexture=texture0;
		MutilTextBlendObjectMat.mainTexture=texture0;
		TextBlendObjectMat.mainTexture=texture0;
		OneTextBlendObjectMat.mainTexture=texture0;
	}
	
	/*将已经读入的贴图数据设定到地面材质中，如果是模型就创建模型对象*/
	public void SetGroundTexture()
	{
		// Pushes the already loaded textures and tiling values into every ground and water
		// material, so a later detail or material switch needs no reload. The basic material gets
		// the snapshot texture rather than the layers.
		GroundLayerMatBasic.SetTexture("_Layer0",ScreenMapTexture);
		
		GroundLayerMat.SetTexture("_Layer0",GroundLayer0);
		GroundLayerMat.SetTexture("_Layer1",GroundLayer1);
		GroundLayerMat.SetTexture("_Layer2",GroundLayer2);
		GroundLayerMat.SetTexture("_Control",GroundControl);
		GroundLayerMat.SetFloat("_TileRepeat0",Layer0Rep);
		GroundLayerMat.SetFloat("_TileRepeat1",Layer1Rep);
		GroundLayerMat.SetFloat("_TileRepeat2",Layer2Rep);
		
		GroundBlendLayerMat.SetTexture("_Layer0",GroundLayer0);
		GroundBlendLayerMat.SetTexture("_Layer1",GroundLayer1);
		GroundBlendLayerMat.SetTexture("_Layer2",GroundLayer2);
		GroundBlendLayerMat.SetTexture("_Control",GroundControl);
		GroundBlendLayerMat.SetFloat("_TileRepeat0",Layer0Rep);
		GroundBlendLayerMat.SetFloat("_TileRepeat1",Layer1Rep);
		GroundBlendLayerMat.SetFloat("_TileRepeat2",Layer2Rep);
		
		GroundSingleLayerMat.SetTexture("_Control",GroundControl);
		
		GroundWaterLayerMat.SetFloat("_TileRepeat",Layer3Rep);
		GroundWaterLayerMat.SetFloat("_TileRepeat0",WaterMove);
		GroundWaterLayerMat.SetFloat("_TileScale0",WaterScale);
		GroundWaterLayerMat.SetTexture("_Layer",GroundLayer3);

		// Example: SceneZoom 100 scales the ±50 ground to ±5000. SceneWaterZoom 100 scales the
		// water by 200.
		GroundObject.transform.localScale=new Vector3(SceneZoom,SceneZoom,SceneZoom);
		WaterObject.transform.localScale=new Vector3(SceneWaterZoom*2,SceneWaterZoom*2,SceneWaterZoom*2);
		
		// This picks a full-detail material whatever LowLevelRun says. In low-detail mode,
		// GetWorldMap restores the basic material after capturing the snapshot.
		if(OnGroundSingleLayer)
		{
			GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundSingleLayerMat;
		}
		else if(OnGroundNoAlpha)
		{
			GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundLayerMat;
		}
		else
		{
			GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundBlendLayerMat;
		}
		if(OnGroundWaterLayer)
		{
			WaterObject.SetActive(true);
		}
		else
		{
			WaterObject.SetActive(false);
		}
	}
	
	/*更新水面流动效果*/
	public void UpdateWater()
	{
		// Advances the water scroll and pulse. It stops early when water is off or LoadMap reports
		// low details, leaving the last values in the material.
		if(!OnGroundWaterLayer){ return;}
		if(MonoSingleton<LoadMap>.ins.LowDetails){ return;}
		if(MapWaterSpeed>0)
		{
			// Scroll grows by 0.1 × MapWaterSpeed per second and wraps to 0 above 1. Example:
			// speed 2 at deltaTime 0.02 adds 0.004 per frame and wraps after about 250 frames,
			// about 5 seconds.
			WaterMove=WaterMove+Time.deltaTime*0.1f*MapWaterSpeed;
		}
		else
		{
			WaterMove=0;
		}
		if(WaterMove>1)
		{
			WaterMove=0;
		}
		if(MapWaterScale>0)
		{
			// Pulse is a sine of period 2π/0.1, about 62.8 s, with amplitude 0.3 × MapWaterScale.
			// Scale 1 swings between -0.3 and 0.3.
			WaterScale=Mathf.Sin(Time.time*0.1f)*0.3f*MapWaterScale;
		}
		else
		{
			WaterScale=0;
		}
		GroundWaterLayerMat.SetFloat("_TileRepeat0",WaterMove);
		GroundWaterLayerMat.SetFloat("_TileScale0",WaterScale);
	}
	
	/*生成模型的网格列表*/
	public void MakeObjectList()
	{
		// Builds the five static batch meshes from InstanceObjList, which must be non-null
		// whenever a count is positive. Each pass clears the mesh, allocates count×4 vertices,
		// count×6 indices and count×4 UVs, lets GenObjMesh fill quads in list order, then assigns
		// the arrays back. Buckets with a zero count are deactivated instead. Model entries are
		// instantiated under ModelObject on every call, so CleanModelObj must run between rebuilds
		// to avoid duplicates.
		int countID=0;
		GroundObject.SetActive(true);
		Mesh mesh;
		// The shadow pass walks every object regardless of blend type; GenObjMesh drops those with
		// Shadow == 0.
		mesh=ShadowObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(ShadowObjectCount>0)
		{
			ShadowObject.SetActive(true);
			// Vertices are assigned before triangles, so the all-zero index array refers only to
			// vertices that exist.
			mesh.vertices=new Vector3[ShadowObjectCount*4];
			mesh.triangles=new int[ShadowObjectCount*6];
			mesh.uv=new Vector2[ShadowObjectCount*4];
			countID=0;
			// Reading the arrays back returns copies. They are filled locally, and the mesh sees
			// the data only after the assignments below.
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				countID=GenObjMesh(true, countID, vertices, uv, triangles, InstanceObjList[i]);
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();	
		}
		else
		{
			ShadowObject.SetActive(false);
		}
		
		// Only CutOff objects go to this holder. The later passes take AlphaBlend, Mutil2X and
		// One, so each object lands in at most one colour bucket.
		mesh=TextObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(TextObjectCount>0)
		{
			TextObject.SetActive(true);
			mesh.vertices=new Vector3[TextObjectCount*4];
			mesh.triangles=new int[TextObjectCount*6];
			mesh.uv=new Vector2[TextObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.CutOff)
				{
					countID=GenObjMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();	
		}
		else
		{
			TextObject.SetActive(false);
		}

		mesh=TextBlendObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(TextBlendObjectCount>0)
		{
			TextBlendObject.SetActive(true);
			mesh.vertices=new Vector3[TextBlendObjectCount*4];
			mesh.triangles=new int[TextBlendObjectCount*6];
			mesh.uv=new Vector2[TextBlendObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.AlphaBlend)
				{
					countID=GenObjMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();
		}
		else
		{
			TextBlendObject.SetActive(false);
		}
		
		mesh=MutilTextBlendObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(MutilTextBlendObjectCount>0)
		{
			MutilTextBlendObject.SetActive(true);
			mesh.vertices=new Vector3[MutilTextBlendObjectCount*4];
			mesh.triangles=new int[MutilTextBlendObjectCount*6];
			mesh.uv=new Vector2[MutilTextBlendObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.Mutil2X)
				{
					countID=GenObjMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();	
		}
		else
		{
			MutilTextBlendObject.SetActive(false);
		}
		
		mesh=OneTextBlendObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(OneTextBlendObjectCount>0)
		{
			OneTextBlendObject.SetActive(true);
			mesh.vertices=new Vector3[OneTextBlendObjectCount*4];
			mesh.triangles=new int[OneTextBlendObjectCount*6];
			mesh.uv=new Vector2[OneTextBlendObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.One)
				{
					countID=GenObjMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();	
		}
		else
		{
			OneTextBlendObject.SetActive(false);
		}
	}
	
	/*生成动画对象的网格列表*/
	public void MakeAnimationObjectList()
	{
		// Same build pattern as MakeObjectList, but through GenObjAniMesh, so only animated
		// StandObject entries get quads. Building already advances each object's TimeAdd, since
		// GenObjAniMesh updates it on every call. Unlike MakeObjectList, this does not activate
		// the ground.
		int countID=0;
		Mesh mesh;
		mesh=AniTextObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(AniTextObjectCount>0)
		{
			AniTextObject.SetActive(true);
			mesh.vertices=new Vector3[AniTextObjectCount*4];
			mesh.triangles=new int[AniTextObjectCount*6];
			mesh.uv=new Vector2[AniTextObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.CutOff)
				{
					countID=GenObjAniMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices = vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();
		}
		else
		{
			AniTextObject.SetActive(false);
		}
		mesh=AniTextBlendObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(AniTextBlendObjectCount>0)
		{
			AniTextBlendObject.SetActive(true);
			mesh.vertices=new Vector3[AniTextBlendObjectCount*4];
			mesh.triangles=new int[AniTextBlendObjectCount*6];
			mesh.uv=new Vector2[AniTextBlendObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.AlphaBlend)
				{
					countID=GenObjAniMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices = vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();
		}
		else
		{
			AniTextBlendObject.SetActive(false);
		}
		
		mesh=AniMutilTextBlendObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(AniMutilTextBlendObjectCount>0)
		{
			AniMutilTextBlendObject.SetActive(true);
			mesh.vertices=new Vector3[AniMutilTextBlendObjectCount*4];
			mesh.triangles=new int[AniMutilTextBlendObjectCount*6];
			mesh.uv=new Vector2[AniMutilTextBlendObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.Mutil2X)
				{
					countID=GenObjAniMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices = vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();
		}
		else
		{
			AniMutilTextBlendObject.SetActive(false);
		}
		
		mesh=AniOneTextBlendObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(AniOneTextBlendObjectCount>0)
		{
			AniOneTextBlendObject.SetActive(true);
			mesh.vertices=new Vector3[AniOneTextBlendObjectCount*4];
			mesh.triangles=new int[AniOneTextBlendObjectCount*6];
			mesh.uv=new Vector2[AniOneTextBlendObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.One)
				{
					countID=GenObjAniMesh(false, countID, vertices, uv, triangles, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();
		}
		else
		{
			AniOneTextBlendObject.SetActive(false);
		}
		
		// Animated shadows are built last, from every list entry, and filtered inside
		// GenObjAniMesh by Shadow.
		mesh=AniShadowObject.GetComponent<MeshFilter>().mesh;
		mesh.Clear();
		if(AniShadowObjectCount>0)
		{
			AniShadowObject.SetActive(true);
			mesh.vertices=new Vector3[AniShadowObjectCount*4];
			mesh.triangles=new int[AniShadowObjectCount*6];
			mesh.uv=new Vector2[AniShadowObjectCount*4];
			countID=0;
			Vector3[] vertices=mesh.vertices;
			Vector2[] uv=mesh.uv;
			int[] triangles=mesh.triangles;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				countID=GenObjAniMesh(true, countID, vertices, uv, triangles, InstanceObjList[i]);
			}
			mesh.vertices =vertices;
			mesh.uv=uv;
			mesh.triangles=triangles;
			mesh.RecalculateBounds();
		}
		else
		{
			AniShadowObject.SetActive(false);
		}
	}
	
	/*动画对象动作处理*/
	public void AnimationObjectUpdate()
	{
		// Per-frame animation step. It recomputes only vertex positions of the animated buckets
		// and leaves UVs and triangles from MakeAnimationObjectList untouched. The counts and list
		// must be unchanged since that build, or the vertex arrays no longer match.
		int countID=0;
		Mesh mesh;
		if(AniTextObjectCount>0)
		{
			mesh=AniTextObject.GetComponent<MeshFilter>().mesh;
			countID=0;
			Vector3[] vertices=mesh.vertices;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.CutOff)
				{
					// Null uv and triangle arrays tell GenObjAniMesh to write positions only.
					countID=GenObjAniMesh(false, countID, vertices, null, null, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.RecalculateBounds();
		}
		if(AniTextBlendObjectCount>0)
		{
			mesh=AniTextBlendObject.GetComponent<MeshFilter>().mesh;
			countID=0;
			Vector3[] vertices=mesh.vertices;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.AlphaBlend)
				{
					countID=GenObjAniMesh(false, countID, vertices, null, null, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.RecalculateBounds();
		}
		if(AniMutilTextBlendObjectCount>0)
		{
			mesh=AniMutilTextBlendObject.GetComponent<MeshFilter>().mesh;
			countID=0;
			Vector3[] vertices=mesh.vertices;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.Mutil2X)
				{
					countID=GenObjAniMesh(false, countID, vertices, null, null, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.RecalculateBounds();
		}
		if(AniOneTextBlendObjectCount>0)
		{
			mesh=AniOneTextBlendObject.GetComponent<MeshFilter>().mesh;
			countID=0;
			Vector3[] vertices=mesh.vertices;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				if(InstanceObjList[i].Blend==BlendType.One)
				{
					countID=GenObjAniMesh(false, countID, vertices, null, null, InstanceObjList[i]);
				}
			}
			mesh.vertices =vertices;
			mesh.RecalculateBounds();
		}
		// TimeAdd advances on every GenObjAniMesh call. An object with a shadow is therefore
		// advanced once by its colour pass and again here in the same frame.
		if(AniShadowObjectCount>0)
		{
			mesh=AniShadowObject.GetComponent<MeshFilter>().mesh;
			countID=0;
			Vector3[] vertices=mesh.vertices;
			for(int i=0;i<InstanceObjList.Length;i++)
			{
				countID=GenObjAniMesh(true, countID, vertices, null, null, InstanceObjList[i]);
			}
			mesh.vertices =vertices;
			mesh.RecalculateBounds();
		}	
	}
	
	/*取得寻路节点数据*/
	public TileAttrib GetBlockAttrib(Vector3 CharactorPos)
	{
		// Maps a world x/z to its tile with cell = (coordinate + MapBlockSize) × 0.5, truncated.
		// The bounds test uses strict inequalities, so the grid edges themselves count as outside.
		if(MapBlockSize>0&&MapBlockObject!=null)
		{
			if(CharactorPos.x<(MapBlockSize*1)&&CharactorPos.z<(MapBlockSize*1)&&CharactorPos.x>(-MapBlockSize*1)&&CharactorPos.z>(-MapBlockSize*1))
			{
				// Example: MapBlockSize 64 and x = 10 give (74)*0.5 = 37. x = -63.5 gives 0.25,
				// which becomes column 0.
				int NodeX=(int)((CharactorPos.x+MapBlockSize)*0.5f);
				int NodeY=(int)((CharactorPos.z+MapBlockSize)*0.5f);
				return MapBlockObject[NodeY*MapBlockSize+NodeX].Attrib;
			}
		}
		// Positions outside the grid, or calls before a grid exists, report Block.
		return TileAttrib.Block;
	}
	
	/*取得寻路节点ID*/
	public int GetBlockID(Vector3 CharactorPos)
	{
		// Same mapping as GetBlockAttrib, returning the flat index Y*size+X instead, or -1 when
		// outside the grid or before one exists.
		if(MapBlockSize>0&&MapBlockObject!=null)
		{
			if(CharactorPos.x<(MapBlockSize*1)&&CharactorPos.z<(MapBlockSize*1)&&CharactorPos.x>(-MapBlockSize*1)&&CharactorPos.z>(-MapBlockSize*1))
			{
				int NodeX=(int)((CharactorPos.x+MapBlockSize)*0.5f);
				int NodeY=(int)((CharactorPos.z+MapBlockSize)*0.5f);
				return NodeY*MapBlockSize+NodeX;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the tile column and row as a Vector2. Outside the grid it returns (0,0), the same
	/// value as the corner tile.
	/// </summary>
	public Vector2 GetBlockXyID(Vector3 CharactorPos)
	{
		int NodeX=0;
		int NodeY=0;
		if(MapBlockSize>0&&MapBlockObject!=null)
		{
			if(CharactorPos.x<(MapBlockSize*1)&&CharactorPos.z<(MapBlockSize*1)&&CharactorPos.x>(-MapBlockSize*1)&&CharactorPos.z>(-MapBlockSize*1))
			{
				NodeX=(int)((CharactorPos.x+MapBlockSize)*0.5f);
				NodeY=(int)((CharactorPos.z+MapBlockSize)*0.5f);
			}
		}
		return new Vector2(NodeX,NodeY);
	}
	
	/// <summary>
	/// Inverse of GetBlockID: splits the index into column and row, then returns the cell centre as
	/// (x, z). MapBlockSize must be positive; with 0 the modulo throws DivideByZeroException.
	/// </summary>
	public Vector2 GetBlockPos(int ID)
	{
		int X=ID%MapBlockSize;
		int Y=(ID-X)/MapBlockSize;
		// Example: MapBlockSize 64, ID 130 gives X = 2 and Y = 2, so the centre is (2*2+1-64,
		// 2*2+1-64) = (-59, -59).
		return new Vector2(X*2.0f+1f-MapBlockSize*1,Y*2.0f+1-MapBlockSize*1);
	}
	
	/// <summary>
	/// Renders the ground, water and shadow holders from the main camera into ScreenMapTexture, the
	/// texture the basic low-detail ground material samples. The colour holders are hidden for the
	/// render and reactivated afterwards, whatever their earlier state.
	/// </summary>
	public void GetWorldMap()
	{
		Camera.main.targetTexture=ScreenMapTexture;
		TextObject.SetActive(false);
		TextBlendObject.SetActive(false);
		MutilTextBlendObject.SetActive(false);
		OneTextBlendObject.SetActive(false);
		AniTextObject.SetActive(false);
		AniTextBlendObject.SetActive(false);
		AniMutilTextBlendObject.SetActive(false);
		AniOneTextBlendObject.SetActive(false);
		
		// Full 0..1 UVs while capturing, so the snapshot covers the whole ground texture without
		// the 0.01 inset.
		GroundObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1), new Vector2(0, 0)};
		
		// In low-detail mode the ground is temporarily given its full layered material and water,
		// so the snapshot shows the real terrain rather than the previous snapshot.
		if(LowLevelRun)
		{
			if(OnGroundSingleLayer)
			{
				GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundSingleLayerMat;
			}
			else if(OnGroundNoAlpha)
			{
				GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundLayerMat;
			}
			else
			{
				GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundBlendLayerMat;
			}
			if(OnGroundWaterLayer)
			{
				WaterObject.SetActive(true);
			}
			else
			{
				WaterObject.SetActive(false);
			}
		}
		// Synchronous render into the target texture before the objects are reshown and the camera
		// is returned to the screen.
		Camera.main.Render();
		TextObject.SetActive(true);
		TextBlendObject.SetActive(true);
		MutilTextBlendObject.SetActive(true);
		OneTextBlendObject.SetActive(true);
		AniTextObject.SetActive(true);
		AniTextBlendObject.SetActive(true);
		AniMutilTextBlendObject.SetActive(true);
		AniOneTextBlendObject.SetActive(true);
		Camera.main.targetTexture=null;
		
		// After the capture, low-detail mode goes back to the snapshot material and hides shadows
		// and water. Full mode only restores the inset UVs.
		if(LowLevelRun)
		{
			ShadowObject.SetActive(false);
			AniShadowObject.SetActive(false);
			GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundLayerMatBasic;
			WaterObject.SetActive(false);
			// These basic-mode UVs run in a different corner order from the layered ones. Each
			// vertex gets the opposite v, so the snapshot is sampled flipped on that axis relative
			// to the layer materials.
			GroundObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {new Vector2(0.99f, 0.99f), new Vector2(0.99f, 0.01f), new Vector2(0.01f, 0.01f), new Vector2(0.01f, 0.99f)};
		}
		else
		{
			GroundObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {new Vector2(0.99f,0.01f), new Vector2(0.99f, 0.99f), new Vector2(0.01f, 0.99f), new Vector2(0.01f,0.01f)};
		}
	}
	
	/*切换SHADER渲染变化*/
	public void ChangeLowLevelRun(bool LowDetails0)
	{
		// Switches between detail modes using the state currently applied, and does nothing if the
		// mode is already active. Leaving low detail re-enables shadows only while the scene is
		// shown, and reapplies the ground material precedence and water flag. Entering low detail
		// hides shadows and water and switches to the snapshot material with its UVs.
		if(LowDetails0==LowLevelRun){ return;}
		if(LowLevelRun)
		{
			if(LevelShow)
			{
				ShadowObject.SetActive(true);
				AniShadowObject.SetActive(true);
			}
			if(OnGroundSingleLayer)
			{
				GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundSingleLayerMat;
			}
			else if(OnGroundNoAlpha)
			{
				GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundLayerMat;
			}
			else
			{
				GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundBlendLayerMat;
			}
			if(OnGroundWaterLayer)
			{
				WaterObject.SetActive(true);
			}
			else
			{
				WaterObject.SetActive(false);
			}
			GroundObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {new Vector2(0.99f,0.01f), new Vector2(0.99f, 0.99f), new Vector2(0.01f, 0.99f), new Vector2(0.01f,0.01f)};
		}
		else
		{
			ShadowObject.SetActive(false);
			AniShadowObject.SetActive(false);
			GroundObject.GetComponent<MeshRenderer>().renderer.material=GroundLayerMatBasic;
			WaterObject.SetActive(false);
			GroundObject.GetComponent<MeshFilter>().mesh.uv = new Vector2[] {new Vector2(0.99f, 0.99f), new Vector2(0.99f, 0.01f), new Vector2(0.01f, 0.01f), new Vector2(0.01f, 0.99f)};
		}
		// Record the new mode only after the switch, because the branch above depends on the old
		// value.
		LowLevelRun=LowDetails0;
	}
	
	/// <summary>
	/// Hides or shows the whole map. On show, shadows and water come back only outside low-detail
	/// mode, and water only if the map has a water layer. Colour holders are activated even if
	/// their bucket count is zero.
	/// </summary>
	public void ChangeLevelShow(bool SceneShow)
	{
		if(LevelShow==SceneShow){ return;}
		if(LevelShow)
		{
			TextObject.SetActive(false);
			ShadowObject.SetActive(false);
			TextBlendObject.SetActive(false);
			MutilTextBlendObject.SetActive(false);
			OneTextBlendObject.SetActive(false);
			AniTextObject.SetActive(false);
			AniShadowObject.SetActive(false);
			AniTextBlendObject.SetActive(false);
			AniMutilTextBlendObject.SetActive(false);
			AniOneTextBlendObject.SetActive(false);
			GroundObject.SetActive(false);
			WaterObject.SetActive(false);
		}
		else
		{
			TextObject.SetActive(true);
			TextBlendObject.SetActive(true);
			MutilTextBlendObject.SetActive(true);
			OneTextBlendObject.SetActive(true);
			AniTextObject.SetActive(true);
			AniTextBlendObject.SetActive(true);
			AniMutilTextBlendObject.SetActive(true);
			AniOneTextBlendObject.SetActive(true);
			GroundObject.SetActive(true);
			if(!LowLevelRun)
			{
				ShadowObject.SetActive(true);
				AniShadowObject.SetActive(true);
				if(OnGroundWaterLayer)
				{
					WaterObject.SetActive(true);
				}
			}
		}
		// Stored after the switch so the early return above can tell repeated calls apart.
		LevelShow=SceneShow;
	}
	
	/// <summary>
	/// Destroys the instantiated models and their parent, then clears ModelObject. It must be
	/// reassigned before the next MakeObjectList that needs it.
	/// </summary>
	public void CleanModelObj()
	{
		if(ModelObject!=null)
		{
			// Destroy takes effect later in the frame, so childCount stays constant and every
			// child is reached by this index loop.
			for(int i=0;i<ModelObject.transform.childCount;i++)
			{
				GameObject Obj=ModelObject.transform.GetChild(i).gameObject;
				GameObject.Destroy(Obj);
				Obj=null;
			}
			GameObject.Destroy(ModelObject);
			ModelObject=null;
		}
	}
	
	/// <summary>
	/// Writes the quad at slot countID into the given arrays and returns the next free slot.
	/// Skipped objects return countID unchanged, so accepted objects pack densely. Characters,
	/// items, animated and hidden objects are skipped; in shadow mode so is any object with Shadow
	/// == 0. Sizes scale with ObjectXSize, ObjectYSize and ZoomSize around Position.
	/// </summary>
	public int GenObjMesh(bool ShadowObj, int countID, Vector3[] vertices, Vector2[] uv, int[] triangles, MapSrcObject SourceObj)
	{
		// Character and item types never become static quads.
		if(SourceObj.Type==ObjType.MainPlayer||SourceObj.Type==ObjType.OtherPlayer||SourceObj.Type==ObjType.NpcObject
			||SourceObj.Type==ObjType.PetObject||SourceObj.Type==ObjType.ItemObject||SourceObj.Type==ObjType.EnemyObject
				||SourceObj.Type==ObjType.BossObject||SourceObj.Type==ObjType.SBossObject)
		{
			return countID;
		}
		else
		{
			// Animated non-character objects are left to GenObjAniMesh.
			if(SourceObj.ObjAni==1)
			{
				return countID;
			}
		}
		if(SourceObj.HideSelf==1){ return countID;}
		if(ShadowObj)
		{
			if(SourceObj.Shadow==0){ return countID;}
		}
		if(!ShadowObj)
		{
			// Flat ground decal 0.01 above the position. Half-extents are XSize×0.015×Zoom on x
			// and YSize×0.015×Zoom on z; for example, XSize 100 at Zoom 1 gives ±1.5.
			if(SourceObj.Type==ObjType.PanelObject||SourceObj.Type==ObjType.DoorObject)
			{
				vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, 0.01f+SourceObj.Position.y, SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, 0.01f+SourceObj.Position.y, -SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, 0.01f+SourceObj.Position.y, -SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, 0.01f+SourceObj.Position.y, SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
			}
			else if(SourceObj.Type==ObjType.HPanelObject)
			{
				// Upright quad in the x/y plane: ±XSize×0.015×Zoom wide, from 0.01 below the
				// position up to YSize×0.03×Zoom.
				vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.03f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+SourceObj.Position.y, SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+SourceObj.Position.y, SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.03f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.Position.z);
			}
			else if(SourceObj.Type==ObjType.VPanelObject)
			{
				// Same upright quad turned into the z/y plane, with the width along z instead of
				// x.
				vertices[countID*4]=new Vector3(SourceObj.Position.x, SourceObj.ObjectYSize*0.03f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.Position.x, -0.01f+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(SourceObj.Position.x, -0.01f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(SourceObj.Position.x, SourceObj.ObjectYSize*0.03f*SourceObj.ZoomSize+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
			}
			else if(SourceObj.Type==ObjType.ModelObject)
			{
				// A model entry with a valid child index becomes a billboard quad only when that
				// child has no MeshRenderer; otherwise the child is cloned as a real mesh.
				if(SceneModelSrc!=null&&SourceObj.ModelID!=-1&&SourceObj.ModelID<SceneModelSrc.transform.childCount)
				{
					if(SceneModelSrc.transform.GetChild(SourceObj.ModelID).GetComponent<MeshRenderer>()==null)
					{
					vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x,  -0.01f+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					}
					else
					{
						// The clone is placed at the object's position with uniform ZoomSize
						// scale, tilted -90 degrees on x and turned 90 degrees on y when mirrored.
						GameObject obj=((GameObject)(GameObject.Instantiate(SceneModelSrc.transform.GetChild(SourceObj.ModelID).gameObject)));
						obj.name="ModelObjectSub";
						obj.transform.position=SourceObj.Position;
						obj.transform.localScale=new Vector3(SourceObj.ZoomSize, SourceObj.ZoomSize, SourceObj.ZoomSize);
						if(SourceObj.Mirror==1)
						{
							obj.transform.localEulerAngles=new Vector3(-90,90,0);
						}
						else
						{
							obj.transform.localEulerAngles=new Vector3(-90,0,0);
						}
						// Parented under ModelObject, which must be non-null here. Returning
						// countID unchanged means the clone uses no quad slot.
						obj.transform.parent=ModelObject.transform;
						return countID;
					}
				}
				else
				{
				vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x,  -0.01f+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				}
			}
			else
			{
				// Default standing billboard: the base runs diagonally along x = z, and the top is
				// raised and sheared. Example, with XSize 100, YSize 200, Zoom 1 at the origin:
				// corners are (-1.5, 6.9, 4.5), (1.5, -0.01, 1.5), (-1.5, -0.01, -1.5) and (-4.5,
				// 6.9, 1.5).
				vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x,  -0.01f+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
			}
		}
		else
		{
			// Shadow quad lying 0.03 above the position, skewed toward -x and stretched along +z.
			// With XSize 100, YSize 200 and Zoom 1, corners are (-0.5, 0.03, 9.2), (1.0, 0.03,
			// 1.2), (-2.0, 0.03, -0.5) and (-3.5, 0.03, 7.5).
			vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.Position.z);
			vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.Position.z);
			vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.z);
			vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.Position.z);
		}
		// Mirroring swaps the start and end u coordinates within the atlas rectangle SX..EX by
		// SY..EY, flipping the image horizontally.
		if(SourceObj.Mirror==1)
		{
			uv[countID*4]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectSY);
			uv[countID*4+1]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectEY);
			uv[countID*4+2]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectEY);
			uv[countID*4+3]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectSY);
		}
		else
		{
			uv[countID*4]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectSY);
			uv[countID*4+1]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectEY);
			uv[countID*4+2]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectEY);
			uv[countID*4+3]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectSY);
		}
		// Two triangles per quad, 0-1-2 and 2-3-0, offset by 4 vertices per slot. Slot 3, for
		// example, uses indices 12-13-14 and 14-15-12.
		triangles[countID*6]=countID*4;
		triangles[countID*6+1]=countID*4+1;
		triangles[countID*6+2]=countID*4+2;
		triangles[countID*6+3]=countID*4+2;
		triangles[countID*6+4]=countID*4+3;
		triangles[countID*6+5]=countID*4;
		countID=countID+1;
		return countID;
	}
	
	/// <summary>
	/// Animated counterpart of GenObjMesh, accepting only visible StandObject entries with ObjAni
	/// == 1. Each call first advances the object's TimeAdd, then offsets vertices by it. Null uv or
	/// triangle arrays are skipped, so the per-frame update rewrites positions only.
	/// </summary>
	public int GenObjAniMesh(bool ShadowObj, int countID, Vector3[] vertices, Vector2[] uv, int[] triangles, MapSrcObject SourceObj)
	{
		if(SourceObj.ObjAni!=1){ return countID;}
		if(SourceObj.Type!=ObjType.StandObject){ return countID;}
		if(SourceObj.HideSelf==1){ return countID;}
		if(ShadowObj)
		{
			if(SourceObj.Shadow==0){ return countID;}
		}
		// Around mode ties the offset to absolute time: sin(time × MoveSpeed) × AniCycle, swinging
		// between -AniCycle and +AniCycle.
		if(SourceObj.Around==1)
		{
			SourceObj.TimeAdd=Mathf.Sin(Time.time*SourceObj.MoveSpeed)*SourceObj.AniCycle;
		}
		else
		{
			// Otherwise the offset grows by MoveSpeed per second and, once above AniCycle, is
			// negated. Example: AniCycle 0.5 and TimeAdd 0.52 give -0.52, which then climbs back
			// through 0, repeating between about -AniCycle and AniCycle.
			SourceObj.TimeAdd=SourceObj.TimeAdd+Time.deltaTime*SourceObj.MoveSpeed;
			if(SourceObj.TimeAdd>SourceObj.AniCycle)
			{
				SourceObj.TimeAdd=-SourceObj.TimeAdd;
			}
		}
		if(!ShadowObj)
		{
			// AniMove 0 sways the two top corners by TimeAdd on both x and z while the base stays
			// fixed.
			if(SourceObj.AniMove==0)
			{
				vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x,  -0.01f+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.z);
			}
			else
			{
				// AniRotate 0 slides the whole quad along x by TimeAdd.
				if(SourceObj.AniRotate==0)
				{
					vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x,  -0.01f+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, -0.01f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				}
				else
				{
					// Otherwise the whole quad bobs upward by |TimeAdd|, so it never sinks below
					// its rest height.
					vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+(Mathf.Abs(SourceObj.TimeAdd))+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x,  -0.01f+(Mathf.Abs(SourceObj.TimeAdd))+SourceObj.Position.y, SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, -0.01f+(Mathf.Abs(SourceObj.TimeAdd))+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.x, SourceObj.ObjectYSize*0.0345f*SourceObj.ZoomSize+(Mathf.Abs(SourceObj.TimeAdd))+SourceObj.Position.y, -SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.015f*SourceObj.ZoomSize+SourceObj.Position.z);
				}
			}
		}
		else
		{
			// Shadow counterparts: AniMove 0 moves the two far corners with the sway, and
			// AniRotate 0 slides the whole shadow along x. A bobbing object keeps a still shadow.
			if(SourceObj.AniMove==0)
			{
				vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.z);
				vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.z);
				vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.z);
			}
			else
			{
				if(SourceObj.AniRotate==0)
				{
					vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.TimeAdd+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.Position.z);
				}
				else
				{
					vertices[countID*4]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+1]=new Vector3(SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, SourceObj.ObjectXSize*0.012f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+2]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.Position.z);
					vertices[countID*4+3]=new Vector3(-SourceObj.ObjectXSize*0.015f*SourceObj.ZoomSize-SourceObj.ObjectXSize*0.02f*SourceObj.ZoomSize+SourceObj.Position.x, 0.03f+SourceObj.Position.y, -SourceObj.ObjectXSize*0.005f*SourceObj.ZoomSize+SourceObj.ObjectYSize*0.04f*SourceObj.ZoomSize+SourceObj.Position.z);
				}
			}
		}
		// UVs are written only during the initial build; the per-frame update passes null and
		// keeps the existing ones.
		if(uv!=null)
		{
			if(SourceObj.Mirror==1)
			{
				uv[countID*4]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectSY);
				uv[countID*4+1]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectEY);
				uv[countID*4+2]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectEY);
				uv[countID*4+3]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectSY);
			}
			else
			{
				uv[countID*4]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectSY);
				uv[countID*4+1]=new Vector2(SourceObj.ObjectEX,SourceObj.ObjectEY);
				uv[countID*4+2]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectEY);
				uv[countID*4+3]=new Vector2(SourceObj.ObjectSX,SourceObj.ObjectSY);
			}
		}
		if(triangles!=null)
		{
		triangles[countID*6]=countID*4;
		triangles[countID*6+1]=countID*4+1;
		triangles[countID*6+2]=countID*4+2;
		triangles[countID*6+3]=countID*4+2;
		triangles[countID*6+4]=countID*4+3;
		triangles[countID*6+5]=countID*4;
		}
		// Every accepted object takes exactly one slot, the same rule the Ani counts must match.
		countID=countID+1;
		return countID;
	}
}
