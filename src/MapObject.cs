/*
 * Holds the full set of settings for one placeable map object: area bounds, layer, type and
 * behaviour enums, effect names, speeds, distances, integer 0/1 switches and a position. The
 * constructor sets defaults. GetSrcObject copies every setting from another instance except
 * ModelID. GetSrcObjectFrom fills the settings from a MapObjectEment, casting its numeric codes
 * into the enums and building Position from its coordinates. Other code, such as the character
 * pool, reads these settings when it sets up a sprite.
 */
using System;
using UnityEngine;

/// <summary>
/// Plain data holder with public fields; it has no checks, so any value that is assigned is kept as
/// it is.
/// </summary>
public class MapSrcObject
{
	/**
	 * @brief 物件名稱
	 */
	public string ObjectName;
	
	/**
	 * @brief 物件的X軸範圍起始點
	 */
	public float ObjectSX;
	
	/**
	 * @brief 物件的Y軸範圍起始點
	 */
	public float ObjectSY;
	
	/**
	 * @brief 物件的X軸範圍結束點
	 */
	public float ObjectEX;
	
	/**
	 * @brief 物件的Y軸範圍結束點
	 */
	public float ObjectEY;
	
	/**
	 * @brief 物件的X軸個數
	 */
	public float ObjectXSize;
	
	/**
	 * @brief 物件的Y軸個數
	 */
	public float ObjectYSize;
	
	/**
	 * @brief 物件的顯示層次
	 */
	public float Layer;
	
	/**
	 * @brief 物件的類型
	 */
	public ObjType Type;
	
	/**
	 * @brief 物件的材質類型
	 */
	public BlendType Blend;
	
	/**
	 * @brief 物件的碰撞判定類型
	 */
	public ObjCollisionAttrib CollisionAttrib;
	
	/**
	 * @brief 物件的目標類型
	 */
	public ObjTarget TargetType;
	
	/**
	 * @brief 物件的攻擊類型
	 */
	public ObjAttackType AttackType;
	
	/**
	 * @brief 物件的方向類型
	 */
	public SpriteDirection Direction;
	
	/**
	 * @brief 物件的AI類型
	 */
	public ObjAi Ai;
	
	/**
	 * @brief 物件的大小比例
	 */
	public float ZoomSize;
	
	/**
	 * @brief 附加的事件描述檔名稱
	 */
	public string AttachEventDesName;
	
	/**
	 * @brief 重置的物件名稱
	 */
	public string ReplacePrefabName;
	
	/**
	 * @brief 物件的索引名稱
	 */
	public string IndexName;
	
	/**
	 * @brief 物件的攻擊特效名稱
	 */
	public string AttackEffectID;
	
	/**
	 * @brief 物件的被攻擊特效名稱
	 */
	public string BeAttackEffectID;
	
	/**
	 * @brief 物件的技能特效名稱
	 */
	public string SkillEffectID;
	
	/**
	 * @brief 物件的索引ID
	 */
	public int IndexId;
	
	/**
	 * @brief 物件的移動速度
	 */
	public float MoveSpeed;
	
	/**
	 * @brief 物件的動畫播放速度
	 */
	public float AniSpeed;
	
	/**
	 * @brief 物件的攻擊範圍距離
	 */
	public float AttackDistance;
	
	/**
	 * @brief 物件的搜尋範圍距離
	 */
	public float SearchDistance;
	
	/**
	 * @brief 物件的動畫循環次數
	 */
	public float AniCycle;
	
	/**
	 * @brief 物件是否啟動
	 */
	public int ObjAni;
	
	/**
	 * @brief 是否啟動羣集
	 */
	public int Around;
	
	/**
	 * @brief 移動中是否播放動畫
	 */
	public int AniMove;
	
	/**
	 * @brief 死亡後命物件是否消失
	 */
	public int HideSelf;
	
	/**
	 * @brief 物件是否可左右翻轉
	 */
	public int Mirror;
	
	
	/**
	 * @brief 物件是否隨機播放動畫
	 */
	public int AniRotate;
	
	/**
	 * @brief 物件是否產生陰影
	 */
	public int Shadow;
	
	/**
	 * @brief 物件是否逃離玩家身後
	 */
	public int Catch;
	
	/**
	 * @brief 馬上啟動物件
	 */
	public int OnAwake;
	
	/**
	 * @brief 物件不會產生碰撞
	 */
	public int GetCollision;
	
	/**
	 * @brief 物件是否顯示碰撞平面矩陣
	 */
	public int SetCollision;
	
	/**
	 * @brief 物件的模型索引
	 */
	public int ModelID;
	
	/**
	 * @brief 物件位置
	 */
	public Vector3 Position;
	
	/**
	 * @brief 等待時間
	 */
	public float TimeAdd;

	/**
	 * @brief MapSrcObject建構式
	 */
	public MapSrcObject ()
	{
		// Defaults give a standing, non-attacking object aimed at the main player. It has cutoff
		// blending, zoom 1, move speed 4, attack distance 1 and search distance 8.
		Position = new Vector3(0,0,0);
		TimeAdd = 0;
		ObjectName = string.Empty;
		ObjectSX = 0;
		ObjectSY = 0;
		ObjectEX = 0;
		ObjectEY = 0;
		ObjectXSize = 0;
		ObjectYSize = 0;
		Type = ObjType.StandObject;
		Layer = 0;
		CollisionAttrib = ObjCollisionAttrib.StandAttrib;
		Blend = BlendType.CutOff;
		TargetType = ObjTarget.TagMainPlayer;
		AttackType = ObjAttackType.DontAttack;
		Direction = SpriteDirection.OneDirection;
		Ai = ObjAi.Standby;
		ZoomSize = 1;
		// Name and effect strings default to null, not empty, while ObjectName defaults to an
		// empty string.
		ReplacePrefabName = null;
		AttachEventDesName = null;
		AttackEffectID = null;
		BeAttackEffectID = null;
		SkillEffectID = null;
		IndexName = null;
		MoveSpeed = 4;
		AniSpeed = 1;
		AttackDistance = 1;
		SearchDistance = 8;
		AniCycle = 10;
		IndexId = 0;
		ObjAni = 0;
		Around = 0;
		AniMove = 0;
		HideSelf = 0;
		Mirror = 0;
		AniRotate = 0;
		// Shadow and OnAwake default to 1, and every other integer switch defaults to 0.
		Shadow = 1;
		Catch = 0;
		OnAwake = 1;
		GetCollision = 0;
		SetCollision = 0;
		// A ModelID of -1 is the default when no model index has been set.
		ModelID = -1;
	}

	/// <summary>
	/// Copies into this instance from Obj. ModelID is not copied and keeps its current value.
	/// Position is built as a new Vector3 from Obj's components.
	/// </summary>
	public void GetSrcObject(MapSrcObject Obj)
	{
		TimeAdd = Obj.TimeAdd;
		ObjectName = Obj.ObjectName;
		ObjectSX = Obj.ObjectSX;
		ObjectSY = Obj.ObjectSY;
		ObjectEX = Obj.ObjectEX;
		ObjectEY = Obj.ObjectEY;
		ObjectXSize = Obj.ObjectXSize;
		ObjectYSize = Obj.ObjectYSize;
		Type = Obj.Type;
		Layer = Obj.Layer;
		CollisionAttrib = Obj.CollisionAttrib;
		Blend = Obj.Blend;
		TargetType = Obj.TargetType;
		AttackType = Obj.AttackType;
		Direction = Obj.Direction;
		Ai = Obj.Ai;
		ZoomSize = Obj.ZoomSize;
		ReplacePrefabName = Obj.ReplacePrefabName;
		AttachEventDesName = Obj.AttachEventDesName;
		IndexName = Obj.IndexName;
		AttackEffectID = Obj.AttackEffectID;
		BeAttackEffectID = Obj.BeAttackEffectID;
		SkillEffectID = Obj.SkillEffectID;
		IndexId = Obj.IndexId;
		MoveSpeed = Obj.MoveSpeed;
		AniSpeed = Obj.AniSpeed;
		AttackDistance = Obj.AttackDistance;
		SearchDistance = Obj.SearchDistance;
		AniCycle = Obj.AniCycle;
		ObjAni = Obj.ObjAni;
		Around = Obj.Around;
		AniMove = Obj.AniMove;
		HideSelf = Obj.HideSelf;
		Mirror = Obj.Mirror;
		AniRotate = Obj.AniRotate;
		Shadow = Obj.Shadow;
		Catch = Obj.Catch;
		OnAwake = Obj.OnAwake;
		GetCollision = Obj.GetCollision;
		SetCollision = Obj.SetCollision;
		Position = new Vector3(Obj.Position.x, Obj.Position.y, Obj.Position.z);
	}

	/// <summary>
	/// Fills the settings from a MapObjectEment record. ObjectName is cleared and TimeAdd is set to
	/// 0 instead of being read from the record, and ModelID is left unchanged.
	/// </summary>
	public void GetSrcObjectFrom(MapObjectEment MapObject)
	{
		ObjectName = string.Empty;
		TimeAdd = 0;
		ObjectSX = MapObject.ObjectSX;
		ObjectSY = MapObject.ObjectSY;
		ObjectEX = MapObject.ObjectEX;
		ObjectEY = MapObject.ObjectEY;
		ObjectXSize = MapObject.ObjectXSize;
		ObjectYSize = MapObject.ObjectYSize;
		Layer = MapObject.Layer;
		// Numeric codes are cast straight to the enums. A code with no matching named member still
		// converts, and the result is an unnamed enum value.
		Type = (ObjType)MapObject.Type;
		CollisionAttrib = (ObjCollisionAttrib)MapObject.CollisionAttrib;
		Blend = (BlendType)MapObject.Blend;
		TargetType = (ObjTarget)MapObject.TargetType;
		AttackType = (ObjAttackType)MapObject.AttackType;
		Direction = (SpriteDirection)MapObject.Direction;
		Ai = (ObjAi)MapObject.Ai;
		ZoomSize = MapObject.ZoomSize;
		ReplacePrefabName = MapObject.ReplacePrefabName;
		AttachEventDesName = MapObject.AttachEventDesName;
		IndexName = MapObject.IndexName;
		AttackEffectID = MapObject.AttackEffectID;
		BeAttackEffectID = MapObject.BeAttackEffectID;
		SkillEffectID = MapObject.SkillEffectID;
		IndexId = MapObject.IndexId;
		MoveSpeed = MapObject.MoveSpeed;
		AniSpeed = MapObject.AniSpeed;
		AttackDistance = MapObject.AttackDistance;
		SearchDistance = MapObject.SearchDistance;
		AniCycle = MapObject.AniCycle;
		ObjAni = MapObject.ObjAni;
		Around = MapObject.Around;
		AniMove = MapObject.AniMove;
		HideSelf = MapObject.HideSelf;
		Mirror = MapObject.Mirror;
		AniRotate = MapObject.AniRotate;
		Shadow = MapObject.Shadow;
		Catch = MapObject.Catch;
		OnAwake = MapObject.OnAwake;
		GetCollision = MapObject.GetCollision;
		SetCollision = MapObject.SetCollision;
		// The record's two-dimensional PosX and PosY become x and z, and Layer becomes the height
		// y, so an object placed on layer 2 sits at y = 2.
		Position = new Vector3(MapObject.PosX, MapObject.Layer, MapObject.PosY);
	}
}
