/*
 * PickCheck flips Check and shows the true or false mark object to match; Start syncs the marks
 * with the initial value.
 */
using UnityEngine;

public class PickCheckBox : MonoBehaviour {
	
	public GameObject	CheckTureMark;
	public GameObject 	CheckFalseMark;
	public bool			Check=true;

	void Start(){
		UpdateCheck();
	}
	
	void PickCheck(){
		if(Check){
			Check=false;
		}else{
			Check=true;
		}
		UpdateCheck();
	}
	
	public void UpdateCheck(){
		if(Check){
			CheckTureMark.SetActive(true);
			CheckFalseMark.SetActive(false);
		}else{
			CheckTureMark.SetActive(false);
			CheckFalseMark.SetActive(true);
		}
	}
	
}
