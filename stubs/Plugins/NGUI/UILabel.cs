// Stand-in for NGUI's UILabel: keeps text, font size and alignment; measures and wraps text with a
// fixed glyph width (a full-width character is fontSize wide, any other half of it; [rrggbb] and [-]
// colour tags print nothing).
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;
	public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;

	static readonly Regex ColourTag = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

	// Size of the text as printed: widest line by line count.
	public Vector2 printedSize
	{
		get {
			string[] lines = ColourTag.Replace(text ?? "", "").Replace("\r\n", "\n").Split('\n');
			float w = 0f;
			foreach (string line in lines) {
				float lw = 0f;
				foreach (char c in line) lw += GlyphWidth(c);
				if (lw > w) w = lw;
			}
			return new Vector2(w, lines.Length * fontSize);
		}
	}

	float GlyphWidth(char c)
	{
		return c < 0x100 ? fontSize * 0.5f : fontSize;
	}

	// Breaks the text into lines no wider than the label (at least one character a line).
	// Returns false when the wrapped lines are taller than the label.
	public bool Wrap(string source, out string final)
	{
		StringBuilder sb = new StringBuilder();
		int lines = 1;
		float x = 0f;
		string plain = source ?? "";
		for (int i = 0; i < plain.Length; i++) {
			char c = plain[i];
			if (c == '\n') {
				sb.Append(c);
				lines++;
				x = 0f;
				continue;
			}
			if (c == '[') {
				Match m = ColourTag.Match(plain, i);
				if (m.Success && m.Index == i) {
					sb.Append(m.Value);
					i += m.Length - 1;
					continue;
				}
			}
			float g = GlyphWidth(c);
			if (x > 0f && x + g > width) {
				sb.Append('\n');
				lines++;
				x = 0f;
			}
			sb.Append(c);
			x += g;
		}
		final = sb.ToString();
		return lines * fontSize <= height;
	}
}
