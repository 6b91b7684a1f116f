/*
 * Draws a minimap from two meshes. The first is a square quad on this object whose material takes
 * a render texture in _Layer0 and a panel texture in _Layer1. The second is a mesh on a sibling
 * object holding up to MaxPoint small quads that mark nearby characters. Awake builds both meshes
 * and the slot list. Each UpdateAll call then finds the main player in the shared CharactorList
 * and shifts the quad's second UV set so the map window follows the player. It then places and
 * textures one marker per qualifying character within 18 units.
 */
using UnityEngine;


[AddComponentMenu("OurGame/UIScript/MiniMap")] 
public class MiniMap : MonoBehaviour {
	
	private Material		MiniMapMat;
	private Material		PointMat;
	private Material		PanelMat;
	private MeshRenderer	meshRender;
	private Mesh			mesh;
	
	private GameObject 		PanelObject;
	private MeshRenderer	PanelmeshRender;
	private Mesh			Panelmesh;
	
	private GameObject 		PointObject;
	private MeshRenderer	PointmeshRender;
	private Mesh			Pointmesh;
	
	/// <summary>
	/// Number of marker slots; the point mesh holds four vertices and six triangle indices per
	/// slot, so this caps how many characters are marked.
	/// </summary>
	private int MaxPoint=10;
	/// <summary>
	/// Per slot, the CharactorList index of the character drawn there; Awake sets every entry to
	/// -1, and UpdateAll reads only the first num entries it filled.
	/// </summary>
	private int[] List;
	
	void Awake(){
		MiniMapMat    = new Material(Shader.Find("Custom/MiniMapShader"));
        MiniMapMat.SetTexture("_Layer1", Resources.Load("SceneRes/UiTexture/MiniMapPanel") as Texture);
		PointMat = new Material(Shader.Find("Custom/MapBlend"));
        PointMat.SetTexture("_MainTex", Resources.Load("SceneRes/UiTexture/MapPoint") as Texture);
		
		mesh = gameObject.AddComponent<MeshFilter>().mesh;
		meshRender = gameObject.AddComponent<MeshRenderer>();
		
		// A 200 by 200 unit square whose corners run clockwise from top right; the triangles 0,1,2
		// and 2,3,0 cover it.
		mesh.vertices = new Vector3[4]{
				new Vector3(100f,100f,0f),
			   new Vector3(100f,-100f,0f),
			   new Vector3(-100f,-100f,0f),
			   new Vector3(-100f,100f,0f)};
		
		mesh.triangles = new int[] {0,1,2,2,3,0};
		
		mesh.uv = new Vector2[]{
				new Vector2(1f,1f),
			   new Vector2(1f,0f),
			   new Vector2(0f,0f),
			   new Vector2(0f,1f)};
		// The second UV set starts as the full 0 to 1 range; UpdateAll replaces it each call with
		// a window around the player, while the first set stays fixed.
		mesh.uv1 = new Vector2[]{
				new Vector2(1f,1f),
			   new Vector2(1f,0f),
			   new Vector2(0f,0f),
			   new Vector2(0f,1f)};
		meshRender.castShadows = false;
		meshRender.receiveShadows = false;
		renderer.material = MiniMapMat;
		renderer.enabled = true;
		
		PointObject = new GameObject("MiniPoint");
		PointObject.layer = 11;
		PointObject.transform.position=gameObject.transform.position;
		PointObject.transform.parent=gameObject.transform.parent;
		PointObject.transform.localScale=new Vector3(1,1,1);

		Pointmesh = PointObject.AddComponent<MeshFilter>().mesh;
		PointmeshRender = PointObject.AddComponent<MeshRenderer>();
		PointmeshRender.castShadows = false;
		PointmeshRender.receiveShadows = false;
		PointmeshRender.renderer.material = PointMat;
		PointmeshRender.renderer.enabled = true;
		
		// Mesh arrays are sized, read back as copies, filled, then assigned again, since editing a
		// returned array alone does not change the mesh.
		Pointmesh.vertices = new Vector3[MaxPoint*4];
		Pointmesh.triangles = new int[MaxPoint*6];
		Pointmesh.uv = new Vector2[MaxPoint*4];		
		Vector3[] vertices = Pointmesh.vertices;
		Vector2[] uvs = Pointmesh.uv;
		int[] triangles = Pointmesh.triangles;
		for(int i=0;i<MaxPoint;i++){
			vertices[i*4] = new Vector3(0,0,-1);
			vertices[i*4+1] = new Vector3(0,0,-1);
			vertices[i*4+2] = new Vector3(0,0,-1);
			vertices[i*4+3] = new Vector3(0,0,-1);
			uvs[i*4] = new Vector2(0.25f,1f);
			uvs[i*4+1] = new Vector2(0.25f,0f);
			uvs[i*4+2] = new Vector2(0f,0f);
			uvs[i*4+3] = new Vector2(0f,1f);
			// Slot i uses vertices 4i to 4i+3 and indices 6i to 6i+5, two triangles sharing the
			// diagonal from 4i+2 to 4i; for example, slot 2 uses vertices 8 to 11. Every slot
			// starts collapsed to (0,0,-1), so it draws nothing until placed.
			triangles[i*6] = i*4;
			triangles[i*6+1] = i*4+1;
			triangles[i*6+2] = i*4+2;
			triangles[i*6+3] = i*4+2;
			triangles[i*6+4] = i*4+3;
			triangles[i*6+5] = i*4;
		}
		Pointmesh.vertices = vertices;
		Pointmesh.uv = uvs;
		Pointmesh.triangles = triangles;
		
		Pointmesh.RecalculateBounds();
		List = new int[MaxPoint];
		for(int i=0;i<MaxPoint;i++){
			List[i]=-1;
		}
	}
		
	/// <summary>
	/// Puts the given render texture in the _Layer0 slot of this object's material; the panel
	/// texture set in Awake stays in _Layer1.
	/// </summary>
	public void SetMiniMapTexture(RenderTexture Tex){
		renderer.material.SetTexture("_Layer0", Tex);
	}
	
	public void UpdateAll(float MapSize){
		
		// If no live main player is found, the position stays at the origin and both the map and
		// markers centre there.
		Vector3 PlayerPos = new Vector3(0,0,0);
		
		for(int i=0;i<Singleton<CharactorList>.ins.MaxCharactor;i++){
			if(Singleton<CharactorList>.ins.SpriteList[i].live&&Singleton<CharactorList>.ins.SpriteList[i].Type == ObjType.MainPlayer){
				PlayerPos = Singleton<CharactorList>.ins.SpriteList[i].SpriteObject.transform.position;
				break;
			}
		}
		// The map covers a world half-extent of MapSize times 70, and Range is the UV half-width
		// of a 10 unit window. With MapSize 1, CardMapSize is 70 and Range is about 0.143; a
		// player at x 35 gives NewU (35+70)/140 = 0.75, so the window spans u 0.607 to 0.893.
		float CardMapSize = MapSize*70;
		float Range = 10/CardMapSize;
		float NewU= (PlayerPos.x+CardMapSize)/(CardMapSize*2);
		float NewV= (PlayerPos.z+CardMapSize)/(CardMapSize*2);
		mesh.uv1 = new Vector2[]{
				new Vector2(NewU+Range,NewV+Range),
				new Vector2(NewU+Range,NewV-Range),
				new Vector2(NewU-Range,NewV-Range),
				new Vector2(NewU-Range,NewV+Range)};
		
		int num=0;
		float dis=0;
		// Collects indices of live characters with Hp above zero, a sprite object, and a type
		// other than animation or shoot objects that lie within 18 units of the player. The main
		// player qualifies at distance zero. The loop stops once MaxPoint slots are filled.
		for(int i=0;i<Singleton<CharactorList>.ins.MaxCharactor;i++){
			if(Singleton<CharactorList>.ins.SpriteList[i].live)
			{
				if(Singleton<CharactorList>.ins.SpriteList[i].Hp <= 0){
					continue;
				}
				if(Singleton<CharactorList>.ins.SpriteList[i].Hp <= 0){
					continue;
				}
				if(Singleton<CharactorList>.ins.SpriteList[i].Type == ObjType.AniMationObject){
					continue;
				}
				if(Singleton<CharactorList>.ins.SpriteList[i].Type == ObjType.ShootObject){
					continue;
				}
				if(Singleton<CharactorList>.ins.SpriteList[i].SpriteObject == null){
					continue;
				}
					
				dis = Vector3.Distance(Singleton<CharactorList>.ins.SpriteList[i].SpriteObject.transform.position,PlayerPos);
				if(dis <18)
				{
						List[num]=i;
						num++;
				}	
			}
			if(num == MaxPoint){
				break;
			}
		}
		// With no candidates, the call returns before touching the point mesh, so markers from the
		// previous call stay where they were.
		if(num==0){
			return;
		}
		
		Vector3[] vertices = Pointmesh.vertices;
		Vector2[] uvs = Pointmesh.uv;
		// From here, Range is the marker scale: each world unit of offset from the player becomes
		// 5 minimap units. An enemy 4 units east sits at x 20, and the 18 unit pick radius reaches
		// 90 of the quad's 100 unit half-width.
		Range = 5;
		for(int i=0;i<MaxPoint;i++){
			// Filled slots are checked for live again; unused or no-longer-live slots collapse
			// back to (0,0,-1).
			if(i<num&&Singleton<CharactorList>.ins.SpriteList[List[i]].live){
				
				// Quad half-size depends on type: 12 for town, boss, SBoss and main player; 10 for
				// door, NPC, enemy and other players; 8 for anything else, such as items or pets.
				if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.TownObject || 
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.BossObject  ||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.SBossObject ||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.MainPlayer){
						vertices[i*4] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range+12,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range+12,-1);
						vertices[i*4+1] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range+12,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range-12,-1);
						vertices[i*4+2] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range-12,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range-12,-1);
						vertices[i*4+3] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range-12,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range+12,-1);
					}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.DoorObject || 
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.NpcObject ||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.EnemyObject ||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.OtherPlayer){
						vertices[i*4] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range+10,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range+10,-1);
						vertices[i*4+1] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range+10,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range-10,-1);
						vertices[i*4+2] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range-10,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range-10,-1);
						vertices[i*4+3] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range-10,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range+10,-1);
						}else{
						vertices[i*4] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range+8,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range+8,-1);
						vertices[i*4+1] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range+8,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range-8,-1);
						vertices[i*4+2] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range-8,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range-8,-1);
						vertices[i*4+3] = new Vector3((Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.x-PlayerPos.x)*Range-8,
					                         (Singleton<CharactorList>.ins.SpriteList[List[i]].SpriteObject.transform.position.z-PlayerPos.z)*Range+8,-1);
					}
				// UVs pick a strip one eighth of the texture wide for each type. The main player
				// uses 0 to 0.125, other players 0.125 to 0.25, town and door 0.25 to 0.375, pets
				// 0.375 to 0.5, enemies 0.5 to 0.625, NPCs 0.625 to 0.75, items and collects 0.75
				// to 0.875, and bosses 0.875 to 1. A type not listed keeps the UVs the slot
				// already held.
				if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.EnemyObject){
						uvs[i*4] = new Vector2(0.625f,1f);
						uvs[i*4+1] = new Vector2(0.625f,0f);
						uvs[i*4+2] = new Vector2(0.5f,0f);
						uvs[i*4+3] = new Vector2(0.5f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.BossObject  ||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.SBossObject){
						uvs[i*4] = new Vector2(1f,1f);
						uvs[i*4+1] = new Vector2(1f,0f);
						uvs[i*4+2] = new Vector2(0.875f,0f);
						uvs[i*4+3] = new Vector2(0.875f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.NpcObject){
						uvs[i*4] = new Vector2(0.750f,1f);
						uvs[i*4+1] = new Vector2(0.750f,0f);
						uvs[i*4+2] = new Vector2(0.625f,0f);
						uvs[i*4+3] = new Vector2(0.625f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.ItemObject 			||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.CollectObject				){
						uvs[i*4] = new Vector2(0.875f,1f);
						uvs[i*4+1] = new Vector2(0.875f,0f);
						uvs[i*4+2] = new Vector2(0.75f,0f);
						uvs[i*4+3] = new Vector2(0.75f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.TownObject 			||
					Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.DoorObject				){
						uvs[i*4] = new Vector2(0.375f,1f);
						uvs[i*4+1] = new Vector2(0.375f,0f);
						uvs[i*4+2] = new Vector2(0.25f,0f);
						uvs[i*4+3] = new Vector2(0.25f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.PetObject){
						uvs[i*4] = new Vector2(0.5f,1f);
						uvs[i*4+1] = new Vector2(0.5f,0f);
						uvs[i*4+2] = new Vector2(0.375f,0f);
						uvs[i*4+3] = new Vector2(0.375f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.MainPlayer){
						uvs[i*4] = new Vector2(0.125f,1f);
						uvs[i*4+1] = new Vector2(0.125f,0f);
						uvs[i*4+2] = new Vector2(0f,0f);
						uvs[i*4+3] = new Vector2(0f,1f);
				}else if(Singleton<CharactorList>.ins.SpriteList[List[i]].Type == ObjType.OtherPlayer){
						uvs[i*4] = new Vector2(0.25f,1f);
						uvs[i*4+1] = new Vector2(0.25f,0f);
						uvs[i*4+2] = new Vector2(0.125f,0f);
						uvs[i*4+3] = new Vector2(0.125f,1f);
				}
			}else{
				vertices[i*4] = new Vector3(0,0,-1);
				vertices[i*4+1] = new Vector3(0,0,-1);
				vertices[i*4+2] = new Vector3(0,0,-1);
				vertices[i*4+3] = new Vector3(0,0,-1);
	
			}
		}
		Pointmesh.vertices = vertices;
		Pointmesh.uv = uvs;
		
	}
	
}
