/*
 * Displays a long with digit sprites from Digit1 (ones) up to maxDigit children, hiding leading
 * zeros and showing up to three commas. Values set before Start are only stored, because the
 * children are looked up in Start, which then applies the stored value and turns any value of 0 or
 * below into 0.
 */
using UnityEngine;

public class SpriteNumber : MonoBehaviour {

	public Sprite[] numberSprite;
	public int maxDigit = 11;

	public long number {
		get { return GetNumber(); }
		set { SetNumber(value); }
	}

	SpriteRenderer[] numberRenderers;
	GameObject[]   commaObjects;
	bool initialized = false;
	long renderingNumber = -1;


	void Awake () {
		numberRenderers = new SpriteRenderer[maxDigit];
		commaObjects = new GameObject[3];
	}


	void Start()
	{
		for (int i = 0; i < maxDigit; ++i)
		{
			Transform objDigit = transform.Find(string.Format("Digit{0}", i + 1));
			if (objDigit != null) { numberRenderers[i] = objDigit.GetComponent<SpriteRenderer>(); }
		}
		for (int i = 0; i < 3; ++i)
		{
			Transform objComma = transform.Find(string.Format("Comma{0}", i + 1));
			if (objComma != null) { commaObjects[i] = objComma.gameObject; }
		}
		initialized = true;

		renderingNumber = (renderingNumber > 0) ? renderingNumber : 0;
		ApplyNumber(renderingNumber);
	}


	long GetNumber()
	{
		return renderingNumber;
	}


	void SetNumber(long value)
	{
		// Equal values are skipped to avoid redrawing; ApplyNumber does nothing until Start has
		// found the children.
		if (this.renderingNumber == value) { return; }
		renderingNumber = value;
		ApplyNumber(renderingNumber);
	}


	void ApplyNumber(long value)
	{
		if (!initialized) { return; }

		int digitLength = 1;

		for (int i = 0; i < maxDigit; ++i)
		{
			long digit = value % 10;
			value /= 10;

			numberRenderers[i].sprite = numberSprite[digit];
			// A digit shows if it or any higher digit is nonzero, which hides leading zeros, and
			// Digit1 is forced on afterward so 0 still shows; 1050 shows four digits and one
			// comma.
			numberRenderers[i].gameObject.SetActive(value > 0 || digit > 0);

			if (value > 0) {
				digitLength++;
			}
		}

		numberRenderers[0].gameObject.SetActive(true);

		if (commaObjects[0]) { commaObjects[0].SetActive(digitLength > 3); }
		if (commaObjects[1]) { commaObjects[1].SetActive(digitLength > 6); }
		if (commaObjects[2]) { commaObjects[2].SetActive(digitLength > 9); }
	}
}
