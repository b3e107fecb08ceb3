/*
 * Draws a horizontal bar gauge whose length follows the public percent field. A state machine
 * first locates the child transforms, then alternates between a rendering step and a waiting step,
 * so changes to percent are picked up only when the wait ends. Rendering scales the body along x
 * and places body and head relative to the origin, converting pixels to world units at 30 per
 * unit.
 */
using UnityEngine;

public class GaugeController : MonoBehaviour {
	public int percent;
	public int maxWidthPixels = 280;
	public int ChipPixels = 24;
	public bool viewPercentRendererFlg = true;

	private enum State {
		Construct,
		Rendering,
		Wait
	};

	private StateMachine<State> stateMachine;

	private Transform gaugeBody;
	private Transform gaugeHead;
	private Transform gaugeOrigin;
	private SpriteText percentRenderer;

	private float HalfChipPixels;
	private const float PixelsPerMeter = 30f;

	private int waitCount;
	private int renderingPercent;

	private void Awake() {
		stateMachine = new StateMachine<State>();

		stateMachine.Add(State.Construct, null, ConstructUpdate, ConstructExit);
		stateMachine.Add(State.Rendering, null, RenderingUpdate, null);
		stateMachine.Add(State.Wait, WaitEnter, WaitUpdate, null);

		stateMachine.SetState(State.Construct);
	}

	private void Update() {
		stateMachine.Update();
	}

	/// <summary>
	/// Looks up one missing child per call and returns, so construction spans several updates; if a
	/// child never exists, the gauge stays in Construct.
	/// </summary>
	private void ConstructUpdate() {
		if (gaugeBody == null) {
			gaugeBody = transform.Find("GaugeBody");
			return;
		}
		if (gaugeHead == null) {
			gaugeHead = transform.Find("GaugeHead");
			return;
		}
		if (gaugeOrigin == null) {
			gaugeOrigin = transform.Find("GaugeOrigin");
			return;
		}
		if (viewPercentRendererFlg && percentRenderer == null) {
			var obj = transform.Find("GaugePercentRenderer");
			if (obj == null) {
				return;
			}
			percentRenderer = obj.GetComponent<SpriteText>();
			return;
		}

		HalfChipPixels = ChipPixels / 2f;
		if (viewPercentRendererFlg) {
			percentRenderer.text = "100%";
		}
		stateMachine.SetState(State.Rendering);
	}

	private void ConstructExit() {
		ApplyToGauge(percent);
		renderingPercent = percent;
	}

	private void RenderingUpdate() {
		if (percent != renderingPercent) {
			ApplyToGauge(percent);
			renderingPercent = percent;
		}
		stateMachine.SetState(State.Wait);
	}

	private void WaitEnter() {
		waitCount = 8;
	}

	private void WaitUpdate() {
		// Pre-decrement: with waitCount 8, the first seven calls return and the eighth switches
		// back to Rendering.
		if (--waitCount > 0) {
			return;
		}
		stateMachine.SetState(State.Rendering);
	}

	private void ApplyToGauge(int percent) {
		// Zero hides body and head instead of scaling them to zero width.
		if (percent == 0) {
			gaugeBody.gameObject.SetActive(false);
			gaugeHead.gameObject.SetActive(false);
			if (viewPercentRendererFlg) {
				percentRenderer.text = "0%";
			}
			return;
		}
		gaugeBody.gameObject.SetActive(true);
		gaugeHead.gameObject.SetActive(true);

		// With maxWidthPixels 280 and percent 50, width is 140 and halfWidth is 70.
		float width = maxWidthPixels * percent / 100f;
		float halfWidth = width / 2f;

		Vector3 localScale = gaugeBody.localScale;
		// Scale is counted in chips: 140 / 24 is about 5.83.
		localScale.x = width / ChipPixels;
		Vector3 bodyPosition = gaugeOrigin.position;
		// Centers the body half its width from the origin plus half a pixel: 70.5 / 30 = 2.35
		// units.
		bodyPosition.x += (halfWidth + 0.5f) / PixelsPerMeter;
		gaugeBody.localScale = localScale;
		gaugeBody.position = bodyPosition;

		Vector3 headPosition = gaugeOrigin.position;
		// Places the head past the body end: (140 + 12) / 30 is about 5.07 units.
		headPosition.x += (width + HalfChipPixels) / PixelsPerMeter;
		gaugeHead.position = headPosition;

		if (viewPercentRendererFlg) {
			percentRenderer.gameObject.SetActive(true);
			percentRenderer.text = string.Format("{0}%", percent);
		} else if (percentRenderer != null) {
			percentRenderer.gameObject.SetActive(false);
		}
	}

	public void SetAccivePercentRenderer(bool activeFlag) {
		// A later ApplyToGauge call can override this toggle according to viewPercentRendererFlg.
		if (percentRenderer != null && percentRenderer.gameObject.activeSelf != activeFlag) {
			percentRenderer.gameObject.SetActive(activeFlag);
		}
	}
}
