// Stand-in for NGUI's UICamera: the component on the UI camera; currentCamera is the camera that
// delivers the UI events (the first UICamera's camera, else Camera.main).
using UnityEngine;

public class UICamera : MonoBehaviour
{
	static Camera mCurrent;

	public static Camera currentCamera
	{
		get { return mCurrent != null ? mCurrent : Camera.main; }
		set { mCurrent = value; }
	}

	void Awake()
	{
		if (mCurrent == null) mCurrent = GetComponent<Camera>();
	}

	void OnDestroy()
	{
		if (mCurrent != null && mCurrent.gameObject == gameObject) mCurrent = null;
	}
}
