// Stand-in for HyphenationJpn_uGUI (Japanese line breaking for a uGUI Text): GetText(text) puts the
// text on the Text of its object. Line breaking is left to the Text.
using UnityEngine;
using UnityEngine.UI;

namespace ExternalTools.HyphenationJpn
{
	public class HyphenationJpn_uGUI : MonoBehaviour
	{
		public void GetText(string text)
		{
			Text label = GetComponent<Text>();
			if (label != null) label.text = text;
		}
	}
}
