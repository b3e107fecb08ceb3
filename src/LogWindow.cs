/*
 * Keeps one persistent on-screen log: Awake destroys this object when another named LogWindow is
 * found first and otherwise marks it DontDestroyOnLoad, Add prepends so the newest line is on top,
 * and OnGUI draws the text while visible.
 */
using UnityEngine;

public class LogWindow : MonoBehaviour
{
    [HideInInspector]
    public string log = string.Empty;

    public bool logVisibility = false;
    public int logAreaHeight = 200;
    Rect logArea;

    // Use this for initialization
    public void Awake()
    {
        //既にオブジェクトがあった場合は削除
        if (GameObject.Find("LogWindow") != gameObject)
        {
            Destroy(gameObject);
            return;
        }

        //シーン切り替え時の消去を禁止
        DontDestroyOnLoad(gameObject);
    }
    public void Add(string add)
    {
        log = add + "\n" + log;
    }
    public void ClearLog()
    {
        log = string.Empty;
    }

    // Use this for initialization
    void Start()
    {
        // Width is taken once from Screen.width here, so the area does not follow later resolution
        // changes.
        logArea = new Rect(0, 0, Screen.width, logAreaHeight);
    }

    void OnGUI()
    {
        if (logVisibility)
            GUI.TextArea(logArea, log);
    }

    public void ToggleVisibility()
    {
        logVisibility = !logVisibility;
    }
}
