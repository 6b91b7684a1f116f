/*
 * Runs a plot dialogue as a chain of steps read from configuration tables. Start picks the table
 * set (test, beginner guide, or main or branch mission), Initiate indexes each table by id, and
 * WorkAccrodExcel is then called once per step, from Start, from PlotInput clicks and from the
 * skip button. Each step has a type and an id (mAfterType, mAfterId). Running a step shows it
 * through the matching presenter (NPC talk, announcer, story teller or item shower) and then reads
 * the row's own next type and id, so the rows link into a list that ends with an end or menu step.
 * Before a talk step, QuitLastDone closes whatever the previous step left open. Section changes
 * first preload NPC photos and play the black-band opening before the first line is spoken.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/*
 * class of planning and control the dialogue system
 */

 public class PlotController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; Instance() returns null before that, and a later controller's Awake
        /// replaces it.
        /// </summary>
        private static PlotController mInstance;

        public TalkContentViewController mTalkContentViewController;
        
        //trasform of plot controller gameobject
        private Transform mCacheTransform;
        //load the excel of infomation for every section and all content for the whole game
        private SectionInfoConf[] mSections;
        //for quick finding of content regard as id
        private Hashtable mSectionsH;
        //load the excel of information for every section
        private SectionContentConf[] mSectionContents;
        //for quick finding of content regard as id
        private Hashtable mSectionContentsH;
        //excel about story
        private StoryConf[] mStorys;
        //for quick finding of story regard as id
        private Hashtable mStorysH;
        //excel about progress animation
        private ProgressAnimConf[] mProgressAnims;
        //for quick finding of progress animation about id
        private Hashtable mProgressAnimsH;
        //excel about show item
        private ShowItemConf[] mShowItems;
        //for quick finding of show item about id
        private Hashtable mShowItemsH;
        //excel about send cards
        private SendCardsConf[] mSendCards;
        //for quick finding of send cards about id
        private Hashtable mSendCardsH;
        //excel about announce
        private AnnounceConf[] mAnnounces;
        //for quick finding of announce about id
        private Hashtable mAnnouncesH;

        //current chapter  
        private int mCurrentChapter;
        //current section
        private int mCurrentSection;
        //the used announce section 
        private int mCurrentSectionUsedAnnounce;
        //current dialogue content
        private int mCurrentSectionContent;
        //count of contents talked
        private int mCurrentContentCount;
        //flag of announce at begin of section
        private bool mAnnounceFlag;
        //flag of story at begin of section
        private bool mStoryFlag;
        
        //type after done in excel
        private DoSomethingType mAfterType;
        //id after done in excel
        private int mAfterId;

        //the type of new dialogue now
        private DoSomethingType mCurrentType;

        //record the background picture for next section
        private string mBgOfNextSection;
        
        //count the time of shake
        private float mHaveShakedTime = 0f;
        //shake time
        public float mNeedShakeTime = 0.5f;
        //flag of shake
        private bool mShakeFlag = false;

        //flag of first section
        private bool mFirstSection = true;
 
        //z value of talker while in dialogue
	    public float mMinZValue = -10f;

        /// <summary>
        /// Callback run once when the dialogue reaches its end step; PlotDialogue and
        /// PlotDialogueBeginnerGuide add to it with +=, so several handlers can be chained and all
        /// of them run.
        /// </summary>
        public delegate void DelegateDialogueEnd();
        /// <summary>
        /// Plot end handler, used by DialogueEnd and cleared right after it is invoked.
        /// </summary>
        private DelegateDialogueEnd mDelegate;
        public DelegateDialogueEnd Delegate
        {
            get
            {
                return mDelegate;
            }
            set
            {
                mDelegate = value;
            }
        }
        /// <summary>
        /// Beginner-guide end handler, used by BeginnerGuideDialogueEnd and cleared right after it
        /// is invoked.
        /// </summary>
        private DelegateDialogueEnd mDelegateB;
        public DelegateDialogueEnd DelegateB
        {
            get
            {
                return mDelegateB;
            }
            set
            {
                mDelegateB = value;
            }
        }

        //up black band
        public UITexture mUpBanner;
        //down black band
        public UITexture mDownBanner;

        //flag of animation states
        private bool mIsAnimating = false;
        //public access of animation states
        public bool IsAnimating
        {
            get
            {
                return mIsAnimating;
            }
        }

        /// <summary>
        /// When true, Start loads the test tables and begins at content id 1 in the first test
        /// section, ignoring the values recorded by the dialogue providers.
        /// </summary>
        public bool mIsTest = false;

        //kind of dialogue
        public enum E_DialogueType
        {
            None = 0,
            BeginnerGuide,
            Plot,
        }
        /// <summary>
        /// Chooses which end step the skip button jumps to: BeginnerGuide leads to
        /// BeginnerGuideDialogueEnd, Plot to DialogueEnd, and None leaves the next step unchanged.
        /// </summary>
        private E_DialogueType m_dialogueType;
        public E_DialogueType DialogueType
        {
            get
            {
                return m_dialogueType;
            }
            set
            {
                m_dialogueType = value;
            }
        }

        //mark the audio now
        private string mLastAudio;
        /// <summary>
        /// The string the first PlayBGM call of this dialogue returned; it is replayed when either
        /// end step runs.
        /// </summary>
        public string LastAudio
        {
            get
            {
                return mLastAudio;
            }
        }
        //mark the audio of last content
        private string mLastContentAudio = "N/A";

        //theatre open flag
        private bool mTheatreOpenFlag = false;

        /// <summary>
        /// Section id to the distinct NPC ids speaking or taking part in that section, built at the
        /// end of Initiate and read on each section change to choose which photos to preload.
        /// </summary>
        private Hashtable mSectionNPCsH;

        public static PlotController Instance()
        {
            return mInstance;
        }

        # region public acess of data 
        public SectionInfoConf[] Sections
        {
            get
            {
                return mSections;
            }
        }
        public Hashtable SectionsH
        {
            get
            {
                return mSectionsH;
            }
        }

        public SectionContentConf[] SectionContents
        {
            get
            {
                return mSectionContents;
            }
        }
        public Hashtable SectionContentsH
        {
            get
            {
                return mSectionContentsH;
            }
        }
        public ShowItemConf[] ShowItems
        {
            get
            {
                return mShowItems;
            }
        }

        public DoSomethingType AfterType
        {
            get
            {
                return mAfterType;
            }
        }

        public DoSomethingType CurrentType
        {
            get
            {
                return mCurrentType;
            }
        }
        #endregion

        //control the plot excel
	    void Awake()
        {
            //initiate
            mInstance = this;
            mCacheTransform = gameObject.transform;
            SingletonProvider<ConfigureManager>.Instance.DistinctPlot();
        }
        
 

        //start
        void Start()
        {
	        // PlotDialogue.ShowFlag is true only between its Show and Hide, so a false flag means
	        // a beginner-guide or test dialogue and a true flag means a mission dialogue.
	        if (!SingletonProvider<PlotDialogue>.Instance.ShowFlag){
                if(mIsTest){
                    Initiate(StaticConfigure.ins.testSections,StaticConfigure.ins.testSectionContents,StaticConfigure.ins.testShowItems,StaticConfigure.ins.testStorys);
                    mAfterType = DoSomethingType.Talk;
                    mAfterId = 1;
                    // The section whose opening announce and story WorkAccrodExcel checks; it is
                    // set only here, so only the starting section gets them.
                    mCurrentSectionUsedAnnounce = mSections[0].SectionId;
                }else{
                    Initiate(StaticConfigure.ins.sections,StaticConfigure.ins.sectionContents,StaticConfigure.ins.showItems,StaticConfigure.ins.storys,
                             StaticConfigure.ins.progressAnims,StaticConfigure.ins.announces);
        
		            mAfterType = DoSomethingType.Talk;
                    mAfterId = SingletonProvider<PlotDialogueBeginnerGuide>.Instance.StartContentId;
                    mCurrentSectionUsedAnnounce = SingletonProvider<PlotDialogueBeginnerGuide>.Instance.SectionId;
                    // When the caller asked for no animation, ReadyAnim opens the theatre at once,
                    // so the first talk runs without the band tween.
                    if (!SingletonProvider<PlotDialogueBeginnerGuide>.Instance.IsAnim)
                    {
                        ReadyAnim();
                    }
                }
            }  
            else{
	            if(SingletonProvider<PlotDialogue>.Instance.IsMain){
                    Initiate(StaticConfigure.ins.missionSectionsInfo,StaticConfigure.ins.missionSectionContents,
				        StaticConfigure.ins.missionShowItemsInfo,StaticConfigure.ins.missionStorysInfo,null,StaticConfigure.ins.missionAnnouncesInfo);
                }else{
                    Initiate(StaticConfigure.ins.branchMissionSectionsInfo,StaticConfigure.ins.branchMissionSectionContents,StaticConfigure.ins.branchMissionShowItemsInfo,
                        StaticConfigure.ins.branchMissionStorysInfo,null,StaticConfigure.ins.branchMissionAnnounces);
                }
                mAfterType = DoSomethingType.Talk;
                mAfterId = SingletonProvider<PlotDialogue>.Instance.StartContentId;
                mCurrentSectionUsedAnnounce = SingletonProvider<PlotDialogue>.Instance.SectionId;
                if (!SingletonProvider<PlotDialogue>.Instance.IsAnim)
                {
                    ReadyAnim();
                }
            }
            
            // NPCFactory and all tables must be ready before the first WorkAccrodExcel call below,
            // which may speak immediately.
            NPCFactory.Instance().Init(mCacheTransform);
 
            WorkAccrodExcel();
        }
/// <summary>
/// Photo package created on the most recent section change and released when this object is
/// destroyed.
/// </summary>
private CKResPackage mPack;
        void OnDestroy()
        {
            CKResPackage.Destroy(mPack);
        }


        //initiate the dictionary
	    public void Initiate(SectionInfoConf[] sections,SectionContentConf[] section_contents,ShowItemConf[] show_items,StoryConf[] storys,
            ProgressAnimConf[] progress_anims = null,AnnounceConf[] announces = null){
            
            //sections
            mSections = sections;
            // Each table is rebuilt on every call. A null array leaves its table empty, and a
            // duplicate id makes Hashtable.Add throw ArgumentException.
            mSectionsH = new Hashtable();
            if(mSections != null){
		        foreach(SectionInfoConf mSection in mSections){
			        mSectionsH.Add(mSection.SectionId,mSection);
                }
            }
            
            //section_contents
            mSectionContents = section_contents;
            mSectionContentsH = new Hashtable();
            if (mSectionContents != null)
            {
                foreach (SectionContentConf mSectionContent in mSectionContents)
                {
                    mSectionContentsH.Add(mSectionContent.ContentId, mSectionContent);
                }
            }

            //show_items
            mShowItems = show_items;
            mShowItemsH = new Hashtable();
            if (mShowItems != null)
            {
                foreach (ShowItemConf mShowItem in mShowItems)
                {
                    mShowItemsH.Add(mShowItem.ShowItemId, mShowItem);
                }
            }

            //storys
            mStorys = storys;
            mStorysH = new Hashtable();
            if (mStorys != null)
            {
                foreach (StoryConf mStory in mStorys)
                {
                    mStorysH.Add(mStory.StoryId, mStory);
                }
            }

            //progress_anims
            mProgressAnims = progress_anims;
            mProgressAnimsH = new Hashtable();
            if (mProgressAnims != null)
            {
                foreach (ProgressAnimConf mProgressAnim in mProgressAnims)
                {
                    mProgressAnimsH.Add(mProgressAnim.Id, mProgressAnim);
                }
            }

            //announces
            mAnnounces = announces;
            mAnnouncesH = new Hashtable();
            if (mAnnounces != null)
            {
                foreach (AnnounceConf mAnnounce in mAnnounces)
                {
                    mAnnouncesH.Add(mAnnounce.Id, mAnnounce);
                }
            }

            //section content
            mSectionNPCsH = new Hashtable();
            // Groups NPC ids by section, assuming contents are ordered so that each section's rows
            // are contiguous. When SectionId changes, the ids gathered so far are stored under the
            // previous section and the list is cleared; the first change therefore stores under
            // the starting key 0. A section that appears in two separate runs would be added twice
            // and throw. Unlike the tables above, this loop needs section_contents to be non-null.
            int section= 0;
            List<int> npcs = new List<int>();
            for(int i=0;i<mSectionContents.Length;i++){
                SectionContentConf _content = mSectionContents[i];
                // The last row must also flush its own section, since no further change will
                // trigger it.
                if (i == mSectionContents.Length - 1)
                {
                    if (_content.SectionId != section)
                    {
                        int[] prev_npcs = npcs.Distinct().ToArray();
                        mSectionNPCsH.Add(section, prev_npcs);
                        section = _content.SectionId;

                        npcs.Clear();
                    }
                    // NPCId and ParticipateNPCId are joined with '_' and then split, e.g. "3_5"
                    // and "7" become "3_5_7", which gives [3, 5, 7].
                    string[] nms = (_content.NPCId + '_' + _content.ParticipateNPCId).Split('_');
                    int[] nmis = PublicFunction.TranslateStringS(nms);

                    npcs.AddRange(nmis);
                    int[] last_npcs = npcs.Distinct().ToArray();
                    mSectionNPCsH.Add(section, last_npcs);
                }
                else {
                    if (_content.SectionId != section)
                    {
                        int[] section_npcs = npcs.Distinct().ToArray();
                        mSectionNPCsH.Add(section, section_npcs);
                        section = _content.SectionId;

                        npcs.Clear();
                    }
                    string[] nms = (_content.NPCId + '_' + _content.ParticipateNPCId).Split('_');
                    int[] nmis = PublicFunction.TranslateStringS(nms);

                    npcs.AddRange(nmis);
                }

            }

        }
		
	    #region update
        // Update is called once per frame
        void Update()
        {
            // Shake runs for mNeedShakeTime seconds, 0.5 by default, measured by accumulating
            // frame times; the position is then reset to x = y = 0 so that the animation's offset
            // does not remain.
            if (mShakeFlag == true)
            {
                mHaveShakedTime += Time.deltaTime;
                if (mHaveShakedTime > mNeedShakeTime)
                {
                    StopShake();
                    Vector3 _localpos = transform.localPosition;
                    _localpos.x = _localpos.y = 0f;
                    transform.localPosition = _localpos;
                }
            }
        }
        
        //one content 
        private void SomebodysTalk(NPCController[] npcs_controller,string[] talk_contents)
        {
            // A mismatch is only logged. The loop runs over the speakers, so fewer strings than
            // speakers throws IndexOutOfRangeException, and any extra strings are ignored.
            if (npcs_controller.Length != talk_contents.Length)
            {
                Debug.LogError("count of contents is not equal to count of talkers");
            }
            for (int i = 0; i < npcs_controller.Length; i++)
            {
                NPCController _npccontroller = npcs_controller[i];
                string _talk_content = talk_contents[i];
                _npccontroller.Talk(_talk_content);
            }
        }

        //do talk in plot excel
        private void DoTalk()
        {
            // Reads the row for mAfterId, which WorkAccrodExcel has just checked is a talk row.
            SectionContentConf _section_content = (SectionContentConf)mSectionContentsH[mAfterId];
            
            mCurrentContentCount++;
            // Participant ids are underscore-separated numbers, e.g. "4_9" gives [4, 9], and are
            // passed to NPCFactory.QuitDisplayNPC before the speakers are set up.
            string participate =  _section_content.ParticipateNPCId;
                            string[] par_strs = participate.Split('_');
                            int[] par_ids = PublicFunction.TranslateStringS(par_strs);
            NPCFactory.Instance().QuitDisplayNPC(par_ids);
             
            // Advances the chain before rendering, so that the next WorkAccrodExcel call reads
            // this row's follow-up step, and QuitLastDone can compare the step now shown with the
            // one coming next.
            mCurrentType = mAfterType;
            mAfterType = (DoSomethingType)_section_content.SomethingType;
            mAfterId = _section_content.SomethingId;

            string npcids_s = _section_content.NPCId;
            string[] npcids_ss = npcids_s.Split('_');
            int npcs = npcids_ss.Length;
            // More than three speakers is only logged; processing continues.
            if (npcs > 3)
            {
                Debug.LogError("content count greater than 3");
            }

            int[] npcids_i = NPCFactory.Instance().GetNPCSIdAccNPCSIdString(npcids_s);

            string _npc_index_s = _section_content.NPCPositionIndex;
            string[] _npc_index_ss = _npc_index_s.Split('_');
            int[] _npc_index_i = PublicFunction.TranslateStringS(_npc_index_ss);

            string _npc_toward_s = _section_content.NPCTowardFlag;
            string[] _npc_toward_ss = _npc_toward_s.Split('_');
            int[] _npc_toward_i = PublicFunction.TranslateStringS(_npc_toward_ss);

            string _dialogue_frame_s = _section_content.DialogueFrameTowardFlag;
            string[] _dialogue_frame_ss = _dialogue_frame_s.Split('_');
            int[] _dialogue_frame_i = PublicFunction.TranslateStringS(_dialogue_frame_ss);

            string _npc_name_flag_s = _section_content.NPCNameFlag;
            string[] _npc_name_flag_ss = _npc_name_flag_s.Split('_');
            int[] _npc_name_flag_i = PublicFunction.TranslateStringS(_npc_name_flag_ss);

            NPCController[] npcs_controller = NPCFactory.Instance().GetNPCSControllerAccNPCSIdString(npcids_s
                                                    , _npc_index_i,
                                                    _npc_toward_i, _dialogue_frame_i,_npc_name_flag_i);
            ContentAppearNew[] contents = SingletonProvider<TalkContentManager>.Instance.GetContentAppearNewAccNPCController(npcs_controller);
            // With a local player, the text is chosen by career through GetCententValue; otherwise
            // the plain ContentValue is used. '#' separates one text per speaker, in the same
            // order as the NPCId list.
            string[] talk_contents = (Singleton<PlayerInfoManager>.ins.LocalPlayer != null ? _section_content.GetCententValue(Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.career) : _section_content.ContentValue).Split('#');
            SomebodysTalk(npcs_controller, talk_contents);

            // Display state and talking z value are updated only after the texts are assigned, so
            // they apply to this line's speakers.
            NPCFactory.Instance().ChangeDisplayNPCState(npcids_i);
            NPCFactory.Instance().ChangeTalkingNPCZValue();

            // Background and name-background flags are underscore-separated integers, passed with
            // the texts to TalkContentManager.
            int[] backgrounds = PublicFunction.TranslateStringS(_section_content.BackgroundIndex.Split('_'));
            int[] name_backgrounds = PublicFunction.TranslateStringS(_section_content.NameBackgroundFlag.Split('_'));
            SingletonProvider<TalkContentManager>.Instance.Initiate(contents, talk_contents, backgrounds, name_backgrounds);

            if (_section_content.IsAttack == 1)
            {
                Shake();
            }
        }

        //do announce
        private void DoAnnounce()
        {
            // Marks the current step as an announce before mAfterType is replaced by the announce
            // row's next step.
            mCurrentType = mAfterType;
            
            AnnounceConf _announce = (AnnounceConf)mAnnouncesH[mAfterId];
            Announcer.Instance().Announce(_announce.Content);

            mAfterType = (DoSomethingType)_announce.DoSomethingType;
            mAfterId = _announce.DoSomethingId;
        }

        //do announce excellent
        private void DoAnnounceAtBegin(string str)
        {
            // Used only for a section's opening announce, which does not advance mAfterType or
            // mAfterId, so the chain continues from the step set in Start.
            mCurrentType = DoSomethingType.Announce;

            Announcer.Instance().Announce(str);
        }
        

        //do tell story
        private void DoTellStory()
        {
            // Reads the story row at mAfterId, shows its first page, and then moves the chain on
            // to the row's next step.
            mCurrentType = mAfterType;

            StoryConf _story_conf = (StoryConf)mStorysH[mAfterId];

            string _types_s = _story_conf.Type;
            string[] _types_ss = _types_s.Split('_');
            // Type is a list of underscore-separated integers, each cast to SpriteOrTexture, e.g.
            // "0_1" gives one entry per page.
            SpriteOrTexture[] _types = new SpriteOrTexture[_types_ss.Length];
            for (int i = 0; i < _types_ss.Length; i++)
            {
                _types[i] = (SpriteOrTexture)int.Parse(_types_ss[i]);
            }

            string _contents_s = _story_conf.Contents;
            // Contents holds localization keys separated by '-'; each is replaced by its localized
            // text before being passed to StoryTeller.
            string[] _contents_ss = _contents_s.Split('-');

            for(int i=0;i<_contents_ss.Length;i++){
                string key = _contents_ss[i];
                _contents_ss[i] = Localization.instance.Get(key);
            }

            StoryTeller.Instance().Initiate(_types, _story_conf.StoryImages.Split('_'), _story_conf.SpriteName.Split('-'), _contents_ss);
            StoryTeller.Instance().Next();
            mAfterType = (DoSomethingType)_story_conf.SomethingType;
            mAfterId = _story_conf.SomethingId;
        }

        //do tell story excellent
        private void DoTellStoryAtBegin(StoryConf story_conf)
        {
            // Same page setup as DoTellStory, but the chain is left unchanged because this is a
            // section's opening story.
            mCurrentType = DoSomethingType.Story;

            string _types_s = story_conf.Type;
            string[] _types_ss = _types_s.Split('_');
            SpriteOrTexture[] _types = new SpriteOrTexture[_types_ss.Length];
            for (int i = 0; i < _types_ss.Length; i++)
            {
                _types[i] = (SpriteOrTexture)int.Parse(_types_ss[i]);
            }

            string _contents_s = story_conf.Contents;
            string[] _contents_ss = _contents_s.Split('-');

            for (int i = 0; i < _contents_ss.Length; i++)
            {
                string key = _contents_ss[i];
                _contents_ss[i] = Localization.instance.Get(key);
            }

            StoryTeller.Instance().Initiate(_types, story_conf.StoryImages.Split('_'), story_conf.SpriteName.Split('-'), _contents_ss);
            StoryTeller.Instance().Next();
        }

        //do show
        private void DoShow()
        {
            mCurrentType = mAfterType;

            // ItemShower receives the id itself; the row here is read only for its next step.
            ShowItemConf _show_conf = (ShowItemConf)mShowItemsH[mAfterId];
            ItemShower.Instance().Initiate(mAfterId);
            ItemShower.Instance().StartShow();

            mAfterType = (DoSomethingType)_show_conf.SomethingType;
            mAfterId = _show_conf.SomethingId;
        }

        //do show cards
        private void DoShowCards()
        {
            // Only records the step type; no presenter is opened.
            mCurrentType = mAfterType;
        }

        
        //do something done in last dialogue
        private void QuitLastDone()
        {
            //if talk content can be stop
            if (mCurrentType == DoSomethingType.Talk)
            {
                // After talk, the music keeps playing when the next step is another talk or a
                // show, and stops for any other step. For example, talk followed by announce stops
                // BGM and resets the last-content audio to "N/A".
                if (mAfterType != DoSomethingType.Talk)
                {
                    if (mAfterType != DoSomethingType.Show)
                    {
                        MonoSingleton<AudioManager>.ins.StopBGM();
                        mLastContentAudio = "N/A";
                    }
                }
            }

            //if announce can't be stop
            if (mCurrentType == DoSomethingType.Announce)
            {
                // An announce stays up while another announce or either dialogue end step follows,
                // and is closed before any other step.
                if (mAfterType != DoSomethingType.Announce
					&& mAfterType != DoSomethingType.BeginnerGuideDialogueEnd
					&& mAfterType!= DoSomethingType.DialogueEnd)
                {
                    Announcer.Instance().QuitAnnounce();
                }
            }

            //if story teller can't be stop
            if (mCurrentType == DoSomethingType.Story)
            {
                if (mAfterType != DoSomethingType.Story)
                {
                    StoryTeller.Instance().QuitTell();
                }
            }

            //if show item can't be stop
            if (mCurrentType == DoSomethingType.Show)
            {
                if (mAfterType != DoSomethingType.Show)
                {
                    ItemShower.Instance().QuitShow();
                }
            }
        }
        #endregion

        #region  magic method
        //mAfterType  mAfterId	
	    //the key function
        public void WorkAccrodExcel()
        {
            //work accrod SectionInfoConf
            SectionInfoConf _section_info = (SectionInfoConf)mSectionsH[mCurrentSectionUsedAnnounce];
            // Priority on each call: the starting section's announce, then its story, each at most
            // once since the flags are never reset, then the next chain step. An id of -1 means
            // the section has none.
            if (_section_info.AnnounceId != -1 && !mAnnounceFlag)
            {
                AnnounceConf mAnnounce = (AnnounceConf)mAnnouncesH[_section_info.AnnounceId];
                DoAnnounceAtBegin(mAnnounce.Content);
                mAnnounceFlag = true;
            }
            else if (_section_info.StoryID != -1 && !mStoryFlag)
            {

                StoryConf _story_conf = (StoryConf)mStorysH[_section_info.StoryID];
                // A missing story leaves mStoryFlag false, so the next call tries it again.
                if (_story_conf == null)
                {
                    Debug.LogWarning("story is null, " + _section_info.StoryID);
                    return;
                }
                DoTellStoryAtBegin(_story_conf);
                mStoryFlag = true;
            }
            else
            {
                //work accrod SectionContentConf
                QuitLastDone();

                // Talk steps set up music and the section before speaking; the actual DoTalk may
                // be deferred to a photo-load or tween callback.
                if (mAfterType == DoSomethingType.Talk)
                {
                    SectionContentConf _section_content = (SectionContentConf)mSectionContentsH[mAfterId];

                    // "N/A" means no music. The same track as the previous line is not restarted,
                    // so consecutive lines that share a track play it without a break.
                    if (_section_content.Audio != "N/A")
                    {
                        if (_section_content.Audio != mLastContentAudio)
                        {
                            string _last_audio = MonoSingleton<AudioManager>.ins.PlayBGM(_section_content.Audio);
                            mLastContentAudio = _section_content.Audio;
                            if (mLastAudio == null)
                            {
                                mLastAudio = _last_audio;
                            }
                        }
                    }
                    else
                    {
                        MonoSingleton<AudioManager>.ins.StopBGM();
                        mLastContentAudio = "N/A";
                    }

                    // mCurrentSection starts at 0, so the first talk step counts as a section
                    // change unless its section id is 0.
                    if (_section_content.SectionId != mCurrentSection)
                    {
                        mCurrentSection = _section_content.SectionId;
                        if (mFirstSection)
                        {
                            mFirstSection = false;
                        }
                        SectionInfoConf _section_info_to_background = (SectionInfoConf)mSectionsH[mCurrentSection];
                        BackgroundTransform.Instance().Translate(_section_info_to_background.Background);


                        // Builds the photo list for every NPC in the new section so that all are
                        // loaded before the first line.
                        int[] _npcs = (int[])mSectionNPCsH[mCurrentSection];
                        List<string> _photoNames = new List<string>();
                        for (int i = 0; i < _npcs.Length; i++)
                        {
                            NPCInfoConf _npc = NPCFactory.Instance().GetNPCInfoAccId(_npcs[i]);
                            if (_npc == null)
                            {
                                Debug.LogError("npc not find, id is " + _npcs[i]);
                            }
                            // Ids 101 to 150 get four numbered photos, e.g. a PhotoName P gives
                            // NPC512/P_1 to NPC512/P_4. Other NPCs get one photo from Maid512 when
                            // IsMaid is 1 or from NPC512 when it is 0; any other value adds none.
                            if (_npc.NPCId > 100 && _npc.NPCId < 151)
                            {
                                for (int l = 1; l < 5; l++)
                                {
                                    _photoNames.Add("NPC512/" + _npc.PhotoName + '_' + l);
                                }
                            }
                            else
                            {
                                if (_npc.IsMaid == 1)
                                {
                                    _photoNames.Add("Maid512/" + _npc.PhotoName);
                                }
                                else if (_npc.IsMaid == 0)
                                {
                                    _photoNames.Add("NPC512/" + _npc.PhotoName);
                                }
                            }
                        }
                        // Loading is asynchronous; the connecting menu stays up until
                        // OnLoadNPCPhotosComp hides it and starts the talk.
                        mPack = CKResPackage.Create(OnLoadNPCPhotosComp, _photoNames.ToArray(), 0, 12f, 0, false, 0);
                        Singleton<MenuConnecting>.ins.Show();
                    }
                    else
                    {
                        // On the first line of a dialogue, the band opening runs first and its
                        // tween callback calls DoTalk.
                        if (!mTheatreOpenFlag)
                        {
                            StartAnim();
                        }
                        else {
                            DoTalk();
                        }
                    }
                    // A talk resets the overlay depth. Each following announce, story or show step
                    // goes 10 lower, so the first overlay is at -20, then -30, and so on, stacking
                    // each new overlay above the previous one.
                    mMinZValue = -10f;
                }
                else if (mAfterType == DoSomethingType.Announce)
                {
                    DoAnnounce();
                    float zvalue = mMinZValue = mMinZValue - 10f;
                    Announcer.Instance().ChangeZValue(zvalue);
                }
                else if (mAfterType == DoSomethingType.Story)
                {
                    DoTellStory();
                    float zvalue = mMinZValue = mMinZValue - 10f;
                    StoryTeller.Instance().ChangeZValue(zvalue);
                }
                else if (mAfterType == DoSomethingType.Show)
                {
                    DoShow();
                    float zvalue = Instance().mMinZValue = Instance().mMinZValue - 10f;
                    ItemShower.Instance().ChangeZValue(zvalue);
                }
                else if (mAfterType == DoSomethingType.ObtainCards)
                {
                }
                else if (mAfterType == DoSomethingType.MainMenu)
                {
                    NPCFactory.Instance().ClearPool();
                    Singleton<MenuPlot>.ins.Unload();
                    // Tears down the plot screen and returns to the lobby state.
                    MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Lobby));
                }
				else if (mAfterType == DoSomethingType.DialogueEnd) {
					MonoSingleton<AudioManager>.ins.PlayBGM(mLastAudio);
					// With a handler, the screen fades to black, the dialogue is hidden, the
					// handler runs and is cleared, and then the screen fades back in. Without one,
					// the plot is torn down and play returns to the lobby.
					if (mDelegate != null) {
						
						Singleton<MenuBlackScreen>.ins.FadeIn(Color.black,()=>{
							SingletonProvider<PlotDialogue>.Instance.Hide();
							mDelegate();
							mDelegate = null;
							Singleton<MenuBlackScreen>.ins.FadeOut();
						},false);
					} else {
	                    NPCFactory.Instance().ClearPool();
	                    Singleton<MenuPlot>.ins.Unload();
						MonoSingleton<GameStateManager>.ins.ChangeToState(typeof(GS_Lobby));
					}
                } 
                else if (mAfterType == DoSomethingType.TestDialogueEnd)
                {
                    mLastAudio = string.Empty;
                    // The test end fades in a label found in a child named "End" instead of
                    // leaving the scene.
                    Transform end = mCacheTransform.FindChild("End");
                    LabelFade lf = end.GetComponent<LabelFade>();
                    lf.StartFade();
                }
                else if (mAfterType == DoSomethingType.BeginnerGuideDialogueEnd)
                {
                    MonoSingleton<AudioManager>.ins.PlayBGM(mLastAudio);
					if (mDelegateB != null) {
						Singleton<MenuBlackScreen>.ins.FadeIn(Color.black,()=>{
							SingletonProvider<PlotDialogueBeginnerGuide>.Instance.Hide();
							mDelegateB();
							mDelegateB = null;
							Singleton<MenuBlackScreen>.ins.FadeOut();
						},false);
					} else {
						NPCFactory.Instance().ClearPool();
						Singleton<MenuPlot>.ins.Unload();
						Singleton<MenuMessageBox>.ins.Show(Localization.instance.Get("ERR_DelegateNull"),string.Empty);
					}                   
                }else {
	                Debug.LogError("unknown do something type, " + mAfterType);
					// Any type not handled above is logged, and the beginner-guide manager is
					// moved to its next state.
					BeginnerGuideManager.Instance().NextState();
				}
            }
        }
	            #endregion

        #region  call back of other component
	    //shake the whole screen
        private void Shake()
        {
            // Plays the screen_shake clip once; Update stops it after mNeedShakeTime.
            mShakeFlag = true;
            gameObject.animation["screen_shake"].wrapMode = WrapMode.Once;
            gameObject.animation.Play("screen_shake");
        }

        //stop shake
        private void StopShake()
        {
            mShakeFlag = false;
            gameObject.animation.Stop();

            mHaveShakedTime = 0f;
        }
        
        //start anim
        void StartAnim()
        {
            // mIsAnimating blocks PlotInput from advancing the dialogue until the tween ends.
            mIsAnimating = true;

            //set black banner position
            Vector3 _uppos = mUpBanner.transform.localPosition;
            // The bands start at y = 32 (upper) and y = -32 (lower) and swap to -32 and 32 over
            // one second; the tween targets set x to 0.
            _uppos.y = 32f;
            mUpBanner.transform.localPosition = _uppos;
            Vector3 _totalup = new Vector3(0,-32f,0);
            TweenPosition _twup = TweenPosition.Begin(mUpBanner.gameObject, 1f, _totalup);
            // Only the upper band's tween reports completion, and the callback is attached only if
            // the tween has no receiver yet, so it is not doubled when the tween is reused.
            if (_twup.eventReceiver == null)
            {
                _twup.eventReceiver = gameObject;
                _twup.callWhenFinished = "OnTweenPositionEnd";
            }

            _uppos = mDownBanner.transform.localPosition;
            _uppos.y = -32f;
            mDownBanner.transform.localPosition = _uppos;
            _totalup = new Vector3(0, 32f, 0);
            _twup = TweenPosition.Begin(mDownBanner.gameObject, 1f, _totalup);

            //start bg anim
            BackgroundTransform.Instance().StartAnim();
        }

        void ReadyAnim()
        {
            // Skips the opening: bands jump straight to their end positions and later talks run
            // DoTalk directly.
            mTheatreOpenFlag = true;

            SetBannerPosNormal();

            BackgroundTransform.Instance().SetPlotBackgroundEffect();
        }
        //set banner pos
        void SetBannerPosNormal()
        {
            //start panel position
            Vector3 _uppos = mUpBanner.transform.localPosition;
            // These are the positions the StartAnim tweens end at, with the current x kept.
            _uppos.y = -32f;
            mUpBanner.transform.localPosition = _uppos;

            _uppos = mDownBanner.transform.localPosition;
            _uppos.y = 32f;
            mDownBanner.transform.localPosition = _uppos;
        }

        //callback of animation
        private void OnTweenPositionEnd()
        {
            // Opening finished: input is allowed again and the first line is spoken.
            mIsAnimating = false;
            mTheatreOpenFlag = true;

            DoTalk();
        }


        void OnLoadNPCPhotosComp()
        {
	        Singleton<MenuConnecting>.ins.Hide();
            // Same choice as WorkAccrodExcel's same-section case: open the theatre first if
            // needed, otherwise speak.
            if (!mTheatreOpenFlag)
            {
                StartAnim();
            }
            else
            {
                DoTalk();
            }
        }

        #endregion

        #region  custom events call back
        void OnButtonClickSkip(GameObject go)
        {
            // Forces the end step, but WorkAccrodExcel still gives priority to the starting
            // section's announce and story, so a skip before they have run shows them first.
            if (m_dialogueType == E_DialogueType.BeginnerGuide)
            {
                mAfterType = DoSomethingType.BeginnerGuideDialogueEnd;
            }else if(m_dialogueType == E_DialogueType.Plot){
				mAfterType = DoSomethingType.DialogueEnd;
			}
            // QuitLastDone inside this call still sees the step shown before the skip, and closes
            // or keeps it against the new end type.
            WorkAccrodExcel();
            MonoSingleton<WWWConnect>.ins.LogDMPTutorialSkipAction("Dialogue", mCurrentSection);
        }
        #endregion
    }
