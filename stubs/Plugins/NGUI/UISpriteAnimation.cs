// Stand-in for NGUI's UISpriteAnimation: plays the atlas frames whose names start with namePrefix on
// the UISprite of its object, framesPerSecond frames a second, looping or once. A placeholder atlas
// holds no frames; the animation then plays once, for one frame's time, even when looping.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	UISprite mSprite;
	readonly List<string> mNames = new List<string>();
	float mDelta;
	int mIndex;
	bool mActive = true;

	public bool isPlaying { get { return mActive; } }

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || framesPerSecond <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate) {
			mDelta -= rate;
			if (++mIndex >= Mathf.Max(1, mNames.Count)) {
				mIndex = 0;
				mActive = loop && mNames.Count > 0;
			}
			if (mActive) ShowFrame();
		}
	}

	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData s in mSprite.atlas.spriteList) {
			if (string.IsNullOrEmpty(namePrefix) || s.name.StartsWith(namePrefix)) mNames.Add(s.name);
		}
		mNames.Sort();
	}

	void ShowFrame()
	{
		if (mSprite != null && mIndex < mNames.Count) mSprite.spriteName = mNames[mIndex];
	}

	// Starts over from the first frame.
	public void Reset()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		RebuildSpriteList();
		ShowFrame();
	}
}
