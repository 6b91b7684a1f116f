/*
 * Slides a goal text panel up from y -70 to y 0 over half a second; its finish message calls
 * ClosePanel, which slides the panel back down over one second. OpenPanel returns early while Open
 * is set, so new goal text cannot replace text still showing. ClosePanelImm drops the panel and
 * clears its text at once.
 */
using UnityEngine;

public class GoalShow : MonoBehaviour {
	public UnityEngine.GameObject	 	Panel;
	public UILabel						Desc;
	
	
	// Private parma
	private bool 		Open;
	private bool 		Close;
	private float 		CloseTime;
	
	void Start(){
		Open=false;
		Close=false;
		CloseTime=0;
		Desc.text=string.Empty;
		Panel.transform.localPosition=new Vector3(0,	-70,	0);
	}
	public void OpenPanel(string PanelDesc,float CloseTimes){
		if(Open){
			return;
		}
		Open=true;
		Desc.text=PanelDesc;
		CloseTime=CloseTimes;
		TweenPosition tweenpos=TweenPosition.Begin(Panel, 0.5f, new Vector3(0,	0,	0));
		if(tweenpos.eventReceiver == null){
			tweenpos.delay=0;
			tweenpos.eventReceiver = this.gameObject;
			tweenpos.callWhenFinished = "ClosePanel";
			Close=false;
		}
	}
	public void ClosePanel(){
		if(Close){
			return;
		}
		Close=true;
		TweenPosition tweenpos=TweenPosition.Begin(Panel, 1f, new Vector3(0,	-70,	0));
		if(tweenpos.eventReceiver == null){
			tweenpos.delay=CloseTime;
			tweenpos.eventReceiver = this.gameObject;
			tweenpos.callWhenFinished = "EndClose";
			Open=false;
		}
	}
	public void ClosePanelImm(){
		Close=true;
		Desc.text=null;
		TweenPosition tweenpos=TweenPosition.Begin(Panel, 0.001f, new Vector3(0,	-70,	0));
		if(tweenpos.eventReceiver == null){
			tweenpos.delay=0;
			tweenpos.eventReceiver = null;
			tweenpos.callWhenFinished = null;
			Open=false;
		}		
	}
	public void EndClose(){
		
	}
}
