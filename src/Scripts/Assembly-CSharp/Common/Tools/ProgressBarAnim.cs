/*
 * Animates the UISlider on the same object at mSpeed units per second once StartAnim is called.
 * With full_count 0 the value climbs to end_value and stops there. With a positive full_count the
 * bar first fills to 1 and wraps to 0 that many times, calling the delegate on each wrap, and then
 * climbs to end_value.
 */
using UnityEngine;

public class ProgressBarAnim : MonoBehaviour {

    public float mSpeed;
    bool mIsEnd;
    float mEndValue;
    UISlider mSlider;

    public delegate void ProgressEnd(float value);
    public ProgressEnd mDelegate;

    int mFullCount;

    void Awake(){
        mSlider = this.gameObject.GetComponent<UISlider>();
        // The bar stays idle until StartAnim clears this flag.
        mIsEnd = true;
    }

	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
        if (!mIsEnd)
        {
            float value = mSlider.sliderValue;
            value += Time.deltaTime * mSpeed;

            if (mFullCount == 0)
            {
                // The final pass clamps the value to mEndValue, so the bar does not overshoot the
                // target between frames.
                if (value >= mEndValue)
                {
                    value = mEndValue;
                    mSlider.sliderValue = value;
                    mIsEnd = true;
                    return;
                }
                mSlider.sliderValue = value;
            }
            else if (mFullCount > 0)
            {
                // Reaching 1 resets the bar to 0 and uses up one lap; e.g. full_count 2 with end
                // 0.5 gives two wraps, then a stop at 0.5. The delegate is always passed 0.
                if (value >= 1.0f)
                {
                    value = 0.0f;
                    mSlider.sliderValue = value;
                    mFullCount--;

                    if (mDelegate != null)
                    {
                        mDelegate(value);
                    }

                    return;
                }
                mSlider.sliderValue = value;
            }
        }
	}

    public void StartAnim(float end_value, int full_count = 0, ProgressEnd pDelegate = null){
        mFullCount = full_count;
        mEndValue = end_value;
        mIsEnd = false;
        mDelegate = pDelegate;
    }
}
