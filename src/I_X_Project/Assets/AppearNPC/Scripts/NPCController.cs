/*
 * Base for NPC portraits: it holds the portrait texture, id, speech bubble and NPC data that
 * subclasses fill in, and supplies shared reactions. Talk adds the NPC to NPCFactory's display
 * list. Shake plays a head_shake clip on the Icon child. Hurt spawns a slash effect once, pops it
 * to double size and tweens it back, after which OnTweenScaleComp fades it out. Subclasses must
 * implement changes of facing and bubble side.
 */
using UnityEngine;

public abstract class NPCController : BaseGameEntity {
	//
	protected string mStrPhoto;

	protected UITexture mPhoto;

	protected int mNPCId;

	protected GameObject mSlash;//主角受到攻击特效
	protected GameObject mSlashIcon;
	//
	public UITexture Photo
	{
		get{ return mPhoto; }
	}
	//
	public int NId
	{
		get{ return mNPCId; }
	}
	//
	public ContentAppearNew Content
	{
		get{ return mContent; }
	}
	protected ContentAppearNew mContent;
	//
	protected int mLabelWidthMax;
	//
	public NPC GetNPC
	{
		get{ return mNPC; }
	}
	//
	protected NPC mNPC;

	//
	private void Awake()
	{
	}
	/// <summary>
	/// Talk the specified talk_content.
	/// </summary>
	/// <param name="talk_content">Talk_content.</param>
	public virtual void Talk(string talk_content)
	{
		NPCFactory.Instance().AddToDisplayNPC(this);
	}
	/// <summary>
	/// Appears the or quit.
	/// </summary>
	/// <param name="appear_or_quit">If set to <c>true</c> appear_or_quit.</param>
	public virtual void AppearOrQuit(bool appear_or_quit)
	{
		// Whatever the flag, the object is destroyed; the flag only sets the active state before
		// Unity destroys it at the end of the frame.
		base.gameObject.SetActive(!appear_or_quit);

		Object.Destroy(this.gameObject);
	}
	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name="state">State.</param>
	public virtual void ChangeState(NPCState state)
	{
	}
	/// <summary>
	/// Shake this instance.
	/// </summary>
	public virtual void Shake()
	{
		Animation anim = base.gameObject.transform.FindChild("Icon").gameObject.GetComponent<Animation>();
		// Without an Animation on Icon, Shake does nothing.
		if(anim != null)
		{
			anim["head_shake"].wrapMode = WrapMode.ClampForever;
			anim.Play("head_shake");
		}
	}
	/// <summary>
	/// Hurt this instance.
	/// </summary>
	public virtual void Hurt()
	{
		// The slash effect is built on the first hit only, parented at z -1, and reused on later
		// hits.
		if (mSlash == null)
		{
			GameObject slash_res = Resources.Load("Prefabs/SlashPlot") as GameObject;
			mSlash = Object.Instantiate(slash_res) as GameObject;
			mSlash.transform.parent = base.gameObject.transform;
			mSlash.transform.localPosition = new Vector3(0,0, -1);
			mSlashIcon = mSlash.transform.FindChild("slash").gameObject;
		}

		Color32 color = mSlashIcon.GetComponent<UISprite>().color;
		// Alpha goes back to full because the previous hit's fade left the sprite at alpha 0.
		color.a = 255;
		mSlashIcon.GetComponent<UISprite>().color = color;
		Vector3 scale = mSlashIcon.transform.localScale;
		// tween_scale keeps the original scale; the icon jumps to double, e.g. (1, 1, 1) to (2, 2,
		// 1), then tweens back over 0.2 s.
		Vector3 tween_scale = scale;

		scale.x *= 2;
		scale.y *= 2;
		mSlashIcon.transform.localScale = scale;

		TweenScale tween_scale_all = TweenScale.Begin(mSlashIcon, 0.2f, tween_scale);

		// The finish callback is set only when empty, so later hits keep the receiver already on
		// the reused tween.
		if (tween_scale_all.eventReceiver == null)
		{
			tween_scale_all.eventReceiver = base.gameObject;
			tween_scale_all.callWhenFinished = "OnTweenScaleComp";
		}
	}
	/// <summary>
	/// 攻击缩放完毕后淡出攻击特效
	/// Ons the tween scale comp.
	/// </summary>
	public virtual void OnTweenScaleComp()
	{
		TweenAlpha.Begin(mSlashIcon, 0.3f, 0f);
	}

	public abstract void ChangeToward(int toward);
	public abstract void ChangeContentDirection(bool direction);
}
