/*
 * Shows a speed gauge sprite for GroundController's current level and plays a voice line each time
 * the level changes. Construct requests the localized UI atlas asset bundle asynchronously and
 * falls back to the JP atlas under Resources if that fails; either path fills the six gauge
 * sprites by name and sets isLoadFinish. The machine then waits for GroundController in RefCache
 * and, once running, compares the displayed level with the ground level every frame.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SpeedGaugeController : MonoBehaviour
{
    /// <summary>
    /// Index i is the sprite shown for ground level i, so levels map onto slots 0 to 5 of
    /// gaugeSprites.
    /// </summary>
    static string[] gaugeSpriteNames = new[] { "ui_spd_1", "ui_spd_2", "ui_spd_3", "ui_spd_4", "ui_spd_5", "ui_spd_6", };
    #region member variable...
    Sprite[] gaugeSprites = new Sprite[6];
    SpriteRenderer gaugeRenderer;
    GroundController groundController;
    int displayLv;
    #endregion

    bool isLoadFinish;
    string baseURL { get { return Config.Get("Url", "AssetBundle"); } }
    /// <summary>
    /// The same localized name is used both to find the bundle version and as the asset name loaded
    /// from the bundle.
    /// </summary>
    string bundleName { get { return L10n.Get("GameUIAtlasJP"); } }

    #region method...

    #region unity method...
    void Awake()
    {
        this.stateMachine = new StateMachine<State>();
        this.stateMachine.Add(State.Construct, ConstructEnter, ConstructUpdate);
        this.stateMachine.Add(State.Initialize, null, InitializeUpdate);
        this.stateMachine.Add(State.Run, RunEnter, RunUpdate);
        this.stateMachine.SetState(State.Construct);
    }
    void Update()
    {
        this.stateMachine.Update();
    }
    #endregion

    #region state update...
    void ConstructEnter()
    {
        gaugeRenderer = this.GetComponent<SpriteRenderer>();
        isLoadFinish = false;
        SetGaugeSpriteL10N();
    }
    void ConstructUpdate()
    {
        // Stays in Construct until one of the load callbacks sets isLoadFinish.
        if (!isLoadFinish) return;
        this.stateMachine.SetState(State.Initialize);
    }
    void InitializeUpdate()
    {
        groundController = RefCache.Get<GroundController>("GroundController");
        // Retries each frame until RefCache returns a GroundController.
        if (!groundController) return;
        this.stateMachine.SetState(State.Run);
    }
    void RunEnter()
    {
        // Starts at level 0, so if the ground is already past 0 the first RunUpdate switches the
        // sprite and plays the speed-up voice.
        displayLv = 0;
        gaugeRenderer.sprite = gaugeSprites[displayLv];
    }
    void RunUpdate()
    {
        if (displayLv != groundController.level)
        {
            displayLv = groundController.level;
            gaugeRenderer.sprite = gaugeSprites[displayLv];
            AudioUtil.PlaySingleVoice("say_speed_up");
        }
    }
    #endregion
    void SetGaugeSpriteJA()
    {
        Sprite[] sprites = Resources.LoadAll<Sprite>("Sprites/Game/JP/GameUIAtlasJP");
        for (int i = 0; i < gaugeSpriteNames.Length; i++)
        {
            string spriteName = gaugeSpriteNames[i];
            // Each gauge name is matched against the loaded atlas sprites by exact name.
            gaugeSprites[i] = ArrayExtensions.Find(sprites, delegate (Sprite s) { return s.name.Equals(spriteName); } );
        }
        isLoadFinish = true;
    }

    void SetGaugeSpriteL10N()
    {
        AssetBundleVersion abv = GameData.masterData.GetAssetBundleVersion(bundleName);
        Util.AssetBundleLoadAsync(abv, OnSucceed, OnFailed);
    }
    void OnSucceed(AssetBundle bundle, bool fromCache)
    {
        Sprite[] sprites = bundle.LoadAssetWithSubAssets<Sprite>(bundleName);
        for (int i = 0; i < gaugeSpriteNames.Length; ++i)
        {
            string spriteName = gaugeSpriteNames[i];
            gaugeSprites[i] = ArrayExtensions.Find(sprites, delegate(Sprite s) { return spriteName.Equals(s.name); });
        }
        isLoadFinish = true;
    }
    void OnFailed(string errorMessage)
    {
        // SetGaugeSpriteJA sets isLoadFinish itself, so a failed bundle load still lets Construct
        // finish.
        SetGaugeSpriteJA();
    }

    #region state machine...
    enum State
    {
        Construct,
        Initialize,
        Run,
    }
    StateMachine<State> stateMachine;
    #endregion

    #endregion
}
