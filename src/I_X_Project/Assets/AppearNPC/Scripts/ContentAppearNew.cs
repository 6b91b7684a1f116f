/*
 * Lays out and animates an NPC's speech bubble. The first Initiate fixes label width, side and
 * name; the second fills the text, picks the bubble sprites by background index and mirrors them
 * for the chosen side. It then sizes the bubble, places the label and places the name, in that
 * order, since the later steps read the scale and position set before them. Show and StopAnim play
 * the side's clip from a zero-scaled start. OnAnimationEnd, or a bubble that is already visible,
 * hands control to TalkContentManager's Next. Reset stops the clip and collapses the bubble to the
 * zero scale that Show and StopAnim test for.
 */
using UnityEngine;

public class ContentAppearNew : MonoBehaviour {
	//
	public UISprite mShadow;
	private string mStrContent;
	public int mBackgroundIndex;
	/// <summary>
	/// ChangeSize reads these by reflection, building the field name from mBackgroundIndex, so the
	/// digit in each name must match the index values used; renaming them breaks the lookup.
	/// </summary>
	public Vector2 mBackground1AdjustSize = new Vector2(104, 110);
	public Vector2 mBackground2AdjustSize = new Vector2(72, 74);
	public Vector2 mBackground1MinSize = new Vector2(280, 190);
	public Vector2 mBackground2MinSize = new Vector2(266, 150);
	/// <summary>
	/// Label x offsets from the bubble icon, chosen by ChangeLabelPos by background index and side,
	/// again through field names built by reflection.
	/// </summary>
	public int m_background1LabAdjustXPosRight = 50;
	public int m_background1LabAdjustXPosLeft = 50;
	public int m_background2LabAdjustXPosRight = 35;
	public int m_background2LabAdjustXPosLeft = 40;
	public Transform mName;
	public UILabel mLabelName;
	public UISprite m_spNameBg;
	/// <summary>
	/// Kept from the first Initiate and applied as the label's lineWidth, so long text wraps at
	/// this width.
	/// </summary>
	private int mLabWidthMax;
	//
	public Animation Anim
	{
		get{ return mAnim; }
	}
	public string AnimName
	{
		get{ return mAnimName; }
	}
	//
	private Animation mAnim;
	private bool mDirection;
	private UISprite mBubbleIcon;
	private UISprite mBubbleShadow;
	private Transform mCachedTransform;
	//
	private UILabel mLabel;
	//
	private string mAnimName;
	//
	private void Awake()
	{
		mCachedTransform = this.gameObject.transform;

		// Awake expects children named Bubble/Icon, Bubble/Shadow and Lab on this object.
		mBubbleIcon = mCachedTransform.FindChild("Bubble").FindChild("Icon").GetComponent<UISprite>();
		mBubbleShadow = mCachedTransform.FindChild("Bubble").FindChild("Shadow").GetComponent<UISprite>();

		mLabel = mCachedTransform.FindChild("Lab").GetComponent<UILabel>();

		mAnim = this.gameObject.animation;
	}
	//
	private void Start()
	{
	}
	//display size defaultly
	public void Initiate(int lab_width_max, bool direction,GuideNPC npc_info)
	{
		// This overload must run before the content overload and before Show, because it sets
		// mDirection and mAnimName, which those read.
		mLabWidthMax = lab_width_max;

		mLabel.lineWidth = mLabWidthMax;

		mDirection = direction;

		if (mDirection == true)
		{
			mAnimName = "dialougeR";
		} 
		else
		{
			mAnimName = "dialougeL";
		}
		// The name is looked up as a localization key; for NPC ids 101 to 150, Name returns the
		// player's profile name instead.
		mLabelName.text = Localization.instance.Get(npc_info.Name);
	}
	//
	public void Initiate(string content, int background_index, int name_background_flag)
	{
		mStrContent = content;

		mBackgroundIndex = background_index;

		try
		{
			// Content may hold a {0} placeholder that is filled with the player's name; any
			// exception here, such as a malformed format string, falls back to the raw text.
			mLabel.text = string.Format(mStrContent, SingletonProvider<DataCenter>.Instance.PlayerInfo.profile.name);
		} catch {
			mLabel.text = mStrContent;
		}
		// Icon and shadow share one sprite name, e.g. index 1 gives frame_bubble_left1; the other
		// side is produced by the 180-degree y rotation below, not by a second sprite.
		mBubbleIcon.spriteName = mBubbleShadow.spriteName = "frame_bubble_left" + background_index;

		m_spNameBg.spriteName = "bg_name_bubble" + name_background_flag;
		if (mDirection == true)
		{
			// Direction true clears the y rotation on both sprites, keeping x and z, and anchors
			// them top-left at x = -66; the shadow sits 10 units below the icon.
			mBubbleIcon.transform.localEulerAngles = new Vector3(mBubbleIcon.transform.localEulerAngles.x, 0, mBubbleIcon.transform.localEulerAngles.z);
			mBubbleShadow.transform.localEulerAngles = new Vector3(mBubbleShadow.transform.localEulerAngles.x, 0, mBubbleShadow.transform.localEulerAngles.z);
			mBubbleShadow.pivot = mBubbleIcon.pivot = UIWidget.Pivot.TopLeft;
			Vector3 p = mBubbleIcon.transform.localPosition;

			p.x = -66;
			mBubbleIcon.transform.localPosition = p;

			p.y -= 10;
			mBubbleShadow.transform.localPosition = p;
		}
		else
		{
			// Direction false mirrors icon and shadow with a 180-degree y rotation, keeping x and
			// z angles, then anchors them top-left at x = 66 with the shadow 10 units lower.
			mBubbleIcon.pivot = UIWidget.Pivot.Center;
			Vector3 eulerAngles = Vector3.zero;
			Quaternion qQuaternion = Quaternion.identity;

			qQuaternion = mBubbleIcon.transform.localRotation;
			eulerAngles = qQuaternion.eulerAngles;
			eulerAngles.y = 180;
			qQuaternion.eulerAngles = eulerAngles;
			mBubbleIcon.transform.localRotation = qQuaternion;

			mBubbleShadow.pivot = UIWidget.Pivot.Center;
			eulerAngles = Vector3.zero;
			qQuaternion = Quaternion.identity;

			qQuaternion = mBubbleShadow.transform.localRotation;
			eulerAngles = qQuaternion.eulerAngles;
			eulerAngles.y = 180;
			qQuaternion.eulerAngles = eulerAngles;
			mBubbleShadow.transform.localRotation = qQuaternion;

			mBubbleShadow.pivot = mBubbleIcon.pivot = UIWidget.Pivot.TopLeft;
			Vector3 p = mBubbleIcon.transform.localPosition;
			p.x = 66;
			mBubbleIcon.transform.localPosition = p;

			p.y -= 10;
			mBubbleShadow.transform.localPosition = p;
		}
			
		// ChangeLabelPos and ChangeNamePos read the icon scale written by ChangeSize, so this
		// order must be kept.
		ChangeSize();

		ChangeLabelPos();

		ChangeNamePos();
	}
	//
	public void Show()
	{
		// The intro plays only when the bubble is collapsed (x scale 0, as Reset leaves it) and
		// the manager's CheckState passes; if the clip is missing, nothing happens. Otherwise the
		// dialogue advances at once.
		if (mCachedTransform.localScale.x == 0 && SingletonProvider<TalkContentManager>.Instance.CheckState())
		{
			if (mAnim[mAnimName])
			{
				mAnim[mAnimName].wrapMode = WrapMode.ClampForever;
				mAnim[mAnimName].time = 0;
				mAnim.Play(mAnimName);
			}
		}
		else
		{
			Next();
		}
	}
	//
	public void StopAnim(string content,int background_index,int int_name_background_flag)
	{
		// Moves the clip to 0.4 s. A playing clip jumps there; a collapsed bubble is filled with
		// the given content and started at that time; a bubble already at x scale 1 is left as is.
		float time = 0.4f;

		if (mAnim.IsPlaying(mAnimName))
		{
			float stop_time = time;
			mAnim[mAnimName].time = stop_time;
		}
		else if(mCachedTransform.localScale.x == 0)
		{
			Initiate(content, background_index,int_name_background_flag);
			mAnim[mAnimName].wrapMode = WrapMode.ClampForever;
			mAnim[mAnimName].time = 0;
			mAnim.Play(mAnimName);

			float show_time = time;
			mAnim[mAnimName].time = show_time;
		}
		else if (mCachedTransform.localScale.x == 1)
		{
		}
	}
	//
	private void ChangeSize()
	{
		// Bubble size is the label's printed size times the label's x scale, plus a per-background
		// margin, floored at a per-background minimum. Example, background 1, printed (10, 2) at
		// scale 20: label (200, 40), so width 304 and height 150, which is raised to 190.
		Vector3 label_size = Vector3.zero;
		float font_size = this.mLabel.transform.localScale.x;
		Vector2 font_size_by_bmfont = mLabel.font.CalculatePrintedSize(
			mLabel.text, mLabel.supportEncoding, mLabel.symbolStyle, mLabel.spacingX, mLabel.spacingY);
		// A relativeSize.y of exactly 1 uses the printed size; above 1, printed width beyond
		// relativeSize.x switches to relativeSize for both axes.
		if(mLabel.relativeSize.y == 1f) // 非char台词
		{
			label_size = font_size_by_bmfont * font_size;
		}
		else if(mLabel.relativeSize.y > 1f) //台词为char，单行显示，根据台词长度（含换行符）
		{
			if (font_size_by_bmfont.x > mLabel.relativeSize.x)
			{
				label_size = mLabel.relativeSize * font_size;
			}
			else
			{
				label_size = font_size_by_bmfont * font_size;
			}
		}
		else
		{
			// Below 1, an error box is shown and label_size stays zero, so the bubble falls to its
			// minimum size.
			string message = "lab text error";
			Singleton<MenuMessageBox>.ins.Show(message, string.Empty, UIWidget.Pivot.Center, null, 0, E_ModalLayer.System);
			Debug.LogError(message);
			
		}
		
		Vector3 bubbleiconscale = mBubbleIcon.transform.localScale;
		// mBackgroundIndex must name an existing field, i.e. 1 or 2 here, or GetField returns null
		// and GetValue throws.
		Vector2 background_adjustsize = (Vector2)this.GetType().GetField("mBackground" + mBackgroundIndex + "AdjustSize").GetValue(this);
		Vector2 background_minsize = (Vector2)this.GetType().GetField("mBackground" + mBackgroundIndex + "MinSize").GetValue(this);

		bubbleiconscale.x = label_size.x + background_adjustsize.x;
		if (bubbleiconscale.x < background_minsize.x)
		{
			bubbleiconscale.x = background_minsize.x;
		}

		bubbleiconscale.y = label_size.y + background_adjustsize.y;
		if (bubbleiconscale.y < background_minsize.y)
		{
			bubbleiconscale.y = background_minsize.y;
		}

		mBubbleIcon.transform.localScale = bubbleiconscale;
		mBubbleShadow.transform.localScale = bubbleiconscale;
	}
	//
	private void ChangeLabelPos()
	{
		// The label's y is 15 below the bubble's vertical middle. For direction true, x = icon x +
		// right offset: with background 1 and icon x -66, that gives -16. For false, x = icon x -
		// bubble width + left offset: with icon x 66, width 304 and background 1, that gives -188.
		Vector3 label_pos = mLabel.transform.localPosition;
		Vector3 iconpos = mBubbleIcon.transform.localPosition;
		Vector3 bubbleiconscale = mBubbleIcon.transform.localScale;

		if (mDirection == true)
		{
			label_pos.x = iconpos.x + (int)this.GetType().GetField("m_background" + mBackgroundIndex + "LabAdjustXPosRight").GetValue(this);
			label_pos.y = (iconpos.y - bubbleiconscale.y / 2 - 15);

			mLabel.transform.localPosition = label_pos;
		} 
		else
		{
			label_pos.x = iconpos.x - bubbleiconscale.x + (int)this.GetType().GetField("m_background" + mBackgroundIndex + "LabAdjustXPosLeft").GetValue(this);
			label_pos.y = (iconpos.y - bubbleiconscale.y / 2 - 15);

			mLabel.transform.localPosition = label_pos;
		}
	}
	//
	private void ChangeNamePos()
	{
		// Name tag y is -50 for background 1 and -39 for 2. x is -66 for direction true, or minus
		// (bubble width - 66) for false, e.g. width 304 gives -238. Any other index leaves (0, 0).
		int pos_x = 0;
		int pos_y = 0;
		if (mBackgroundIndex == 1)
		{
			if (mDirection == true)
			{
				pos_x = (int)-66;
				pos_y = (int)-50;
			}
			else
			{
				pos_x = -(int)(mBubbleIcon.transform.localScale.x - 66);
				pos_y = (int)-50;
			}
		}
		else if (mBackgroundIndex == 2)
		{
			if (mDirection == true)
			{
				pos_x = (int)-66;
				pos_y = (int)-39;
			}
			else
			{
				pos_x = -(int)(mBubbleIcon.transform.localScale.x - 66);
				pos_y = (int)-39;
			}
		}
		Vector3 p = Vector3.zero;
		p = mName.localPosition;
		p.x = pos_x;
		p.y = pos_y;
		mName.localPosition = p;
	}
	//
	private void OnAnimationEnd()
	{
		// Advances the dialogue through Next, which proceeds only while the manager's CheckState
		// passes.
		Next();
	}
	//
	public void Reset()
	{
		if (mAnim.IsPlaying(mAnimName))
		{
			mAnim.Stop(mAnimName);
		}
		// Restores the collapsed state: scale (0, 0, 1) is exactly what Show and StopAnim check
		// for before playing the intro.
		mCachedTransform.localPosition = new Vector3(0, 0, -0.1f);
		mCachedTransform.localRotation = Quaternion.identity;
		mCachedTransform.localScale = new Vector3(0, 0, 1);
	}
	//
	private void Next()
	{
		if(SingletonProvider<TalkContentManager>.Instance.CheckState())
		{
			SingletonProvider<TalkContentManager>.Instance.Next();
		}
	}
	//
	public void ChangeDirection(bool direction)
	{
		// Only the side and clip name change; the bubble keeps its mirrored layout until the
		// content Initiate runs again.
		mDirection = direction;
		if (mDirection == true)
		{
			mAnimName = "dialougeR";
		} 
		else
		{
			mAnimName = "dialougeL";
		}
	}
}
