/// <summary>
/// Five public static, not readonly, ad unit ID strings for two banners and three interstitials;
/// code can reassign them at runtime.
/// </summary>
public class GoogleAdMobID
{
    public static string adPauseBannerId = "YOUR_PAUSE_BANNER_AD_UNIT_ID";
    public static string adResultBannerId = "YOUR_RESULT_BANNER_AD_UNIT_ID";
    public static string adMenuInterId = "YOUR_MENU_INTERSTITIAL_AD_UNIT_ID";
    public static string adAloneInterId = "YOUR_ALONE_INTERSTITIAL_AD_UNIT_ID";
    public static string adBattleInterId = "YOUR_BATTLE_INTERSTITIAL_AD_UNIT_ID";
}
