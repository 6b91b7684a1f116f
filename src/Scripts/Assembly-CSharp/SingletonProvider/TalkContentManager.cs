/*
 * Plays a sequence of dialogue lines, one per ContentAppearNew, using parallel arrays for text,
 * background index and name-background flag. Initiate stores the arrays and shows the first line.
 * Each Next shows the following line, skips entries whose text is the literal string "null", and
 * after the last entry resets so that CheckState returns false. Stop rewinds and tells every
 * ContentAppearNew to stop its animation with its own text and flags.
 */
using UnityEngine;

public class TalkContentManager : SingletonProvider<TalkContentManager> {

	int mIndex = -1;
	public int Index{
		get{return mIndex;}
	}

	ContentAppearNew[] mContentAppearNew;
	string[] mContents;
	int[] mBackgroundsIndex;
	int[] m_sNameBackgroundFlags;
	int mCount;

	bool mIsShow = false;

	public void Initiate(ContentAppearNew[] content_appear_news, string[] contents, int[] backgrounds_index, int[] s_name_background_flags){
		// A mismatch is only logged; mCount comes from the ContentAppearNew array, so the other
		// arrays must be at least that long.
		if (content_appear_news.Length != contents.Length){
			Debug.LogError("count of contentAppearNew isn't equal to count of contents");
		}
		mContentAppearNew = content_appear_news;
		mContents = contents;
		mBackgroundsIndex = backgrounds_index;
		m_sNameBackgroundFlags = s_name_background_flags;
		mCount = mContentAppearNew.Length;
		Next();
	}

	public void Next(){
		mIndex++;
		// For example, with a count of 3, indexes 0 to 2 are shown and the fourth Next moves to 3
		// and resets.
		if (mIndex > mCount - 1){
			Reset();
			return;
		}
		mIsShow = true;
		ContentAppearNew ca = mContentAppearNew[mIndex];
		string str = mContents[mIndex];
		int bIndex = mBackgroundsIndex[Index];
        int b_sname_flagIndex = m_sNameBackgroundFlags[Index];
		if (str != "null"){
			ca.Initiate(str, bIndex, b_sname_flagIndex);
			ca.Show();
		}else{
			// Skipping recurses into Next; if every remaining entry is "null", the recursion
			// reaches the end and Reset clears mIsShow again.
			Next();
		}
	}

	public ContentAppearNew[] GetContentAppearNewAccNPCController(NPCController[] npcs_controller){
		ContentAppearNew[] result = new ContentAppearNew[npcs_controller.Length];
		for (int i = 0; i < npcs_controller.Length; ++i){
			NPCController nc = npcs_controller[i];
			// A missing Content is only logged, and null is stored in the result.
			if (nc.Content == null){
				Debug.LogError("npcController.Content == null");
			}
			result[i] = nc.Content;
		}
		return result;
	}

	void Reset(){
		mIndex = -1;
		mIsShow = false;
	}

	public bool CheckState(){
		return mIsShow;
	}

	public void Stop(){
		Reset();
		// Walks the stored arrays, so Initiate must have run before Stop.
		for (int i = 0; i < mContentAppearNew.Length; ++i){
			ContentAppearNew ca = mContentAppearNew[i];
			string str = mContents[i];
			int bIndex = mBackgroundsIndex[i];
            int bsIndex = m_sNameBackgroundFlags[i];
			ca.StopAnim(str, bIndex, bsIndex);
		}
	}
}
