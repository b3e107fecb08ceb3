/// <summary>
/// Thirteen scene identifiers, running from Title through Gacha.
/// </summary>
public class SceneList
{
	public enum Scenes
	{
		Title
	,	UserRegist
	,	Menu
	,	Game
	,	Tutorial
	,	Session
	,	Battle
	,	Download
	,	BattleResult
	,	PreBattle
	,	LanguageSelect
	,	Tapjoy
	,	Gacha
	}
}
