/*
 * Keeps a fixed pool of MaxCharactor AniSprite slots, which the constructor creates once and which
 * are then reused. Add fills the first slot whose live flag is false. Reset cleans live slots and
 * frees them. Hide, Show, SetActive and Update pass only to live slots. GenShoot spawns
 * projectiles from one shared template, and ActiveMainPlayer moves the MainPlayer role from one
 * live player sprite to another.
 */
using UnityEngine;
using System;
/**
 * @brief 此物件用來管理所有角色
 */
public class CharactorList : Singleton<CharactorList>
{
	/**
	 * @brief 角色陣列
	 */
	public AniSprite[] SpriteList;
	/// <summary>
	/// One projectile template that every GenShoot call reuses; each call overwrites only its
	/// Position.
	/// </summary>
	private MapSrcObject ShootTempObject;
	/**
	 * @brief 最大角色數量
	 */
	public int MaxCharactor = 200;

	/**
	 * @brief CharactorList 建構式
	 */
	public CharactorList():base()
	{
		ShootTempObject = new MapSrcObject();
		ShootTempObject.Layer = 2f;
		ShootTempObject.Ai = ObjAi.AroundRadom;
		ShootTempObject.Blend = BlendType.AlphaBlend;
		ShootTempObject.AttackType = ObjAttackType.AllAttack;
		ShootTempObject.TargetType = ObjTarget.TagAnyEnemy;
		ShootTempObject.Type = ObjType.ShootObject;
		ShootTempObject.MoveSpeed = 5f;
		ShootTempObject.Direction = SpriteDirection.OneDirection;
		ShootTempObject.IndexName = string.Empty;
		ShootTempObject.ReplacePrefabName = "00";
		ShootTempObject.Shadow = 0;
		ShootTempObject.ZoomSize = 1.5f;
		ShootTempObject.Position = new Vector3(0f,0f,0f);

		// The array length is fixed here from MaxCharactor, and every loop below runs to
		// MaxCharactor, so the two must stay equal. Filling every slot means the loops never read
		// a null entry.
		SpriteList = new AniSprite[MaxCharactor];
		for(int i=0;i<MaxCharactor;i++)
		{
			SpriteList[i] = new AniSprite();
		}
	}

	public void GenShoot(Vector3 Pos,Vector3 Offset)
	{
		ShootTempObject.Position = Pos;
		// Goes through the singleton instance rather than this, then sets the returned sprite's
		// forced movement from Offset.
		AniSprite NewShootSprite = Singleton<CharactorList>.ins.Add(ShootTempObject);
		NewShootSprite.ForceMoveMent = Offset;
	}

	public void Hide()
	{
		for(int i=0;i<MaxCharactor;i++)
		{
			if(SpriteList[i].live==true)
			{
				SpriteList[i].Hide();
			}
		}
	}
	public void Show()
	{
		for(int i=0;i<MaxCharactor;i++)
		{
			if(SpriteList[i].live==true)
			{
				SpriteList[i].Show();
			}
		}
	}
	public void Reset()
	{
		for(int i=0;i<MaxCharactor;i++)
		{
			if(SpriteList[i].live==true)
			{
				SpriteList[i].Clean();
				// Clearing live is what lets Add hand this slot out again.
				SpriteList[i].live = false;
			}
		}
	}
	public AniSprite Add(MapSrcObject SrcObject)
	{
		for(int i=0;i<MaxCharactor;i++)
		{
			if(SpriteList[i].live==false)
			{
				SpriteList[i].SetAniSprite(SrcObject);
				SpriteList[i].SetStartPos(SrcObject.Position);
				return SpriteList[i];
			}
		}
		// If every slot is live, the first slot is returned as it is, and SetAniSprite is not
		// applied to it.
		return SpriteList[0];
	}

	public void SetActive(bool Show)
	{
		for(int i=0;i<MaxCharactor;i++)
		{
			if(SpriteList[i].live==true)
			{
				SpriteList[i].SetActive(Show);
			}
		}
	}


	public void Update()
	{
		for(int i=0;i<MaxCharactor;i++)
		{
			if(SpriteList[i].live==true)
			{
				SpriteList[i].Update();
			}
		}
	}


	/// <summary>
	/// Id counts live OtherPlayer sprites in array order, starting at 1, after the previous main
	/// player has been demoted, so that sprite is counted too. For example, Id 2 picks the second
	/// one. An Id below 1 or above the count leaves no sprite as MainPlayer.
	/// </summary>
	public void ActiveMainPlayer(int Id)
	{
	
		for(int i=0;i<MaxCharactor;i++)
		{
			if((SpriteList[i].live==true)&&(SpriteList[i].Type == ObjType.MainPlayer))
			{
				SpriteList[i].Type = ObjType.OtherPlayer;
				SpriteList[i].SetAction("Idel");
				SpriteList[i].Action = ObjAction.StandAction;
			}
		}

		int Counter=0;
		for(int i=0;i<MaxCharactor;i++)
		{
			if((SpriteList[i].live==true)&&(SpriteList[i].Type == ObjType.OtherPlayer))
			{
				Counter ++;
				if(Counter==Id)
				{
					SpriteList[i].Type = ObjType.MainPlayer;
					// Only a negative Hp plays the death action; an Hp of exactly 0 stands idle.
					if(SpriteList[i].Hp<0)
					{
						SpriteList[i].SetAction("Die");
						SpriteList[i].Action = ObjAction.DieAction;
					}
					else
					{
						SpriteList[i].SetAction("Idel");
						SpriteList[i].Action = ObjAction.StandAction;
					}
					return;
				}
			}
		}
	}
}
