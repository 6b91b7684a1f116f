/*
 * Shows dialogue lines in a fixed set of labels, each a child of ContentAnchor driven by a
 * ContentAppear. In ordered mode (mIsOrder), DisplayTalkContent starts only the first line; each
 * time a label's ContentAppear raises mOnloop, OnContentLoop advances mContentIndex and starts the
 * next label. In unordered mode every line from mContentIndex up to mContentCount starts at once.
 * Initiate sets the count and sets the index to 0, so it must run before DisplayTalkContent;
 * CheckState tells callers whether the dialogue is still running.
 */
using UnityEngine;

public class TalkContentViewController : BasePanelController {

	static TalkContentViewController mInstance;
	public static TalkContentViewController Instance(){
		return mInstance;
	}

	/// <summary>
	/// 统计playarea的并且也要显示的对话
	/// </summary>
	/// <value>The content count.</value>
	int mContentCount;
	public int ContentCount{
		get{return mContentCount;}
		set{mContentCount = value;}
	}

	/// <summary>
	/// -1 means no dialogue is in progress; Initiate sets it to 0 and Reset sets it back to -1.
	/// </summary>
	int mContentIndex = -1;
	public int ContentIndex{
		get{return mContentIndex;}
		set{mContentIndex = value;}
	}

	/// <summary>
	/// 文字容器
	/// </summary>
	/// <value>The label warehouse.</value>
	ContentAppear[] mLabelWarehouse;

	Transform mCacheTransform;

	string[] mTalkContents;

	public bool mIsOrder = true;

	/// <summary>
	/// Clears the text of every label, not only the first content_count of them.
	/// </summary>
	public void Initiate(int content_count){
		mContentCount = content_count;
		mContentIndex = 0;
		for (int i = 0; i < mLabelWarehouse.Length; ++i){
			ContentAppear labcontent = mLabelWarehouse[i];
			UILabel textLabel = labcontent.gameObject.GetComponent<UILabel>();
			textLabel.text = string.Empty;
		}
	}

	// Use this for initialization
	void Start () {
		// mLabelWarehouse is built here in Start, so Initiate and DisplayTalkContent rely on Start
		// having already run.
		mInstance = this;
		mCacheTransform = this.gameObject.transform;
		Transform contentAnchor = mCacheTransform.FindChild("ContentAnchor");
		mLabelWarehouse = new ContentAppear[contentAnchor.childCount];
		// Label i shows line i, so ContentAnchor needs at least as many children as there are
		// lines.
		for (int i = 0; i < contentAnchor.childCount; ++i){
			GameObject childContent = contentAnchor.GetChild(i).gameObject;
			ContentAppear contentAppear = childContent.GetComponent<ContentAppear>();
			contentAppear.mOnloop += OnContentLoop;
			UILabel textLabel = contentAppear.gameObject.GetComponent<UILabel>();
			textLabel.text = string.Empty;
			mLabelWarehouse[i] = contentAppear;
		}
	}

    public void DisplayTalkContent(string[] talk_contents){
        if (mIsOrder)
        {
            // Ordered mode keeps the array so that OnContentLoop can fetch the later lines.
            mTalkContents = talk_contents;
            ContentAppear lbcontent = mLabelWarehouse[0];
            lbcontent.Initiate(talk_contents[0]);
        }
        else
        {
            // For example, after Initiate(3) this loop starts labels 0, 1 and 2 and leaves
            // mContentIndex at 3.
            while (mContentIndex < mContentCount)
            {
                ContentAppear lbcontent = mLabelWarehouse[mContentIndex];
                lbcontent.Initiate(talk_contents[mContentIndex]);
                mContentIndex++;
            }
        }
	}

	public void EndDisplayTalkContent(){
		// Only a single-line dialogue is ended and reset here.
		if (mContentCount == 1){
			ContentAppear lbcontent = mLabelWarehouse[0];
			lbcontent.EndAppear();
			Reset();
		}
	}

	public void Reset(){
		mContentCount = 0;
		mContentIndex = -1;
	}

	public bool CheckState(){
		bool flag = true;
		// A zero count means nothing is shown. In unordered mode the last label's LoopFlag
		// decides; in ordered mode the dialogue ends once OnContentLoop has moved the index to the
		// count, e.g. a count of 2 ends on the second loop event.
		if (ContentCount == 0){
			flag = false;
		}else if (!mIsOrder){
			ContentAppear content = mLabelWarehouse[mContentCount - 1];
			flag = content.LoopFlag;
		}else if (mContentIndex == mContentCount){
			flag = false;
		}
		return flag;
	}

	public void OnContentLoop(){
		if (mIsOrder){
			mContentIndex++;
			// No label is started past the last line, but the index still reaches mContentCount so
			// that CheckState sees the end.
			if (mContentIndex < mContentCount){
				ContentAppear lbcontent = mLabelWarehouse[mContentIndex];
				lbcontent.Initiate(mTalkContents[mContentIndex]);
			}
		}
	}

	/// <summary>
	/// 添加说话者的名字
	/// </summary>
	public void AddTalkerName(ref string[] talk_contents, int[] npcs){
		// A length mismatch is only logged, and the loop still runs over npcs.Length.
		if (talk_contents.Length != npcs.Length){
			Debug.LogError("can not add talk name");
		}
		for (int i = 0; i < npcs.Length; ++i){
			int npc_id = npcs[i];
			NPCInfoConf npc_info = NPCFactory.Instance().GetNPCInfoAccId(npc_id);
			string str = talk_contents[i];
			// Id 9 is prefixed with the player's name instead of a configured NPC name; every line
			// becomes "Name : text".
			if (npc_id == 9){
				str = Global.Instance.mPlayer.name + " : " + str;
			}else{
				str = npc_info.Name + " : " + str;
			}
			talk_contents[i] = str;
		}
	}
}
