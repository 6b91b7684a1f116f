/*
 * Drives one guide NPC's portrait and speech bubble. Awake finds the Content and Icon children;
 * InitWithGuideNPC then loads and faces the portrait, builds a state machine that starts idle and
 * registers with EntityManager, and collapses and prepares the bubble. Each frame Update ticks the
 * state machine, and messages are forwarded to it. Talk moves an idle NPC into the talk state.
 * Facing and bubble side can later be changed without reinitialising.
 */
using UnityEngine;

public class GuideNPCController : NPCController {
	//
	public const int TALK_CONTENT_LABEL_MAX_WIDTH = 450;
	//
	protected StateMachine<GuideNPCController> mStateMachine;
	//
	private GuideNPC mGuideNPC;
	//
	private Transform mCacheTransform;
	//
	public GuideNPCController(string pStrPhoto)
	{
		mStrPhoto = pStrPhoto;
	}
	//
	public StateMachine<GuideNPCController> StateMachine()
	{
		return mStateMachine;
	}
	//
	public GuideNPC GuideNPC
	{
		get{ return mGuideNPC; }
	}
	//
	public Transform CacheTransform
	{
		get{ return mCacheTransform; }
	}
	/// <summary>
	/// Inits the with guide NPC.
	/// </summary>
	/// <param name="guide_NPC">Guide_ NPC.</param>
	public void InitWithGuideNPC(GuideNPC guide_NPC)
	{
		mLabelWidthMax = TALK_CONTENT_LABEL_MAX_WIDTH;

		mGuideNPC = guide_NPC;
		mNPC = mGuideNPC;
		mNPCId = guide_NPC.nId;

		string photo_folder = string.Empty;
		// Portraits load from Maid512/ or NPC512/ depending on mIsMaid; if that load yields no
		// texture, the matching icon helper sets one on mPhoto instead.
		if (mNPC.mIsMaid)
		{
			photo_folder = "Maid512/";
		}
		else
		{
			photo_folder = "NPC512/";
		}
		mPhoto.mainTexture = MonoSingleton<CKResMgr>.ins.Load(photo_folder + guide_NPC.Photo, null) as Texture;
		if (mPhoto.mainTexture == null)
		{
			if (mNPC.mIsMaid)
			{
				UIMaidIcon512.SetTexture(mPhoto, guide_NPC.Photo);
			}
			else
			{
				UINPCIcon512.SetTexture(mPhoto, guide_NPC.Photo);
			}
		}
		mPhoto.MakePixelPerfect();

		// toward 2 mirrors the portrait with a 180-degree y rotation and 1 resets y to 0; any
		// other value keeps the current rotation.
		if (guide_NPC.toward == 2)
		{
			Quaternion rotation = mPhoto.transform.localRotation;
			Vector3 euler_angles = rotation.eulerAngles;
			euler_angles.y = 180;
			rotation.eulerAngles = euler_angles;
			mPhoto.transform.localRotation = rotation;
		}
		else if (guide_NPC.toward == 1)
		{
			Quaternion rotation = mPhoto.transform.localRotation;
			Vector3 euler_angles = rotation.eulerAngles;
			euler_angles.y = 0;
			rotation.eulerAngles = euler_angles;
			mPhoto.transform.localRotation = rotation;
		}

		InitStateMachine();

		// Zero x/y scale is the collapsed state the bubble's Show requires before it plays its
		// intro.
		Vector3 content_scale = mContent.transform.localScale;
		content_scale.x = 0;
		content_scale.y = 0;
		mContent.transform.localScale = content_scale;

		// mDialogueFrameToward 1 gives direction true and 2 gives false; any other value skips
		// this setup, so the bubble's animation name stays unset.
		if (mGuideNPC.mDialogueFrameToward == 1)
		{
			mContent.Initiate(mLabelWidthMax, true, mGuideNPC);
		}
		else if (mGuideNPC.mDialogueFrameToward == 2)
		{
			mContent.Initiate(mLabelWidthMax, false, mGuideNPC);
		}
	}
	/// <summary>
	/// Inits the state machine.
	/// </summary>
	public void InitStateMachine()
	{
		// Takes the next id from the shared static counter, so every call, including a repeated
		// one, gets a fresh id and registers the entity again.
		BaseGameEntity.IdIndex++;
		SetId(BaseGameEntity.IdIndex);

		mStateMachine = new StateMachine<GuideNPCController>(this);
		mStateMachine.SetCurrentState(GuideNPCStateIdle.Instance());

		EntityManager.Instance().RegisterEntity(this);
	}
	//
	private void Awake()
	{
		mContent = this.gameObject.transform.FindChild("Content").GetComponent<ContentAppearNew>();

		mCacheTransform = this.gameObject.transform;

		mPhoto = mCacheTransform.FindChild("Icon").GetComponent<UITexture>();
		// Adds a UITexture when the Icon child lacks one, so mPhoto is usable afterwards.
		if (mPhoto == null)
		{
			mPhoto = mCacheTransform.FindChild("Icon").gameObject.AddComponent<UITexture>();
		}
	}
	//
	private void Start()
	{
	}
	//
	private void Update()
	{
		// The state machine exists only after InitWithGuideNPC, so frames before that do nothing.
		if (mStateMachine != null)
		{
			mStateMachine.SMUpdate();
		}
	}
	/// <summary>
	/// Handles the message.
	/// </summary>
	/// <returns><c>true</c>, if message was handled, <c>false</c> otherwise.</returns>
	/// <param name="telegram">Telegram.</param>
	public override bool HandleMessage(Telegraph telegram)
	{
		// Requires InitWithGuideNPC to have run; before that mStateMachine is null.
		return mStateMachine.HandleMessage(telegram);
	}
	/// <summary>
	/// Changes the state.
	/// </summary>
	/// <param name="state">State.</param>
	public override void ChangeState(NPCState state)
	{
		// NPCState values other than Idle and Talk are ignored.
		switch (state)
		{
		case NPCState.Idle:
			mStateMachine.ChangeState(GuideNPCStateIdle.Instance());
			break;
		case NPCState.Talk:
			mStateMachine.ChangeState(GuideNPCStateTalk.Instance());
			break;
		}
	}
	/// <summary>
	/// Talk the specified talk_content.
	/// </summary>
	/// <param name="talk_content">Talk_content.</param>
	public override void Talk(string talk_content)
	{
		base.Talk(talk_content);

		// Only an idle NPC switches to Talk, so repeated Talk calls do not re-enter the talk
		// state.
		if (mStateMachine.CurrentState == GuideNPCStateIdle.Instance())
		{
			ChangeState(NPCState.Talk);
		}
	}
	/// <summary>
	/// Changes the toward.
	/// </summary>
	/// <param name="toward">Toward.</param>
	public override void ChangeToward(int toward)
	{
		// Stores the new facing on the NPC data, then applies the same rotation rule as
		// InitWithGuideNPC.
		mGuideNPC.toward = toward;

		if (toward == 2)
		{
			Quaternion rotation = mPhoto.transform.localRotation;
			Vector3 euler_angles = rotation.eulerAngles;
			euler_angles.y = 180;
			rotation.eulerAngles = euler_angles;
			mPhoto.transform.localRotation = rotation;
		}
		else if (toward == 1)
		{
			Quaternion rotation = mPhoto.transform.localRotation;
			Vector3 euler_angles = rotation.eulerAngles;
			euler_angles.y = 0;
			rotation.eulerAngles = euler_angles;
			mPhoto.transform.localRotation = rotation;
		}
	}
	/// <summary>
	/// Changes the content direction.
	/// </summary>
	/// <param name="direction">If set to <c>true</c> direction.</param>
	public override void ChangeContentDirection(bool direction)
	{
		// Forwards to the bubble, which swaps its animation name but keeps its current layout.
		mContent.ChangeDirection(direction);
	}
}
