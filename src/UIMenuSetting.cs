/*
 * Settings screen that keeps the player's toggles in PlayerPrefs as the strings "True" or "False".
 * Awake loads them with true as the default and applies the audio volumes. Initialize copies the
 * toggles into the check boxes, shows the account ID and stores the close callback. OnExit reads
 * the boxes back, applies and saves them, moves the joystick side and hides the screen.
 */
using UnityEngine;

public class UIMenuSetting : MenuRootController
{
    public System.Action m_onClose;
    public bool OpenLeftHand;
    public bool OpenNotice;
    public bool OpenMusic;
    public bool OpenSound;
    public bool OpenVoice;
    public PickCheckBox LeftHandCheck;
    public PickCheckBox DetailCheck;
    public PickCheckBox NoticeCheck;
    public PickCheckBox MusicCheck;
    public PickCheckBox SoundCheck;
    public PickCheckBox VoiceCheck;
    public UITexture PlayerPic;
    public UILabel AccountID;

    private void Awake()
    {
        // The DetailCheck key stores LowDetails itself, the opposite of the check box, where a
        // checked box means full detail.
        MonoSingleton<LoadMap>.ins.LowDetails = bool.Parse(PlayerPrefs.GetString("DetailCheck", "true"));
        OpenNotice = bool.Parse(PlayerPrefs.GetString("NoticeCheck", "true"));
        OpenMusic = bool.Parse(PlayerPrefs.GetString("MusicCheck", "true"));
        OpenSound = bool.Parse(PlayerPrefs.GetString("SoundCheck", "true"));
        OpenVoice = bool.Parse(PlayerPrefs.GetString("VoiceCheck", "true"));
        OpenLeftHand = bool.Parse(PlayerPrefs.GetString("LeftHand", "true"));
        SetSound();
    }

    public void Initialize(System.Action onClose)
    {
        m_onClose = onClose;
        LeftHandCheck.Check = OpenLeftHand;
        // Inverted again here, so a stored "False" shows the detail box checked.
        DetailCheck.Check = !MonoSingleton<LoadMap>.ins.LowDetails;
        MusicCheck.Check = OpenMusic;
        SoundCheck.Check = OpenSound;
        VoiceCheck.Check = OpenVoice;
        NoticeCheck.Check = OpenNotice;
        MusicCheck.UpdateCheck();
        SoundCheck.UpdateCheck();
        DetailCheck.UpdateCheck();
        NoticeCheck.UpdateCheck();
        VoiceCheck.UpdateCheck();
        LeftHandCheck.UpdateCheck();

        MobageUserInfo userInfo = SingletonProvider<Global>.Instance.GetMobageUserInfo();
        // Falls back to the profile name when there is no Mobage user ID.
        if (string.IsNullOrEmpty(userInfo.m_userId))
            AccountID.text = Singleton<PlayerInfoManager>.ins.LocalPlayer.profile.name;
        else
            AccountID.text = userInfo.m_userId;

        UINPCIcon512.SetTexture(PlayerPic, "npc_fira_1");
    }

    private void OnBatchDownload()
    {
        Singleton<MenuBatchDownload>.ins.Show();
    }

    private void OnExit()
    {
        // The callback is cleared after it runs, so a second exit does not call it again.
        if (m_onClose != null)
        {
            m_onClose();
            m_onClose = null;
        }
        OpenLeftHand = LeftHandCheck.Check;
        // Negated back, so an unchecked detail box turns low details on.
        MonoSingleton<LoadMap>.ins.LowDetails = !DetailCheck.Check;
        OpenNotice = NoticeCheck.Check;
        OpenMusic = MusicCheck.Check;
        OpenSound = SoundCheck.Check;
        OpenVoice = VoiceCheck.Check;
        SetSound();
        PlayerPrefs.SetString("LeftHand", OpenLeftHand.ToString());
        PlayerPrefs.SetString("DetailCheck", MonoSingleton<LoadMap>.ins.LowDetails.ToString());
        PlayerPrefs.SetString("MusicCheck", OpenMusic.ToString());
        PlayerPrefs.SetString("SoundCheck", OpenSound.ToString());
        PlayerPrefs.SetString("VoiceCheck", OpenVoice.ToString());
        PlayerPrefs.SetString("NoticeCheck", OpenNotice.ToString());
        VrJoystick.VrJoy.SetJoyPos(OpenLeftHand);
        Hide();
    }

    private void SetSound()
    {
        // Each channel is either at full volume or muted.
        MonoSingleton<AudioManager>.ins.SetBGMVolume(OpenMusic ? 1f : 0f);
        MonoSingleton<AudioManager>.ins.SetSFXVolume(OpenSound ? 1f : 0f);
        MonoSingleton<AudioManager>.ins.SetVOXVolume(OpenVoice ? 1f : 0f);
    }
}
