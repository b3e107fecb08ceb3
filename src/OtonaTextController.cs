/*
 * Shows one page of the adult tutorial text, taken from the parent's OtonaTutorialText words at
 * index page, and plays a character voice on pages 2, 3 and 4.
 */
using UnityEngine;

public class OtonaTextController : MonoBehaviour {

	public string word;
	public GameObject label;
	public int page;

	// Use this for initialization
	void Start () {
		//get word
		this.word = this.transform.parent.gameObject.GetComponent<OtonaTutorialText>().words[this.page];
		//show
		this.label.GetComponent<UILabel> ().text = this.word.ToString();
		switch (page) {
		case 2:
			AudioUtil.PlaySingleVoice("hiroshi_window_open_2");
			break;
		case 3:
			AudioUtil.PlaySingleVoice("misae_window_open_1");
			break;
		case 4:
			AudioUtil.PlaySingleVoice("kamen_window_open_2");
			break;
		default:
			break;
		}
	}
}
