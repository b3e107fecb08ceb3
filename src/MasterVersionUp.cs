/*
 * Notice shown after data is updated. Awake sets the localized message and chooses the title
 * sprite from the saved language, falling back to English. The return button hands control to
 * clickFinish, which the caller must assign because it is invoked without a null check.
 */
using UnityEngine;

public class MasterVersionUp : ErrorBase
{
    private bool clickExec = false;

    protected override void Awake()
    {
        UILabel message = transform.FindChild("InfoBG/InnerBG/Label").GetComponent<UILabel>();
        message.text = L10n.Get("データが更新されました。\nタイトル画面に戻ります。");

        UISprite ttl = gameObject.transform.FindChild("InfoBG/Title/TtlSpriteJp").GetComponent<UISprite>();
        string sprite = "ttl_update_en";
        if (GamePlayerPrefs.KeyExists(GamePlayerPrefs.Language))
        {
            // The preference is stored as text holding the enum's integer; values other than Ja
            // and Es fall to English.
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
    }

    public void OnClickReturnTitle()
    {
        // The flag blocks a second click while clickFinish is still running and is cleared once it
        // returns.
        if (clickExec)
        {
            return;
        }
        AudioPlayer.PlaySingleSE("Select");
        clickExec = true;

        clickFinish();

        clickExec = false;
    }
}
