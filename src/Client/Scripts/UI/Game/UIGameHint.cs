/*
 * Polls GameHintManager.IsNew for its hint type once a second and shows a HintNew child while the
 * hint is new, hiding it otherwise; checks are skipped while the object is inactive.
 */
using UnityEngine;

public class UIGameHint : MonoBehaviour {

    public E_HintType m_hintType	= E_HintType.NewMail;
    private Transform m_newHintTrans = null;

    // Use this for initialization
    void Start()
    {
        // The first repeat comes after a random 0.5 to 1 second delay, so instances start polling
        // at different times.
        InvokeRepeating("CheckHint", Random.Range(0.5f, 1f), 1);
        CheckHint();
    }

    public void CheckHint()
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (GameHintManager.ins.IsNew(m_hintType))
        {
            // The child is loaded and created only on the first new hint, then reused.
            if(m_newHintTrans == null)
            {
                GameObject hintNewtPrefab = Resources.Load("Prefabs/HintNew") as GameObject;
                m_newHintTrans = MonoUtil.CreatePrefab(hintNewtPrefab, "HintNew", transform);

                m_newHintTrans.localPosition = Vector3.back * 10;
            }

            m_newHintTrans.gameObject.SetActive(true);
        }
        else
        {
            if (m_newHintTrans != null)
            {
                m_newHintTrans.gameObject.SetActive(false);
            }
        }
    }
}
