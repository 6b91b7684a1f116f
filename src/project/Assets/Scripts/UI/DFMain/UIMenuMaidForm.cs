/*
 * Controls the three-form picker: Initialize loads the three portraits of the maid config matching
 * configID and preselects the current form. Each OnForm handler moves the highlight onto its
 * portrait and records 0, 1 or 2. OnOK passes that index to the callback and fades out with the
 * confirm animation; OnCancel fades out with the cancel animation without calling back.
 */
using System;
using UnityEngine;

public class UIMenuMaidForm : MenuRootController
{
    public UITexture m_texForm1;
    public UITexture m_texForm2;
    public UITexture m_texForm3;

    public UISprite m_sprSelect;

    public UIAnimController m_animFadein;
    public UIAnimController m_animConfirm;
    public UIAnimController m_animCancel;

    private int m_form;
    private Action<int> m_onOK;

    public void Initialize(int configID, int curForm, Action<int> onOK)
    {
        MaidConfigure conf = StaticConfigure.ins.maids.Find(delegate(MaidConfigure x)
        {
            return (x.id == configID);
        });

        UIMaidIcon512.SetTexture(m_texForm1, conf.pic1);
        UIMaidIcon512.SetTexture(m_texForm2, conf.pic2);
        UIMaidIcon512.SetTexture(m_texForm3, conf.pic3);

        // curForm 0 and 1 select the first two forms; any other value, including a negative one,
        // selects the third.
        if (curForm == 0) { OnForm1(null); }
        else if (curForm == 1) { OnForm2(null); }
        else { OnForm3(null); }

        // Held until OnOK; cancelling never invokes it.
        m_onOK = onOK;
    }

    private void OnForm1(GameObject go)
    {
        m_sprSelect.cachedTransform.localPosition = m_texForm1.cachedTransform.localPosition;
        m_form = 0;
    }

    private void OnForm2(GameObject go)
    {
        m_sprSelect.cachedTransform.localPosition = m_texForm2.cachedTransform.localPosition;
        m_form = 1;
    }

    private void OnForm3(GameObject go)
    {
        m_sprSelect.cachedTransform.localPosition = m_texForm3.cachedTransform.localPosition;
        m_form = 2;
    }

    private void OnOK(GameObject go)
    {
        if (m_onOK != null) { m_onOK(m_form); }
        Singleton<MenuMaidForm>.ins.FadeOut(true);
    }

    private void OnCancel(GameObject go)
    {
        Singleton<MenuMaidForm>.ins.FadeOut(false);
    }
}
