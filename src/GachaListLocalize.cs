/// <summary>
/// The localized screens' prize list dialog (Gacha/LocalizeGachaList): the same medal and coin
/// tabs as GachaList.
/// </summary>
public class GachaListLocalize : GachaList
{
}
