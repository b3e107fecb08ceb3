/*
 * Loads the TutorialText asset and keeps the words of its second sheet, which OtonaTextController
 * pages read by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class OtonaTutorialText : MonoBehaviour {

	public float waitTime = 1.0f / 16.0f;
	public List<string> words;

	void Start ()
	{
		TutorialText tutorialText = Resources.Load<TutorialText>("TextXLS/TutorialText");
		if (tutorialText == null) {
		}
		
		List<TutorialText.Param> param_ = tutorialText.sheets[1].list;
		words = param_.ConvertAll((TutorialText.Param l) => l.words);
	}
}
