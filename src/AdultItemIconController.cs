using UnityEngine;

/// <summary>
/// Blinks a sprite by swapping its color between two values every intervalTime seconds.
/// </summary>
public class AdultItemIconController : MonoBehaviour {

	// 点滅させる時間間隔
	public float intervalTime = 0.5f;

	// 変化させるバッグに付けたビーム画像の色（通常時）
	public Color defaultColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	// 変化させるバッグに付けたビーム画像の色（装備画面で装備済みのアイテムの場合、変更前の色）
	public Color changeColor = new Color(1.0f, 1.0f, 1.0f, 0.5f);

	// 点滅させる時間（Time.deltaTimeを加算した経過時間）
	private float elapsedTime;

	private SpriteRenderer spriteRenderer;

	// Use this for initialization
	void Start () {

		spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
		spriteRenderer.color = this.changeColor;
	}

	// Update is called once per frame
	void Update () {

		// Time.timeScaleが0未満の場合は、経過時間更新処理をスキップ
		if (Time.timeScale < 0.0f) {
			return;
		}

		// 経過時間に経過時間（秒）を加算
		this.elapsedTime += Time.deltaTime;

		// 経過時間が点滅時間より小さい場合、処理を抜ける
		if (this.elapsedTime < this.intervalTime){
			return;
		}

		// 経過時間を初期化
		this.elapsedTime = 0.0f;

		// 変更対象のアイテムが、変更後の色の場合
		if (spriteRenderer.color == changeColor) {
			// 通常時の色に変更
			spriteRenderer.color = defaultColor;

		// 変更対象のアイテムが、変更後の色以外の場合
		} else {

			// 通常時以外の色に変更
			spriteRenderer.color = changeColor;
		}
	}
}
