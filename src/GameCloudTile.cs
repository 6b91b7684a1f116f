/*
 * Builds one mesh of translucent quads, one quad for each map block whose Attrib is not Block, and
 * fades them near the main player. The constructor and Reset write geometry, colours, UVs and
 * triangles. UpdateTile runs on a timer: it lowers each nearby block's ArrivedLight and uses that
 * value for the quad's alpha. All three walk the blocks in the same i, j order and skip the same
 * Block tiles. So a quad's index Count lines up with its block only while the set of Block tiles
 * matches the one the mesh was built from.
 */
using System;
using UnityEngine;

public class GameCloudTile
{
	/// <summary>
	/// GameObject that holds the generated MeshFilter and MeshRenderer; its material comes from
	/// LoadMap's TileShadowMat.
	/// </summary>
	private GameObject TileObj;
	/// <summary>
	/// Frame time gathered since the last UpdateTile pass, in seconds.
	/// </summary>
	private float OverTimes;
	/// <summary>
	/// Cached main-player sprite. After it is found once it is never searched for again.
	/// </summary>
	private AniSprite MainSprite;

	public GameCloudTile()
	{
		TileObj = new GameObject();
		TileObj.name = "TileObj";
		TileObj.hideFlags = LoadMap.MAP_GO_HIDE_FLAG;
		Mesh mesh = (TileObj.AddComponent (typeof(MeshFilter)) as MeshFilter).mesh;
		MeshRenderer meshrender = TileObj.AddComponent (typeof(MeshRenderer)) as MeshRenderer;
		meshrender.castShadows = false;
		meshrender.receiveShadows = false;
		TileObj.renderer.enabled = true;
		meshrender.material = MonoSingleton<LoadMap>.ins.MapEditorStruct.TileShadowMat;
		TileObj.transform.localScale = new Vector3(1, 1, 1);
		
		// First pass counts the non-Block blocks only, so the arrays can be sized to exactly four
		// vertices and six triangle indices per quad.
		int Count = 0;
		for (int i = 0; i < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; i ++)
		{
			for (int j = 0; j < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; j ++)
			{
				// Blocks are stored row by row with j as the row: the block at column i, row j is
				// at j * MapBlockSize + i.
				if(MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].Attrib.Equals(TileAttrib.Block))
				{
					
				}
				else
				{
					Count++;
				}
			}
		}
		
		mesh.vertices = new Vector3[Count * 4];
		mesh.uv = new Vector2[Count * 4];
		mesh.colors = new Color[Count * 4];
		// Count * 4 + Count * 2 equals Count * 6, the triangle indices that two triangles per quad
		// need.
		mesh.triangles = new int[Count * 4 + Count * 2];
		// Mesh properties return copies, so the copies are filled here and then assigned back
		// after the loop.
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv = mesh.uv;
		Color[] color = mesh.colors;
		int[] triangles = mesh.triangles;
		
		Count = 0;
		float Size = 1;
		float Blend = 1f;
		for (int i = 0; i < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; i ++)
		{
			for (int j = 0; j < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; j ++)
			{
				if(MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].Attrib.Equals(TileAttrib.Block))
				{
					continue;
				}
				
				// OffsetSize scales the quad and OffsetBlend scales its alpha. For example, with
				// MapBlockSize 20, i = j = 0 and Size 1, the centre is (-10, 10, -30). Vertex 0 is
				// (-9, 12.3, -27), vertex 1 is (-8, 10, -28), vertex 2 is (-12, 10, -32) and
				// vertex 3 is (-13, 12.3, -31). That makes a quad tilted upward on the side of
				// vertices 0 and 3.
				Size = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].OffsetSize;
				Blend = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].OffsetBlend;
				//Vertices
				vertices[Count * 4] = new Vector3(2 * Size - Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                  (2.3f) * Size + 10,
				                                  2 * Size + Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 1] = new Vector3(2 * Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      10,
				                                      2 * Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 2] = new Vector3(-2 * Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      10,
				                                      -2 * Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 3] = new Vector3(-2 * Size - Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      (2.3f) * Size + 10,
				                                      -2 * Size + Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				//Vcloor
				color[Count * 4] = new Color(1f, 1f, 1f, 0.8f * Blend);
				// The starting alpha is 0.8 times OffsetBlend, the same on all four corners.
				color[Count * 4 + 1] = new Color(1f, 1f, 1f, 0.8f * Blend);
				color[Count * 4 + 2] = new Color(1f, 1f, 1f, 0.8f * Blend);
				color[Count * 4 + 3] = new Color(1f, 1f, 1f, 0.8f * Blend);  
				//UV
				uv[Count * 4] = new Vector2(1f, 0f);
				// UVs map the whole texture onto each quad, with U = 1 on the first two corners
				// and U = 0 on the last two.
				uv[Count * 4 + 1] = new Vector2(1f, 1f);
				uv[Count * 4 + 2] = new Vector2(0f, 1f);	
				uv[Count * 4 + 3] = new Vector2(0f, 0f);
				
				// Two triangles, 0-1-2 and 2-3-0, share the quad's diagonal from corner 0 to
				// corner 2.
				triangles[Count * 6] = Count * 4;
				triangles[Count * 6 + 1] = Count * 4 + 1;
				triangles[Count * 6 + 2] = Count * 4 + 2;
				triangles[Count * 6 + 3] = Count * 4 + 2;
				triangles[Count * 6 + 4] = Count * 4 + 3;
				triangles[Count * 6 + 5] = Count * 4;
				
				Count++;
			}
		}
		
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.colors = color;
		// Bounds are recomputed because the vertices were replaced.
		mesh.RecalculateBounds();
	}

	/// <summary>
	/// Rebuilds the same geometry as the constructor, but sizes the arrays for every block, Block
	/// tiles included.
	/// </summary>
	public void Reset()
	{
		Mesh mesh = TileObj.GetComponent<MeshFilter>().mesh;
		int Count = 0;
		// Arrays hold MapBlockSize squared quads, but only the non-Block quads are written. The
		// remaining entries stay zero, so they form degenerate triangles at the origin.
		mesh.vertices = new Vector3[MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * 4];
		mesh.uv = new Vector2[MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * 4];
		mesh.colors = new Color[MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * 4];
		mesh.triangles = new int[MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize * 6];
		Vector3[] vertices = mesh.vertices;
		Vector2[] uv = mesh.uv;
		Color[] color = mesh.colors;
		int[] triangles = mesh.triangles;
		float Size = 1;
		float Blend = 1f;
		for (int i = 0; i < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; i ++)
		{
			for (int j = 0; j < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; j ++)
			{
				// Skips Block tiles in the same way as the constructor, so the quad indices match
				// those UpdateTile expects.
				if(MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].Attrib.Equals(TileAttrib.Block))
				{
					continue;
				}
				
				Size = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].OffsetSize;
				Blend = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].OffsetBlend;
				//Vertices
				vertices[Count * 4] = new Vector3(2 * Size - Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                  (2.3f) * Size + 10,
				                                  2 * Size + Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 1] = new Vector3(2 * Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      10,
				                                      2 * Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 2] = new Vector3(-2 * Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      10,
				                                      -2 * Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 3] = new Vector3(-2 * Size - Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      (2.3f) * Size + 10,
				                                      -2 * Size + Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				//Vcloor
				color[Count * 4] = new Color(1f, 1f, 1f, 0.8f * Blend);
				color[Count * 4 + 1] = new Color(1f, 1f, 1f, 0.8f * Blend);
				color[Count * 4 + 2] = new Color(1f, 1f, 1f, 0.8f * Blend);
				color[Count * 4 + 3] = new Color(1f, 1f, 1f, 0.8f * Blend);  
				//UV
				uv[Count * 4] = new Vector2(1f, 0);
				uv[Count * 4 + 1] = new Vector2(1, 1f);
				uv[Count * 4 + 2] = new Vector2(0, 1f);	
				uv[Count * 4 + 3] = new Vector2(0, 0);
				
				triangles[Count * 6] = Count * 4;
				triangles[Count * 6 + 1] = Count * 4 + 1;
				triangles[Count * 6 + 2] = Count * 4 + 2;
				triangles[Count * 6 + 3] = Count * 4 + 2;
				triangles[Count * 6 + 4] = Count * 4 + 3;
				triangles[Count * 6 + 5] = Count * 4;
				
				Count++;
			}
		}
		
		mesh.vertices = vertices;
		mesh.uv = uv;
		mesh.triangles = triangles;
		mesh.colors = color;
		mesh.RecalculateBounds();
	}

	/**
	 * @brief 更新迷霧區塊狀態
	 */
	public void UpdateTile()
	{
		// Work is done only after about 0.1 s of frame time has built up. The call that reaches
		// the threshold still returns, and the next call does the pass and resets the timer.
		if (OverTimes < 0.1f)
		{
			OverTimes += Time.deltaTime;
			return;
		}
		OverTimes = 0;
		// Searches the character list for a sprite of type MainPlayer only while none is cached
		// yet.
		if(MainSprite == null)
		{
			MainSprite = Singleton<CharactorList>.ins.SpriteList.Find(x => x.Type == ObjType.MainPlayer);
		}
		if(MainSprite == null)
		{
			return;
		}
		// Converts the player's world position into block coordinates; x is compared with i and y
		// with j below.
		Vector2 MainPos = MonoSingleton<LoadMap>.ins.MapEditorStruct.GetBlockXyID(MainSprite.SpriteObject.transform.position);
		int Count=0;
		Mesh mesh = TileObj.GetComponent<MeshFilter>().mesh;
		Vector3[] vertices = mesh.vertices;
		Color[] color = mesh.colors;
		// SX and SZ are the block-coordinate gaps from the player on each axis; Distance is their
		// sum scaled by 0.1.
		float SX = 0;
		float SZ = 0;
		float Distance = 0;
		float Size = 1;
		float Blend = 1;
		for (int i = 0; i < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; i ++)
		{
			for (int j = 0; j < MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize; j ++)
			{
				// Uses the same skip rule as the constructor, which keeps Count aligned with the
				// quads that were built.
				if(MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].Attrib.Equals(TileAttrib.Block))
				{
					continue;
				}
				
				Size = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].OffsetSize;
				Blend = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].OffsetBlend;
				// Vertices are recomputed from the current OffsetSize, so changes to that value
				// show without a rebuild.
				vertices[Count * 4] = new Vector3(2 * Size - Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                  (2.3f) * Size + 10,
				                                  2 * Size + Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 1] = new Vector3(2 * Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      10,
				                                      2 * Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 2] = new Vector3(-2 * Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      10,
				                                      -2 * Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				vertices[Count * 4 + 3] = new Vector3(-2 * Size - Size + (2 * i - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + 10),
				                                      (2.3f) * Size + 10,
				                                      -2 * Size + Size + (2 * j - MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize - 10));
				SX = Mathf.Abs(MainPos.x - i);
				SZ = Mathf.Abs(MainPos.y - j);
				Distance = (SX + SZ) * 0.1f;
				
				// Only blocks within a Manhattan distance under 5 are affected. For example, with
				// the player at (5, 5) and the block at (7, 6), Distance is 0.3, so ArrivedLight
				// falls by 0.2 on this pass. Closer blocks fall faster, and the player's own block
				// falls by 0.5.
				if(Distance < 0.5f)
				{
					MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight = MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight - (0.5f-Distance);
				}
				
				// ArrivedLight is clamped at 0 so that the alpha never goes negative. Nothing in
				// this code raises it again.
				if(MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight<0)
				{
					MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight = 0f;
				}
				// Alpha is ArrivedLight times OffsetBlend. This replaces the constructor's 0.8
				// times OffsetBlend from the first pass onward.
				color[Count * 4] = new Color(1f, 1f, 1f,
				                             MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight * Blend);
				color[Count * 4 + 1] = new Color(1f, 1f, 1f,
				                                 MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight * Blend);
				color[Count * 4 + 2] = new Color(1f, 1f, 1f,
				                                 MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight * Blend);
				color[Count * 4 + 3] = new Color(1f, 1f, 1f, 
				                                 MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockObject[j * MonoSingleton<LoadMap>.ins.MapEditorStruct.MapBlockSize + i].ArrivedLight * Blend);
				
				Count++;
			}
		}
		// Only vertices and colours change; UVs, triangles and bounds keep the values they were
		// given when the mesh was built.
		mesh.vertices = vertices;
		mesh.colors = color;
	}
}
