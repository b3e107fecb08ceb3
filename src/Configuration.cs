/*
 * Settings dialog that toggles BGM, sound effects, voice, run effects and other effects between 1
 * (on) and 0 (off), keeping GameData, the saved prefs and each checkbox sprite in step. Each
 * toggle flips its GameData value, redraws its checkbox through SetCheckBox and saves the value as
 * a string. The three audio toggles then recompute the AudioPlayer mute flags. The all-off switch
 * overrides all five settings at once through AllDataSet, which writes, saves and redraws them and
 * then disables or re-enables their buttons. isClickBtn is set for the length of each handler and
 * checked by every handler and by both close paths.
 */
using UnityEngine;

public class Configuration : DialogBase {
	/// <summary>
	/// True only while a toggle handler is running; every handler and both close paths return early
	/// while it is set.
	/// </summary>
	private bool isClickBtn;

	protected override void Awake()
	{
		SetCheckBox("BGMCheck",GameData.soundSetting);
		SetCheckBox("SECheck",GameData.seSetting);
		SetCheckBox("VOICECheck",GameData.voiceSetting);
		SetCheckBox("RunEffectCheck",GameData.effectSetting);
		SetCheckBox("OtherEffectCheck",GameData.otherEffectSetting);
		SetCheckBox("AllOffSetting/AllCheck",GameData.allLowSpecSetting);

		// When all-off was saved as on, the five settings are forced to 0, BGM is stopped and
		// their buttons are disabled before the dialog is shown.
		if(GameData.allLowSpecSetting==1){
			AllDataSet(0);
		}

		UILabel BGMExplainLabel=transform.FindChild("BG/SettingBtn/BGMExplain").GetComponent<UILabel>();
		UILabel SEExplainLabel=transform.FindChild("BG/SettingBtn/SEExplain").GetComponent<UILabel>();
		UILabel VOICEExplainLabel=transform.FindChild("BG/SettingBtn/VOICEExplain").GetComponent<UILabel>();
		UILabel RunExplain=transform.FindChild("BG/SettingBtn/RunExplain").GetComponent<UILabel>();
		UILabel OtherExplain=transform.FindChild("BG/SettingBtn/OtherExplain").GetComponent<UILabel>();
		UILabel AllDownLabel=transform.FindChild("BG/SettingBtn/AllOffSetting/Label").GetComponent<UILabel>();
		UILabel AllDownExplainLabel=transform.FindChild("BG/Message/Label").GetComponent<UILabel>();
		BGMExplainLabel.text=L10n.Get("ゲーム中に流れる音楽の設定");
		SEExplainLabel.text=L10n.Get("ボタン音などの設定");
		VOICEExplainLabel.text=L10n.Get("声の設定");
		RunExplain.text=L10n.Get("ラン中のエフェクトや、\nおとなの表示");
		OtherExplain.text=L10n.Get("ポップアップアニメーションの設定");
		AllDownLabel.text=L10n.Get("すべてOFFにする");
		AllDownExplainLabel.text=L10n.Get("動きがおそかったり、アプリが落ちる時は「全てOFF」にしてね！");

		// The voice row is hidden, and the run and other effect rows are moved to fixed local
		// coordinates.
		transform.FindChild("BG/SettingBtn/VOICECheck").gameObject.SetActive(false);
		transform.FindChild("BG/SettingBtn/VOICEExplain").gameObject.SetActive(false);
		transform.FindChild("BG/SettingBtn/RunEffectCheck").gameObject.transform.localPosition=new Vector3(-241,34,0);
		transform.FindChild("BG/SettingBtn/OtherEffectCheck").gameObject.transform.localPosition=new Vector3(-244,-43,0);
		transform.FindChild("BG/SettingBtn/RunExplain").gameObject.transform.localPosition=new Vector3(-15,36,0);
		transform.FindChild("BG/SettingBtn/OtherExplain").gameObject.transform.localPosition=new Vector3(-15,-44,0);
	}

	////BGM　ON/OFF////
	public void OnClickBgmCheck(){
		if(isClickBtn) return;
		isClickBtn=true;

		// Flips 0 to 1 and any other value to 0.
		int checked_;
		if(GameData.soundSetting==0){
			checked_=1;
		}else{
			checked_=0;
		}
		GameData.soundSetting=checked_;
		SetCheckBox("BGMCheck", GameData.soundSetting);
		GamePlayerPrefs.Save("soundCheck",GameData.soundSetting.ToString());

		// All three mute flags are recomputed from GameData, not just the BGM one, so each flag
		// reflects the current settings.
		AudioPlayer.muteBGM = GameData.soundSetting == 0;
		AudioPlayer.muteSE = GameData.seSetting == 0;
		AudioPlayer.muteVOICE = GameData.voiceSetting == 0;
		// Turning BGM on plays the select sound and restarts the Menu track; turning it off stops
		// playback.
		if(GameData.soundSetting==1){
			AudioPlayer.PlaySE("Select");
			AudioPlayer.PlayBGM("Menu");
		}else{
			AudioPlayer.StopBGM();
		}
		isClickBtn=false;
	}

	////SE　ON/OFF////
	public void OnClickSeCheck(){
		if(isClickBtn) return;
		isClickBtn=true;

		int checked_;
		if(GameData.seSetting==0){
			checked_=1;
		}else{
			checked_=0;
		}
		GameData.seSetting=checked_;
		SetCheckBox("SECheck", GameData.seSetting);
		GamePlayerPrefs.Save("seCheck",GameData.seSetting.ToString());
		
		AudioPlayer.muteBGM = GameData.soundSetting == 0;
		AudioPlayer.muteSE = GameData.seSetting == 0;
		AudioPlayer.muteVOICE = GameData.voiceSetting == 0;
		// The select sound plays only when SE was just turned on, after muteSE has already been
		// cleared.
		if(GameData.seSetting==1){
			AudioPlayer.PlaySE("Select");
		}
		isClickBtn=false;
	}

	////VOICE  ON/OFF////
	public void OnClickVoiceCheck(){
		if(isClickBtn) return;
		isClickBtn=true;
		
		int checked_;
		if(GameData.voiceSetting==0){
			checked_=1;
		}else{
			checked_=0;
		}
		GameData.voiceSetting=checked_;
		SetCheckBox("VOICECheck", GameData.voiceSetting);
		GamePlayerPrefs.Save("voiceCheck",GameData.voiceSetting.ToString());
		
		AudioPlayer.muteBGM = GameData.soundSetting == 0;
		AudioPlayer.muteSE = GameData.seSetting == 0;
		AudioPlayer.muteVOICE = GameData.voiceSetting == 0;
		// Confirms with the select sound effect rather than a voice line.
		if(GameData.voiceSetting==1){
			AudioPlayer.PlaySE("Select");
		}
		isClickBtn=false;
	}

	////エフェクト　ON/OFF////
	public void OnClickEffectCheck(){
		if(isClickBtn) return;
		isClickBtn=true;
		
		int checked_;
		if(GameData.effectSetting==0){
			checked_=1;
		}else{
			checked_=0;
		}
		GameData.effectSetting=checked_;
		SetCheckBox("RunEffectCheck", GameData.effectSetting);
		GamePlayerPrefs.Save("effectCheck",GameData.effectSetting.ToString());

		// Effect settings touch no audio state, so no mute flags are recomputed here.
		if(GameData.effectSetting==1){
			AudioPlayer.PlaySE("Select");
		}
		isClickBtn=false;
	}

	public void OnClickOtherEffectCheck(){
		if(isClickBtn) return;
		isClickBtn=true;
		
		int checked_;
		if(GameData.otherEffectSetting==0){
			checked_=1;
		}else{
			checked_=0;
		}
		GameData.otherEffectSetting=checked_;
		SetCheckBox("OtherEffectCheck", GameData.otherEffectSetting);
		GamePlayerPrefs.Save("otherEffectCheck",GameData.otherEffectSetting.ToString());
		
		if(GameData.otherEffectSetting==1){
			AudioPlayer.PlaySE("Select");
		}
		isClickBtn=false;
	}
	///////////////全てオフ//////////////
	public void OnClickAllSetCheck(){
		if(isClickBtn) return;
		isClickBtn=true;
		
		int checked_;
		if(GameData.allLowSpecSetting==0){
			checked_=1;
		}else{
			checked_=0;
		}
		GameData.allLowSpecSetting=checked_;
		GamePlayerPrefs.Save("allLowSpecCheck",GameData.allLowSpecSetting.ToString());
		SetCheckBox("AllOffSetting/AllCheck", GameData.allLowSpecSetting);

		// Turning all-off on sets every setting to 0. Turning it off sets every setting to 1, not
		// back to the values that were there before all-off was enabled.
		if(GameData.allLowSpecSetting==1){
			AudioPlayer.PlaySE("Select");
			AllDataSet(0);
		}else{
			AllDataSet(1);
		}
		isClickBtn=false;
	}
	/// <summary>
	/// Applies one value to all five settings, saves and redraws them, then recomputes the mute
	/// flags. While all-off is 1 it locks the five buttons and stops BGM; otherwise it unlocks them
	/// and plays the Menu track. Example: currentSetting 0 with all-off 1 mutes BGM, SE and voice
	/// and disables every checkbox.
	/// </summary>
	private void AllDataSet(int currentSetting){
		AllGameDataSet(currentSetting);
		AllBtnSet();

		AudioPlayer.muteBGM = GameData.soundSetting == 0;
		AudioPlayer.muteSE = GameData.seSetting == 0;
		AudioPlayer.muteVOICE = GameData.voiceSetting == 0;
		if(GameData.allLowSpecSetting==1){
			SetEnableBtn("BGMCheck",false);
			SetEnableBtn("SECheck",false);
			SetEnableBtn("VOICECheck",false);
			SetEnableBtn("RunEffectCheck",false);
			SetEnableBtn("OtherEffectCheck",false);
			AudioPlayer.StopBGM();
		}else{
			SetEnableBtn("BGMCheck",true);
			SetEnableBtn("SECheck",true);
			SetEnableBtn("VOICECheck",true);
			SetEnableBtn("RunEffectCheck",true);
			SetEnableBtn("OtherEffectCheck",true);
			AudioPlayer.PlayBGM("Menu");		
		}
	}
	private void AllGameDataSet(int setting){
		GameData.soundSetting=setting;
		GameData.seSetting=setting;
		GameData.voiceSetting=setting;
		GameData.effectSetting=setting;
		GameData.otherEffectSetting=setting;
	}
	/// <summary>
	/// Saves under the same prefs keys the single toggles use, then redraws all five checkboxes.
	/// </summary>
	private void AllBtnSet(){
		GamePlayerPrefs.Save("soundCheck",GameData.soundSetting.ToString());
		GamePlayerPrefs.Save("seCheck",GameData.seSetting.ToString());
		GamePlayerPrefs.Save("voiceCheck",GameData.voiceSetting.ToString());
		GamePlayerPrefs.Save("effectCheck",GameData.effectSetting.ToString());
		GamePlayerPrefs.Save("otherEffectCheck",GameData.otherEffectSetting.ToString());
		SetCheckBox("BGMCheck", GameData.soundSetting);
		SetCheckBox("SECheck", GameData.seSetting);
		SetCheckBox("VOICECheck", GameData.voiceSetting);
		SetCheckBox("RunEffectCheck", GameData.effectSetting);
		SetCheckBox("OtherEffectCheck", GameData.otherEffectSetting);
	}

	/// <summary>
	/// Uses the same Button child path as SetCheckBox, so the locked button is the same one whose
	/// sprite is drawn.
	/// </summary>
	private void SetEnableBtn(string ObjectName, bool isEnable){
		UIButton selectButton=transform.Find(string.Format("BG/SettingBtn/{0}/Button",ObjectName)).GetComponent<UIButton>();
		selectButton.isEnabled=isEnable;
	}

	/// <summary>
	/// Does nothing while a toggle handler runs; otherwise it plays a close voice line and closes
	/// through the base class directly.
	/// </summary>
	public void OnClickClose(){		//ボタン終了
		if(isClickBtn)return;
		AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.Close);
		base.Close(gameObject);
	}

	public override void Close(GameObject go)
	{
		// Refuses to close while isClickBtn is set, which covers closes that reach this override
		// rather than OnClickClose.
		if(isClickBtn)return;
		base.Close(go);
	}
	/// <summary>
	/// A value of 1 shows check_on and any other value shows check_off. Both the sprite and the
	/// button's normal sprite are set, so the button's normal state shows the new image too.
	/// </summary>
	private void SetCheckBox(string ObjectName, int currentSetting){
		UISprite selectImage=transform.Find(string.Format("BG/SettingBtn/{0}/Button",ObjectName)).GetComponent<UISprite>();
		UIButton selectButton=transform.Find(string.Format("BG/SettingBtn/{0}/Button",ObjectName)).GetComponent<UIButton>();
		if(currentSetting==1){
			selectImage.spriteName="check_on";
			selectButton.normalSprite="check_on";
		}else{
			selectImage.spriteName="check_off";
			selectButton.normalSprite="check_off";
		}
	}
}
