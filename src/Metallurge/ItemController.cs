using UnityEngine;

public class ItemController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
}
