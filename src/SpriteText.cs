/*
 * Draws a string as a row of child SpriteRenderers, one per character, using sprites looked up by
 * character code in fonts. Start creates resurvedLength children, fills fontCache and renders.
 * Assigning text re-renders only when the value changes. Layout is in pixels, converted to world
 * units by dividing by MeterPerPix (30 pixels per unit), then shifted by anchor.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpriteText : MonoBehaviourExtends
{
	public int    sortingOrder;
	public string sortingLayer = "Default";
	public int    resurvedLength = 4;

	[System.Serializable]
	public class FontInfo
	{
		public int    code;
		public Sprite sprite;
		public int    width;
		public int    offset;
	}

	public enum Anchor
	{
		Left = 0,
		Center,
		Right,
	}

	public int textWidthPixels { get; private set; }
	public FontInfo[] fonts;
	public Anchor     anchor;

	List<SpriteRenderer> textChars;
	Dictionary<int, FontInfo> fontCache;

	/// <summary>
	/// Assigning text triggers layout, and reading it returns the last value set.
	/// </summary>
	public string text { get { return GetText(); } set { SetText(value); } }
	string text__ = string.Empty;
	const float MeterPerPix = 30.0f;

	void Awake()
	{
		textChars = new List<SpriteRenderer>(resurvedLength);
		fontCache = new Dictionary<int, FontInfo>(fonts.Length);
	}

	void Start()
	{
		Initialize();
	}

	string GetText()
	{
		return text__;
	}

	void SetText(string value)
	{
		if (text__.Equals(value))
		{
			return;
		}
		text__ = value;
		ApplyText();
	}

	void Initialize()
	{
		for (int n = 0; n < resurvedLength; ++n)
		{
			textChars.Add(CreateSpriteRenderer(string.Format("char{0}", n)));
		}

		for (int n = 0; n < fonts.Length; ++n)
		{
			// When two fonts share a code, the later one wins.
			fontCache[fonts[n].code] = fonts[n];
		}
		ApplyText();
	}

	void ApplyText()
	{
		// Before Start fills the cache, setting text only stores it, and Start's ApplyText then
		// draws it.
		if (fontCache.Count == 0)
		{
			return;
		}

		// 足りない分はインスタンスしておく

		if (text__.Length > textChars.Count)
		{
			// Children are only ever added. Extra ones are hidden below.
			for (int n = textChars.Count; n < text__.Length; ++n)
			{
				textChars.Add(CreateSpriteRenderer(string.Format("char{0}", n)));
			}
		}

		//使わない分は非表示

		for (int n = text__.Length; n < textChars.Count; ++n)
		{
			textChars[n].gameObject.SetActive(false);
		}

		textWidthPixels = 0;
		for (int n = 0; n < text__.Length; ++n)
		{
			textChars[n].gameObject.SetActive(true);

			int code = (int)text__[n];
			// A character without a font entry keeps its slot but is hidden and adds no width.
			if (!fontCache.ContainsKey(code))
			{
				textChars[n].GetComponent<Renderer>().enabled = false;
				continue;
			}
			FontInfo item = fontCache[code];

			if (item.sprite)
			{
				textChars[n].sprite = item.sprite;
				textChars[n].GetComponent<Renderer>().enabled = true;
			}
			else
			{
				textChars[n].GetComponent<Renderer>().enabled = false;
			}

			Vector3 position = transform.position;
			// Each character is centred in its cell. For example, with widths of 10 and offset 0,
			// the first character sits at (0+5+0.5)/30 ≈ 0.183 and the second at (10+5+0.5)/30.
			position.x += (textWidthPixels + Mathf.Floor(item.width / 2.0f) + item.offset + 0.5f) / MeterPerPix;
			textWidthPixels += item.width;
			textChars[n].transform.position = position;
		}

		//anchor
		switch (anchor)
		{
		case Anchor.Left:
			return;

		case Anchor.Center:
			// Total width 20 shifts every character left by (10+0.5)/30.
			float half = (Mathf.Floor(textWidthPixels / 2.0f) + 0.5f) / MeterPerPix;
			for (int n = 0; n < text__.Length; ++n)
			{
				Vector3 position = textChars[n].transform.position;
				position.x -= half;
				textChars[n].transform.position = position;
			}
			break;

		case Anchor.Right:
			// Shifts left by the full width, so the text ends at this object's position.
			float total = (textWidthPixels + 0.5f) / MeterPerPix;
			for (int n = 0; n < text__.Length; ++n)
			{
				Vector3 position = textChars[n].transform.position;
				position.x -= total;
				textChars[n].transform.position = position;
			}
			break;
		}
	}

	SpriteRenderer CreateSpriteRenderer(string name)
	{
		GameObject go = new GameObject(name);

		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		go.transform.parent = this.transform;
		renderer.sortingOrder = this.sortingOrder;
		renderer.sortingLayerName = this.sortingLayer;

		return renderer;
	}
}
