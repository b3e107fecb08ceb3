/*
 * Plays the bargain door animation shown before gacha results. The caller sets gachaResult and the
 * related fields, then calls SetGachaResult. That call binds the normal or premium textures to
 * their atlases and marks the draw rare if any result has rare above 2. The public steps
 * BargainAniStart, ZoomUpDepatoObject, WhiteOut and BargainAniEnd drive the scene through
 * bargainObj, which SetGachaResult must set first. Update adds the delayed rare effect, and
 * BargainAniEnd opens GachaResult for a single result, unloads the textures and closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BargainAnimation : DialogBase
{
    /// <summary>
    /// Each record needs a "rare" value that parses as an int.
    /// </summary>
    public List<Dictionary<string, object>> gachaResult;
    public GameObject parentObject;
    public GachaMaster gachaMaster;
    public int gachaNum;

    public ClickCloseGachaResult clickCloseGachaResult;
    public ViewGachaRetry viewGachaRetry;

    public bool isPremium = false;

    private GameObject bargainObj;
    private GameObject bgObj;

    /// <summary>
    /// Seconds since the zoom step for rare draws. It is never reset, so the rare effect fires
    /// once.
    /// </summary>
    private float timer = 0.0f;
    private bool grade_start_timer = false;
    private bool grade_rare = false;

    private bool setGachaResult = false;

    /// <summary>
    /// Loaded in SetGachaResultImpl and kept only so BargainAniEnd can unload them.
    /// </summary>
    private Texture2D bargainTexture;
    private Texture2D bargainDoorTexture;
    private Texture2D bargainPartsTexture;
    private Texture2D gachaUtilTexture;
    private Texture2D gachaLanguageTexture;

    public BargainAnimation()
    {
    }
    protected override void Awake()
    {
        isInvalidEscapeKey = true;
    }
    protected override void Start()
    {
        GameObject parentObj = this.gameObject.transform.parent.gameObject;
        int parentDepth = parentObj.GetComponent<UIPanel>().depth;

        bgObj = transform.FindChild("BG").gameObject;

        // 背景のみDepthをあげる
        bgObj.GetComponent<UIPanel>().depth = parentDepth + 3;
    }
    protected override void Update()
    {
        if (gachaResult == null)
        {
            return;
        }
        // Nothing happens until SetGachaResult has run, because bargainObj is null before that.
        if (setGachaResult == false)
        {
            return;
        }

        if (grade_start_timer)
        {
            timer += Time.deltaTime;
            // For a rare draw, Rare_animetion and its voice start a little over a second after
            // ZoomUpDepatoObject, then the flag clears.
            if (timer > 1.0f)
            {
                bargainObj.transform.FindChild("Rare_animetion").gameObject.SetActive(true);
                AudioUtil.PlayVoice("misae_makeruka");
                grade_start_timer = false;
            }
        }
    }

    public void BargainAniStart()
    {
        bargainObj.transform.FindChild("DoorLeft").GetComponent<TweenPosition>().enabled = true;
        bargainObj.transform.FindChild("DoorRight").GetComponent<TweenPosition>().enabled = true;
        bargainObj.transform.FindChild("Cosplay").gameObject.SetActive(true);
        // Found by name across the scene, so that object must be active at this point.
        GameObject.Find("TouchButton").gameObject.SetActive(false);

        if (isPremium)
        {
            bgObj.transform.FindChild("Balloons").gameObject.SetActive(true);
        }
    }
    public void ZoomUpDepatoObject()
    {
        bargainObj.GetComponent<TweenScale>().enabled = true;
        bgObj.transform.FindChild("Star").gameObject.SetActive(true);

        // Only rare draws arm the Update timer.
        if (grade_rare)
        {
            grade_start_timer = true;
        }
    }
    public void WhiteOut()
    {
        // 壁紙を白くし最後半部分を見えなくする
        if (!grade_rare)
        {
            bgObj.transform.FindChild("Whith_normal").gameObject.SetActive(true);
        }
        else
        {
            bgObj.transform.FindChild("Whith_rare").gameObject.SetActive(true);
        }

    }
    public void BargainAniEnd()
    {
        // ガチャ結果１枚の場合はResultを表示します
        if (gachaResult.Count == 1)
        {
            // 結果出力
            GameObject go = DialogController.Open(parentObject, "Gacha/GachaResult");
            GameObject resultObj = go.transform.FindChild(childName).gameObject;
            GachaResult resultPanel = resultObj.GetComponent<GachaResult>();
            resultPanel.gachaResult = gachaResult;
            resultPanel.parentObject = parentObject;
            resultPanel.gachaMaster = gachaMaster;
            resultPanel.gachaNum = gachaNum;
            resultPanel.clickCloseGachaResult = clickCloseGachaResult;
            resultPanel.viewGachaRetry = viewGachaRetry;
            go.SetActive(true);
        }

        Resources.UnloadAsset(bargainTexture);
        Resources.UnloadAsset(bargainDoorTexture);
        Resources.UnloadAsset(bargainPartsTexture);
        Resources.UnloadAsset(gachaUtilTexture);
        Resources.UnloadAsset(gachaLanguageTexture);
        // Garbage collection runs only when Util.TrueOrFalse(0.5f) returns true.
        if (Util.TrueOrFalse(0.5f))
        {
            System.GC.Collect();
        }
        Close(gameObject);
    }
    public void SetGachaResult()
    {
        // バーゲン
        SetGachaResultImpl();
    }
    private void SetGachaResultImpl()
    {
        // Looked up again so this works even if it is called before Start.
        bgObj = transform.FindChild("BG").gameObject;
        bargainObj = bgObj.transform.FindChild("BargainObject").gameObject;

        GameObject go = Resources.Load<GameObject>("Atlas/Bargain/BargainAnimation");
        GameObject go2 = Resources.Load<GameObject>("Atlas/L10n/Bargain/BargainDoor");

        UIAtlas atlas = go.GetComponent<UIAtlas>();
        UIAtlas atlas2 = go2.GetComponent<UIAtlas>();

        if (isPremium)
        {
            bargainTexture = Resources.Load<Texture2D>("Atlas/Bargain/BargainPremium");
            bargainDoorTexture = GetL10nTexture("BargainPremiumDoor");
        }
        else
        {
            bargainTexture = Resources.Load<Texture2D>("Atlas/Bargain/BargainNormal");
            bargainDoorTexture = GetL10nTexture("BargainNormalDoor");
        }
        // The same atlas prefab serves both variants; only the texture set on its material
        // differs.
        atlas.spriteMaterial.SetTexture("_MainTex", bargainTexture);
        atlas2.spriteMaterial.SetTexture("_MainTex", bargainDoorTexture);

        GameObject go3 = Resources.Load<GameObject>("Atlas/Bargain/BargainParts");
        bargainPartsTexture = Resources.Load<Texture2D>("Atlas/Bargain/BargainParts");
        UIAtlas atlas3 = go3.GetComponent<UIAtlas>();
        atlas3.spriteMaterial.SetTexture("_MainTex", bargainPartsTexture);

        GameObject go4 = Resources.Load<GameObject>("Atlas/Gacha/GachaAnimationUtil");
        gachaUtilTexture = Resources.Load<Texture2D>("Atlas/Gacha/GachaAnimationUtil");
        UIAtlas atlas4 = go4.GetComponent<UIAtlas>();
        atlas4.spriteMaterial.SetTexture("_MainTex", gachaUtilTexture);

        GameObject go5 = Resources.Load<GameObject>("Atlas/L10n/Gacha/GachaAnimation_jp");
        gachaLanguageTexture = GetL10nTexture("GachaAnimation_jp");
        UIAtlas atlas5 = go5.GetComponent<UIAtlas>();
        atlas5.spriteMaterial.SetTexture("_MainTex", gachaLanguageTexture);

        foreach (Dictionary<string, object> record in gachaResult)
        {
            int rare = int.Parse(record["rare"].ToString());
            // A result of rare 3 or higher marks the whole draw rare; rare 2 does not.
            if (rare > 2)
            {
                if (!grade_rare)
                {
                    grade_rare = true;
                }
            }
            
        }
        setGachaResult = true;
    }

    private Texture2D GetL10nTexture(string textureName)
    {
        // Builds "L10nAtlas/" followed by the localized name that L10n.Get returns for the key.
        string path = string.Format("L10nAtlas/{0}", L10n.Get(textureName));
        return Resources.Load<Texture2D>(path);
    }
}
