/*
 * Each frame, spreads the lost fraction 1 - m_hpRate across four fill sprites, each covering a
 * 0.15 band, filling them in order.
 */
using UnityEngine;

public class UIBattleItemBar : MonoBehaviour {
	public UISprite m_sprFill1;
	public UISprite m_sprFill2;
	public UISprite m_sprFill3;
	public UISprite m_sprFill4;
	public float m_hpRate = 1f; 
	// Update is called once per frame
	void Update () {
		// Example: m_hpRate 0.6 gives realRate 0.4, so sprites 1 and 2 are full and sprite 3 gets
		// (0.4-0.3)/0.15 ≈ 0.67.
		float realRate=1-m_hpRate;
		if(realRate<=0.15f){
			m_sprFill1.fillAmount=realRate/0.15f;
			m_sprFill2.fillAmount=0f;
			m_sprFill3.fillAmount=0f;
			m_sprFill4.fillAmount=0f;
		}else if(realRate<=0.3f){
			m_sprFill1.fillAmount=1f;
			m_sprFill2.fillAmount=(realRate-0.15f)/0.15f;
			m_sprFill3.fillAmount=0f;
			m_sprFill4.fillAmount=0f;
		}else if(realRate<=0.45f){
			m_sprFill1.fillAmount=1f;
			m_sprFill2.fillAmount=1f;
			m_sprFill3.fillAmount=(realRate-0.3f)/0.15f;
			m_sprFill4.fillAmount=0f;
		}else{
			m_sprFill1.fillAmount=1f;
			m_sprFill2.fillAmount=1f;
			m_sprFill3.fillAmount=1f;
			m_sprFill4.fillAmount=(realRate-0.45f)/0.15f;
		}
	}
}
