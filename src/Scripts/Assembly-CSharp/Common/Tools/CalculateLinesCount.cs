/*
 * On start, logs diagnostic figures for the child label "Lab": its widget bounds, its line width
 * divided by its x scale, and an estimated line count. The estimate divides the text length by
 * that figure and rounds up, with a minimum of one line; e.g. 25 characters at 10 per line gives
 * 3.
 */
using UnityEngine;

public class CalculateLinesCount : MonoBehaviour {

	// Use this for initialization
	void Start () {
        var lab = this.gameObject.transform.FindChild("Lab").GetComponent<UILabel>();
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(lab.gameObject.transform);
        Debug.Log("size = " + b.size);

        float m = lab.lineWidth;
        int p = (int)(m / lab.gameObject.transform.localScale.x);
        Debug.Log(lab.text.Length);
        Debug.Log(m / lab.gameObject.transform.localScale.x + ", " + p);

        int n = lab.text.Length / p;
        if (lab.text.Length % p > 0 || n == 0){
            n++;
        }
        Debug.Log(n);
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
}
