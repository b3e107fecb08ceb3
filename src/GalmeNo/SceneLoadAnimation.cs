/*
 * Shows a full-screen loading overlay over scene changes. It uses one shared instance, built from
 * a Resources prefab on the first Begin call and kept across scene loads. Begin fades the
 * background in, then loads a randomly chosen animated character and fades it in with the text.
 * End fades the character and text out, then the background, and destroys the character. Each
 * entry point stops any running FadeIn or FadeOut before starting its own, so calls may alternate
 * mid-fade. The image and anime fields tell FadeOut whether a character exists yet.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GalmeNo {

public class SceneLoadAnimation : MonoBehaviour
{
    /// <summary>
    /// Local offset inside the overlay given to every character that LoadRandomCharacter places, so
    /// each character lands in the same spot.
    /// </summary>
    private static Vector3 characterPosition = new Vector3(0f, 24f, 0f);
    private static Vector2 characterSize = new Vector2(128f, 128f);

    private const string SelfPath = "Prefabs/SceneLoadAnimation/SceneLoadAnimation";
    private const string CharacterPathFormat = "Prefabs/SceneLoadAnimation/Character{0}";
    private const int CharacterCount = 5;

    private static SceneLoadAnimation self;

    private ELSARIA.UWSpriteAnimation anime;
    private Image image;
    private Image background;
    private Text text;

    public int sourceWidth  = 1136;
    public int sourceHeight =  640;

    /// <summary>
    /// Creates the overlay on first use. Awake runs during Instantiate for an active prefab, so
    /// background and text are already found and hidden before OnBegin starts the fade.
    /// </summary>
    public static void Begin()
    {
        if (self == null)
        {
            GameObject go = InstantiateFromPath<GameObject>(SelfPath);
            go.transform.position = Vector3.zero;
            self = go.GetComponent<SceneLoadAnimation>();
            // Keeps the overlay alive through the scene change it is meant to cover.
            DontDestroyOnLoad(go);
        }

        self.OnBegin();
    }

    /// <summary>
    /// Does nothing when Begin never ran or the instance has since been destroyed.
    /// </summary>
    public static void End()
    {
        if (self != null)
        {
            self.OnEnd();
        }
    }

    void Awake()
    {
        // The prefab needs children named "Background" and "Text"; if either is missing, Find
        // returns null and the GetComponent call throws.
        background = transform.Find("Background").GetComponent<Image>();
        text       = transform.Find("Text").GetComponent<Text>();

        background.enabled = false;
        text.enabled = false;
    }

    /// <summary>
    /// Clearing the static reference makes the next Begin build a fresh overlay instead of using a
    /// destroyed one.
    /// </summary>
    void OnDestroy()
    {
        self = null;
    }

    void OnApplicationQuit()
    {
        if (self != null)
        {
            Destroy(self.gameObject);
        }
    }

    void OnBegin()
    {
        // The coroutines are started by name so they can be stopped by name; stopping both first
        // keeps a fade-in and a fade-out from writing the same alpha in one frame.
        StopCoroutine("FadeOut");
        StopCoroutine("FadeIn");
        StartCoroutine("FadeIn");
    }

    void OnEnd()
    {
        StopCoroutine("FadeOut");
        StopCoroutine("FadeIn");
        StartCoroutine("FadeOut");
    }

    private IEnumerator FadeIn()
    {
        background.enabled = true;

        // A nested IEnumerator runs to completion before the next line, so the character only
        // appears once the background is fully opaque.
        yield return FadeAlpha(background, 0.0f, 1.0f, 0.5f);

        // A character left behind by an interrupted FadeOut is destroyed here, so no more than one
        // character is under the overlay at a time.
        if (image != null)
        {
            Destroy(image.gameObject);
        }

        GameObject characterGameObject = LoadRandomCharacter();

        image = characterGameObject.GetComponent<Image>();
        anime = characterGameObject.GetComponent<ELSARIA.UWSpriteAnimation>();
        anime.enabled = true;
        text.enabled = true;

        // Both fades are stepped by hand, one MoveNext each per frame, so image and text fade in
        // together. The loop ends once both report they are finished.
        IEnumerator ic = FadeAlpha(image, 0.0f, 1.0f, 0.5f);
        IEnumerator tc = FadeAlpha(text,  0.0f, 1.0f, 0.5f);

        bool icRunning = false;
        bool tcRunning = false;

        do
        {
            icRunning = ic.MoveNext();
            tcRunning = tc.MoveNext();
            yield return null;
        } while (icRunning || tcRunning);

        ic = null;
        tc = null;
    }

    private IEnumerator FadeOut()
    {
        // When End comes before FadeIn has loaded a character, there is nothing to fade but the
        // background.
        if (image == null || anime == null)
        {
            // Starts from the background's current alpha, so a fade-in cut off at 0.4 fades down
            // from 0.4 instead of jumping to full.
            yield return FadeAlpha(background, background.color.a, 0.0f, 0.5f);
            background.enabled = false;
            yield break;
        }

        // These start from 1, so if End arrives during the character fade-in, the character and
        // text snap to full before fading out.
        IEnumerator ic = FadeAlpha(image, 1.0f, 0.0f, 0.5f);
        IEnumerator tc = FadeAlpha(text,  1.0f, 0.0f, 0.5f);

        bool icRunning = false;
        bool tcRunning = false;

        do
        {
            icRunning = ic.MoveNext();
            tcRunning = tc.MoveNext();
            yield return null;
        } while (icRunning || tcRunning);

        ic = null;
        tc = null;

        // The animation and text are hidden only after both fades finish, and the background fades
        // last, so the character disappears before the backdrop does.
        anime.enabled = false;
        text.enabled = false;

        yield return FadeAlpha(background, 1.0f, 0.0f, 0.5f);

        background.enabled  = false;

        // Clearing both fields sends a later FadeOut down the background-only branch until FadeIn
        // loads a new character.
        Destroy(image.gameObject);
        anime = null;
        image = null;
    }

    /// <summary>
    /// Alpha follows the elapsed fraction of playTime and keeps the other colour channels. For
    /// example, going from 1 to 0 over 0.5 s gives 0.6 after 0.2 s. The last write sets exactly
    /// `to`, because the final frame can end the loop before the fraction reaches 1. With a
    /// playTime of 0 the loop never runs, so nothing is divided by zero.
    /// </summary>
    private IEnumerator FadeAlpha(Image image, float from, float to, float playTime)
    {
        float beginTime = Time.time;
        float endTime   = beginTime + playTime;

        Color imageColor = image.color;

        while (Time.time < endTime)
        {
            imageColor.a = Mathf.Lerp(from, to, (Time.time - beginTime) / playTime);
            image.color = imageColor;
            yield return null;
        }

        imageColor.a = to;
        image.color = imageColor;
    }

    /// <summary>
    /// Same timing and final write as the Image overload, applied to a Text colour.
    /// </summary>
    private IEnumerator FadeAlpha(Text text, float from, float to, float playTime)
    {
        float beginTime = Time.time;
        float endTime   = beginTime + playTime;

        Color textColor = text.color;

        while (Time.time < endTime)
        {
            textColor.a = Mathf.Lerp(from, to, (Time.time - beginTime) / playTime);
            text.color  = textColor;
            yield return null;
        }

        textColor.a = to;
        text.color  = textColor;
    }

    private GameObject LoadRandomCharacter()
    {
        // Random.Range with int arguments excludes the upper bound, so the index is 0 to 4 and the
        // path ends in Character0 through Character4.
        string path = string.Format(CharacterPathFormat, Random.Range(0, CharacterCount));

        GameObject go = InstantiateFromPath<GameObject>(path);

        RectTransform rt = go.GetComponent<RectTransform>();

        // Parents the character to the shared instance, then overwrites local position, size and
        // scale so the prefab's own values don't matter.
        rt.SetParent(self.transform);
        rt.localPosition = characterPosition;
        rt.sizeDelta     = characterSize;
        rt.localScale    = Vector3.one;

        return go;
    }

    private static T InstantiateFromPath<T>(string path) where T : Object
    {
        // If the path has no asset, Resources.Load returns null, which Instantiate rejects with an
        // exception.
        return Object.Instantiate<T>(Resources.Load<T>(path));
    }

} // class SceneLoadAnimation

} // namespace GalmeNo
