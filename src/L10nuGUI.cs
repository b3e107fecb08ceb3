/*
 * Lets strings with rich-text color tags pass through L10n by turning <color=#RRGGBB> and </color>
 * into [RRGGBB] and [-] before the lookup, then turning them back in the result. Translation keys
 * and values are therefore stored in the bracket form.
 */
using System.Text.RegularExpressions;

/// <summary>
/// NGUI用多言語配置クラス
/// </summary>
public class L10nuGUI {
	public L10nuGUI () {}
	
	public static string Get( string key ) {
		return RevertTag ( L10n.Get ( ConvertTag ( key ) ) );
	}
	
	public static string Format( string format, params object[] args ) {
		return RevertTag ( L10n.Format ( ConvertTag ( format ), args ) );
	}

	/// <summary>
	/// <color=#???>形式タグを[???]形式に変換しながら置き換える(シリアライズ不可対策)
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="convertText">Convert text.</param>
	private static string ConvertTag( string convertText ) {
		// Opening tags are converted only when a closing tag is present; for example,
		// <color=#FF0000>A</color> becomes [FF0000]A[-].
		if (convertText.Contains( "</color>" )) {
			convertText = convertText.Replace( "</color>", "[-]" );

			Regex regex = new Regex( "<color=#(?<COLOR_TAG>[0-9A-F]{6})>", ( RegexOptions.Singleline | RegexOptions.IgnoreCase ) );
			for(Match match = regex.Match( convertText ); match.Success; match = match.NextMatch()) {
				string colorTag = match.Groups["COLOR_TAG"].Value;
				// Replace rewrites every copy of the tag at once. The match loop walks the string
				// as it was when Match was called, so a repeated color is simply replaced again
				// with no effect.
				convertText = convertText.Replace( string.Format( "<color=#{0}>", colorTag ), string.Format( "[{0}]", colorTag ) );
			}
		}
		return convertText;
	}

	/// <summary>
	/// 多言語対応用値の[???]形式は色変更と捉えて、<color=#???>形式に復元する。
	/// </summary>
	/// <returns>The text.</returns>
	/// <param name="convertText">Convert text.</param>
	private static string RevertTag( string convertText ) {
		// In Format this runs after String.Format, so brackets that came from the args are
		// converted as well.
		if (convertText.Contains( "[-]" )) {
			convertText = convertText.Replace( "[-]", "</color>" );

			Regex regex = new Regex( @"\[(?<COLOR_TAG>[0-9A-F]{6})\]", ( RegexOptions.Singleline | RegexOptions.IgnoreCase ) );
			for(Match match = regex.Match( convertText ); match.Success; match = match.NextMatch()) {
				string colorTag = match.Groups["COLOR_TAG"].Value;
				convertText = convertText.Replace( string.Format( "[{0}]", colorTag ), string.Format( "<color=#{0}>", colorTag ) );
			}
		}
		return convertText;
	}
}
