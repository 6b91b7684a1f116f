/*
 * Turns a click on the plot screen into a single action, checked in priority order. A label still
 * typing is finished first, then TalkContentManager is stopped, then the story teller turns its
 * page. Only when the announcer is not busy and the opening tween is not running does the dialogue
 * advance to its next step.
 */
using UnityEngine;

public class PlotInput : MonoBehaviour {
    /// <summary>
    /// Set in Awake; Instance() returns null before that.
    /// </summary>
    private static PlotInput mInstance;
   
    public static PlotInput Instance()
    {
        return mInstance;
    }

    // Use this for initialization
    void Awake()
    {
        mInstance = this;
    }

    // Use this for initialization
    void Start () {
    
    }
    
    public GameObject mGameObject0;
    public GameObject mGameObject1;
    public GameObject mGameObject2;
    public GameObject mGameObject3;
    public GameObject mGameObject4;
    public GameObject mGameObject5;

	//touch things to see next
    void OnClick()
    {
        //label
        if (TalkContentViewController.Instance().CheckState())
        {
            TalkContentViewController.Instance().EndDisplayTalkContent();
        }else if (SingletonProvider<TalkContentManager>.Instance.CheckState())
        {
            SingletonProvider<TalkContentManager>.Instance.Stop();
        }
        //storyteller
        else if (StoryTeller.Instance().CheckState())
        {
            StoryTeller.Instance().Next();
        }
            //announce
        else if (!Announcer.Instance().CheckState() && !PlotController.Instance().IsAnimating)
        {
            // Reached only when no talk, story or announce presenter needs the click, so a single
            // click never both finishes a line and skips to the next one.
            PlotController.Instance().WorkAccrodExcel();
        }
        
        
    }
}
