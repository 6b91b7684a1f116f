/*
 * Shows a sliding notice panel with a description, an optional item icon and an optional name
 * object. OpenPanel tweens the panel down from its hidden spot at y 500 to y 150 over 0.3 seconds
 * and names ClosePanel as the finish message, so the close tween starts on its own and slides the
 * panel back up over 0.8 seconds. ClosePanelImm clears the text and snaps the panel up at once.
 * The Close flag stops a second ClosePanel call from restarting the exit.
 */
using UnityEngine;

public class ChestShow : MonoBehaviour {
	
	public UnityEngine.GameObject	 	Panel;
	public UILabel						Desc;
	public UnityEngine.GameObject	 	Name;
	public UITexture					UIIcon;
	
	
	// Private parma
	private bool 		Open;
	private bool 		Close;
	private float 		CloseTime;
	
	void Awake(){
		Open=false;
		Close=false;
		CloseTime=0;
		Panel.transform.localPosition=new Vector3(0,	500,	-10);
	}
	public void OpenPanel(string PanelDesc,string ItemIcon,float CloseTimes,bool showName = true){
		
		if(showName){
			Name.SetActive(true);
		}else{
			Name.SetActive(false);
		}
		Open=true;
		Desc.text=PanelDesc;
		
		// A null icon name hides the texture object instead of loading a texture into it.
		if(ItemIcon != null){
			UIItemIcon96.SetTexture(UIIcon,ItemIcon);
			UIIcon.gameObject.SetActive(true);
		}else{
			UIIcon.gameObject.SetActive(false);
		}
		CloseTime=CloseTimes;
		TweenPosition tweenpos=TweenPosition.Begin(Panel, 0.3f, new Vector3(0,	150,	-10));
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
		TweenPosition tweenpos=TweenPosition.Begin(Panel, 0.8f, new Vector3(0,	500,	-10));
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
		TweenPosition tweenpos=TweenPosition.Begin(Panel, 0.001f, new Vector3(0,	500,	-10));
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
