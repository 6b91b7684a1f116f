using UnityEngine;

/// <summary>
/// Minimal MonoSingleton subclass; TestFun only writes a log line.
/// </summary>
public class TestMonoSigleton : MonoSingleton<TestMonoSigleton> {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void TestFun(){
        Debug.Log("test");
    }
}
