/*
 * Repair menu for one carriage: Initialize stores the one-based carriage id, writes both hammer
 * amounts into their labels with a leading minus sign and shows the current damage. Each hammer
 * button calls Repair. In local mode Repair lowers the stored damage directly. Otherwise it sends
 * the hammer kind to the server and refreshes the label when the reply arrives.
 */
using SimpleJson;
using UnityEngine;

/// <summary>
/// 押运车维修：用小锤子或大锤子减少押运车当天受到的暴击强度
/// </summary>
public class UIMenuCarriageRepair : MenuRootController
{
    public UILabel m_lbDamage;
    public UILabel m_lbSmallHammerRepair;
    public UILabel m_lbBigHammerRepair;

    private int m_carriageID;

    private enum E_Hammer
    {
        Small = 0,
        Big = 1,
    }

    public void Initialize(int carriageID)
    {
        m_carriageID = carriageID;
        m_lbSmallHammerRepair.text = "-" + StaticConfigure.ins.carriageAttr.smallHammerRepair;
        m_lbBigHammerRepair.text = "-" + StaticConfigure.ins.carriageAttr.bigHammerRepair;
        UpdateDamage();
    }

    private CarriageInfo CurCarriage
    {
        // The stored id is one-based while GetCarriageInfo takes an index, hence the minus one;
        // the server request sends the id unchanged.
        get { return CarriageInfo.GetCarriageInfo(Singleton<PlayerInfoManager>.ins.LocalPlayer, m_carriageID - 1); }
    }

    private void UpdateDamage()
    {
        CarriageInfo crgInfo = CurCarriage;
        m_lbDamage.text = string.Format(Localization.instance.Get("CRG_DamageDisplay"), crgInfo.CurDamage, crgInfo.CurDamageLimit);
    }

    private void OnSmallHammer()
    {
        Repair(E_Hammer.Small, StaticConfigure.ins.carriageAttr.smallHammerRepair);
    }

    private void OnBigHammer()
    {
        Repair(E_Hammer.Big, StaticConfigure.ins.carriageAttr.bigHammerRepair);
    }

    private void Repair(E_Hammer hammer, int repairValue)
    {
        if (MonoSingleton<WWWConnect>.ins.State == E_ConnectionState.Local)
        {
            CarriageInfo crgInfo = CurCarriage;
            // Clamped at zero, e.g. damage 30 with a repair of 50 gives 0, not -20.
            crgInfo.damageIntensity = Mathf.Max(0, crgInfo.CurDamage - repairValue);
            UpdateDamage();
            return;
        }

        JsonObject data = new JsonObject();
        data.Add("index", m_carriageID);
        // Sent as the enum value: 0 for the small hammer, 1 for the big one.
        data.Add("hammer", (int)hammer);
        MonoSingleton<WWWConnect>.ins.Request("area.carriageHandler.repairCarriage", data, E_SignalType.OnPlayerChange, OnRepair);
    }

    private void OnRepair(JsonObject data)
    {
        if (data.StandardErrorHandler())
        {
            return;
        }
        UpdateDamage();
    }

    private void OnBack()
    {
        Unload();
    }
}
