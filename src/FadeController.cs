/*
 * Fades a sprite board between clear and a chosen color over duration seconds. FadeIn activates
 * the object, Update blends the color by elapsed / duration, and a finished FadeOut deactivates
 * the object, which IsFinishFadeOut detects. The fade clock stops while Time.timeScale is zero.
 */
using UnityEngine;

public class FadeController : MonoBehaviour {
	// フェードの開始から完了までにかかる時間
	[UnityEngine.Serialization.FormerlySerializedAs( "durationTime" )]
	public float duration = 0.5f;

	// フェードで使用する色
	public Color color = Color.white;

	SpriteRenderer board;
	Color beginColor = Color.clear;				// フェードで使用する開始時の色
	Color endColor = Color.white;				// フェードで使用する完了時の色
	float elapsed;								// フェードの開始から経過した時間

	private enum FadeState {
		Inactive,
		FadeIn,
		Active,
		FadeOut,
	}
	private FadeState state;


	void Start () {
		board = GetComponent<SpriteRenderer>();
		SetInactive();
	}

	void Update () {
		// The end check uses the elapsed value from before this frame's advance, so completion is
		// seen one Update after elapsed reaches duration.
		float t = elapsed / duration;
		board.color = Color.Lerp( beginColor, endColor, t );
		if ( t == 1f && state == FadeState.FadeOut ) {
			SetInactive();
		}
		if ( Time.timeScale == 0f ) {
			return;
		}

		elapsed += Time.deltaTime;
		if ( elapsed > duration ) {
			elapsed = duration;
		}
	}


	/// <summary>フェードインが完了しているか</summary>
	public bool IsFinishFadeIn () {
		return state == FadeState.FadeIn && elapsed == duration;
	}

	/// <summary>フェードアウトが完了しているか</summary>
	public bool IsFinishFadeOut () {
		return !gameObject.activeSelf;
	}

	/// <summary>フェードの無効化</summary>
	public void SetInactive () {
		board.color = Color.clear;
		// Setting elapsed to duration makes the next FadeIn start from zero progress.
		elapsed = duration;
		state = FadeState.Inactive;
		gameObject.SetActive( false );
	}

	/// <summary>フェードインの実行</summary>
	public void FadeIn () {
		beginColor = Color.clear;
		endColor = this.color;
		// Mirroring elapsed lets an interrupted fade reverse from the same shade; e.g. with
		// duration 0.5, a fade-out stopped at 0.2 resumes fading in at 0.3.
		elapsed = duration - elapsed;
		state = FadeState.FadeIn;
		gameObject.SetActive( true );
	}

	/// <summary>フェードアウトの実行</summary>
	public void FadeOut () {
		beginColor = this.color;
		endColor = Color.clear;
		elapsed = duration - elapsed;
		state = FadeState.FadeOut;
	}

	/// <summary>即時フェードインの実行</summary>
	public void ForceFadeInQuick () {
		beginColor = Color.clear;
		endColor = this.color;
		elapsed = duration;
		state = FadeState.FadeIn;
		float t = elapsed / duration;
		board.color = Color.Lerp( beginColor, endColor, t );
		gameObject.SetActive( true );
	}

	/// <summary>即時フェードアウトの実行</summary>
	public void ForceFadeOutQuick () {
		elapsed = 0f;
		SetInactive();
	}
}
