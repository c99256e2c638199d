/*
 * Settings panel that mirrors the sound, music and vibration switches to PlayerPrefs keys, and
 * also pushes the sound and music values to AudioMgr. OnOpen loads each switch, treating a missing
 * key as on, and sets its On/Off label. Each toggle handler saves the new value, updates the label
 * and plays a click. Closing plays a click and runs the hide animation; the panel is closed only
 * once that animation completes.
 */
using UnityEngine;
using UnityEngine.UI;
using Qarth;

namespace SydaTia.Game
{
	public class SettingPanel : AbstractAnimPanel
	{
		[SerializeField] private Button m_RateButton;
		[SerializeField] private Toggle m_SoundToggle;
		[SerializeField] private Toggle m_MusicToggle;
		[SerializeField] private Toggle m_BuzzToggle;
		[SerializeField] private Button m_BtnClose;
		[SerializeField] private Button m_BtnCloseInside;

		[SerializeField] private Text m_TxtSound;
		[SerializeField] private Text m_TxtSoundState;
		[SerializeField] private Text m_TxtMusic;
		[SerializeField] private Text m_TxtMusicState;
		[SerializeField] private Text m_TxtBuzzState;
		

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_RateButton.onClick.AddListener(OnRateButtonClick);
			m_BuzzToggle.onValueChanged.AddListener(OnClickBuzzToggle);
			m_SoundToggle.onValueChanged.AddListener(OnClickSoundToggle);
			m_MusicToggle.onValueChanged.AddListener(OnClickMusicToggle);
			m_BtnClose.onClick.AddListener(CloseSelf);
			m_BtnCloseInside.onClick.AddListener(CloseSelf);

			m_TxtSound.text = TDLanguageTable.Get("Sound");
			m_TxtMusic.text = TDLanguageTable.Get("Music");
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			// Opens the shared mask panel as a dependency while this panel is shown.
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

			// A stored 1 means on, and any other stored value reads as off. Assigning isOn here
			// raises the handlers below when the value differs from the toggle's current state.
			m_SoundToggle.isOn = PlayerPrefs.GetInt("SoundOpenState", 1) == 1;
			m_MusicToggle.isOn = PlayerPrefs.GetInt("MusicOpenState", 1) == 1;
			m_BuzzToggle.isOn = PlayerPrefs.GetInt("BuzzState", 1) == 1;

			m_TxtSoundState.text = m_SoundToggle.isOn ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
			m_TxtMusicState.text = m_MusicToggle.isOn ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
			m_TxtBuzzState.text = m_BuzzToggle.isOn ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
		}

		private void CloseSelf()
		{
			AudioMgr.S.PlaySound(SoundButton.defaultClickSound);
			HideSelfWithAnim();
		}

		private void UpdateUI(int key, params object[] param)
		{
		}

		void OnNoAdButtonClick()
		{
		}
		void OnClickSoundToggle(bool on)
		{
			m_SoundToggle.isOn = on;
            PlayerPrefs.SetInt("SoundOpenState", on ? 1 : 0);
            AudioMgr.S.isSoundEnable = on;
			
			m_TxtSoundState.text = on ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
			AudioMgr.S.PlaySound(SoundButton.defaultClickSound);
		}
		void OnClickMusicToggle(bool on)
		{
			m_MusicToggle.isOn = on;
			PlayerPrefs.SetInt("MusicOpenState", on ? 1 : 0);
			AudioMgr.S.isMusicEnable = on;

			m_TxtMusicState.text = on ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
			AudioMgr.S.PlaySound(SoundButton.defaultClickSound);
		}
		void OnClickBuzzToggle(bool on)
		{
			m_BuzzToggle.isOn = on;
			// Vibration is only persisted; no AudioMgr flag is changed.
			PlayerPrefs.SetInt("BuzzState", on ? 1 : 0);

			m_TxtBuzzState.text = on ? TDLanguageTable.Get("On") : TDLanguageTable.Get("Off");
			AudioMgr.S.PlaySound(SoundButton.defaultClickSound);
		}

		private void OnRateButtonClick()
		{
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.RatePanel);
		}

		protected override void OnPanelHideComplete()
		{
			base.OnPanelHideComplete();
			// The real close happens here, after HideSelfWithAnim has finished, so the panel is
			// not removed mid-animation.
			CloseSelfPanel();
		}
	}
}
