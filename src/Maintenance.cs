/*
 * Maintenance error screen. Awake wires the retry and news buttons and picks localized sprites for
 * both buttons and for the title. Start replaces the message with the server's failed_mes when the
 * inherited apiResult contains it. Retry ends through ErrorBase.clickFinish(), and news opens the
 * Option/Info dialog on top of this screen.
 */
using UnityEngine;

public class Maintenance : ErrorBase
{
	private bool clickExec;

	protected override void Awake ()
	{
		GameObject retryButton = gameObject.transform.FindChild("BG/ButtonRetry").gameObject;
		UIEventListener.Get(retryButton).onClick = OnClickRetry;
		
		GameObject infoButton = gameObject.transform.FindChild("BG/ButtonNews").gameObject;
		UIEventListener.Get(infoButton).onClick = OnClickInfo;
		
		UISprite retrySprite = gameObject.transform.FindChild("BG/ButtonRetry/Background/BtnSpriteJp").GetComponent<UISprite>();
		retrySprite.spriteName = GetRetryL10nSpriteName();
		
		UISprite infoSprite = gameObject.transform.FindChild("BG/ButtonNews/Background/BtnSpriteJp").GetComponent<UISprite>();
		infoSprite.spriteName = GetInfoL10nSpriteName();
		
		UISprite ttlSprite = gameObject.transform.FindChild("BG/MenteBox/Title/TtlSpriteJp").GetComponent<UISprite>();
		ttlSprite.spriteName = GetTitleL10nSpriteName();
	}
	
	
	/// <summary>
	/// Start runs after Awake, so the label found here already exists. Without failed_mes, the
	/// prefab's own text stays.
	/// </summary>
	protected override void Start ()
	{
		UILabel mentenanceLabel = gameObject.transform.FindChild("BG/MenteBox/Text").GetComponent<UILabel>();
		if (apiResult != null && apiResult.ContainsKey("failed_mes")) {
			mentenanceLabel.text = apiResult["failed_mes"].ToString();
		}
	}
	
	public override void OnClickRetry (GameObject go)
	{
		if (this.clickExec) {
			return;
		}
		// The guard is cleared again after clickFinish, so unlike the date-change screen, retry
		// can be pressed more than once.
		this.clickExec = true;

		//SE
		AudioPlayer.PlaySingleSE("Select");

		clickFinish();
		
		this.clickExec = false;
	}
	
	public void OnClickInfo (GameObject go)
	{
		if (this.clickExec) {
			return;
		}
		this.clickExec = true;
		// The Info panel depth is forced to 301 instead of the counter's next value, so its
		// stacking does not depend on DialogController's sequence.
		GameObject obj = DialogController.Open(gameObject, "Option/Info", false);
		obj.GetComponent<UIPanel>().depth = 301;
		this.clickExec = false;
	}
	
	
	/// <summary>
	/// Each of the three sprite getters follows the same rule: Ja gives the _jp suffix, Es gives
	/// _es, and anything else or no saved language gives _en.
	/// </summary>
	private string GetRetryL10nSpriteName()
	{
		if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language)) {
			return "retry_en";
		}
		switch((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language))) {
		case LanguageSelectBase.Lang.Ja:
			return "retry_jp";
			
		case LanguageSelectBase.Lang.Es:
			return "retry_es";
			
		default:
			return "retry_en";
		}
	}
	
	private string GetInfoL10nSpriteName()
	{
		if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language)) {
			return "info_en";
		}
		switch((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language))) {
		case LanguageSelectBase.Lang.Ja:
			return "info_jp";
			
		case LanguageSelectBase.Lang.Es:
			return "info_es";
			
		default:
			return "info_en";
		}
	}
	
	private string GetTitleL10nSpriteName()
	{
		if (!GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language)) {
			return "ttl_maintenance_en";
		}
		switch((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language))) {
		case LanguageSelectBase.Lang.Ja:
			return "ttl_maintenance_jp";
			
		case LanguageSelectBase.Lang.Es:
			return "ttl_maintenance_es";
			
		default:
			return "ttl_maintenance_en";
		}
	}
}
