/*
 * Dialog announcing a newer app version. Start chooses the title sprite from the saved language,
 * sets the localized message and the store-button sprite, shows the button and routes its clicks
 * to OnClickOpenStore. That handler plays the select sound and opens the store through Util.
 */
using UnityEngine;

public class VersionUp : ErrorBase
{
    public enum DeviceType
    {
        Andriod,
        iOS,
    }

    /// <summary>
    /// Returns the same sprite name for every device.
    /// </summary>
    private string spriteName
    {
        get
        {
            return "googleplay_jp";
        }
    }

    protected override void Start()
    {
        GameObject button = transform.FindChild("InfoBG/ButtonStore").gameObject;
        UISprite background = transform.FindChild("InfoBG/ButtonStore/Background").GetComponent<UISprite>();
        UILabel message = transform.FindChild("InfoBG/InnerBG/Label").GetComponent<UILabel>();

        UISprite ttl = transform.FindChild("InfoBG/Title/TtlSpriteJp").GetComponent<UISprite>();
        string sprite = "ttl_update_en";
        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            // The preference is parsed as the enum's integer, and Parse throws on non-numeric
            // text; any value other than Ja or Es, or no saved value, gives the English title.
            switch ((LanguageSelectBase.Lang)int.Parse(GamePlayerPrefs.Get(GamePlayerPrefs.Language)))
            {
                case LanguageSelectBase.Lang.Ja:
                    sprite = "ttl_update_jp";
                    break;
                case LanguageSelectBase.Lang.Es:
                    sprite = "ttl_update_es";
                    break;
                case LanguageSelectBase.Lang.En:
                default:
                    sprite = "ttl_update_en";
                    break;
            }
        }
        ttl.spriteName = sprite;

        message.text = L10n.Get("新しいバージョンのアプリがあります");

        background.spriteName = spriteName;

        button.SetActive(true);

        UIEventListener.Get(button).onClick = OnClickOpenStore;
    }

    public void OnClickOpenStore(GameObject go)
    {
        AudioPlayer.PlaySingleSE("Select");
        Util.OpenStoreURL();
    }
}
