/*
 * Reveals localized tutorial caption pages one character at a time and plays each page's voice
 * clip. Start loads the tutorial sheet, localizes every row into words, and divides waitTime by
 * three. StartPage(int) selects and resets a page. LateUpdate then adds time and appends
 * characters until the page is complete. When timeScale is zero, real time is used, so captions
 * keep typing while the game is stopped. Application pause and focus changes reset previous, so
 * time spent away is not counted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CaptionController : MonoBehaviour {
    public float waitTime = 0.1225f; // 1 文字の秒数

    public string text { get; private set; }
    public int page { get; private set; }
    public bool started { get; private set; }
    public List<string> words;

    private int length;
    private float elapsed;
    private float previous;
    private bool pageEnd = false;
    private bool paused = false;
    private int voicePage;

    void Start() {
        TutorialText textData = Resources.Load<TutorialText>("TextXLS/TutorialText");

        var list = textData.sheets[0].list;
        words = list.ConvertAll<string>(l => { return L10n.Get(l.words); });
        voicePage = 0;
        // The default 0.1225 becomes about 0.041 seconds per character.
        waitTime = waitTime / 3f;
    }

    void LateUpdate() {
        UpdatePage();
    }

    void OnApplicationPause(bool pauseStatus) {
        paused = pauseStatus;
        if(paused == false) {
            previous = Time.realtimeSinceStartup;
        }
    }

    void OnApplicationFocus (bool focusStatus) {
        paused = ! focusStatus;
        if(paused == false) {
            previous = Time.realtimeSinceStartup;
        }
    }

    public void StartPage() {
        // If page is past the last entry, nothing is reset and started keeps its old value.
        if(page < words.Count) {
            started = true;
            elapsed = 0f;
            length = 0;
            pageEnd = false;
            text = string.Empty;
        }
    }

    public void StartPage(int page) {
        this.page = page;
        previous = Time.realtimeSinceStartup; // 経過時間リセット
        StartPage();
    }

    public bool IsPageEnd() {
        return pageEnd;
    }

    public void JumpPageEnd() {
        if(pageEnd == false) {
            text = words[page];
            // pageEnd is not set here; the next character step runs Substring over the full length
            // and then finds length past the end.
            length = words[page].Length;
        }
    }

    void UpdatePage() {
        if(started == false)
            return;
        // While idle, previous keeps up with real time, so resuming does not add the idle gap.
        if(pageEnd || page >= words.Count) {
            previous = Time.realtimeSinceStartup;
            return;
        }

        // voicePage holds the highest page voiced so far, so each page's clip plays once and going
        // back does not replay it.
        if(voicePage < page+1) {
            voicePage = page + 1;
            AudioUtil.PlaySingleVoice(string.Format("tutorial_{0}", page+1));
        }
        if(Time.timeScale > 0f) {
            // previous is tracked even in scaled time, so switching to real time does not count
            // the scaled period twice.
            previous = Time.realtimeSinceStartup;
            elapsed += Time.deltaTime;
        } else {
            float now = Time.realtimeSinceStartup; // 絶対時間
            elapsed += now - previous;
            previous = now;
        }

        if(elapsed < waitTime)
            return;

        // At most one character per frame; for "abc" the texts are "", "a", "ab", "abc". Then
        // length is 4, which is greater than 3, so pageEnd becomes true. Leftover time carries
        // over through the subtraction.
        text = words[page].Substring(0, length++);
        pageEnd = words[page].Length < length;
        elapsed -= waitTime;
    }
}
