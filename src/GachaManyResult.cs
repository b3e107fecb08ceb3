/*
 * Shows a multi-draw result one card at a time. Callers create one card per prize with makePrefab,
 * lay the cards out with initWithPosition and begin with startPlay. Update starts each card once
 * the previous one's resultEnd returns false; after the last card it starts the badge tweens,
 * clears quitStop, shows the buttons and plays the sound for the rarest card. The repeat button
 * reopens the confirm dialog, and an expired gacha reloads data through GachaDataApply, after
 * which Update refreshes the UI and closes.
 */
using UnityEngine;

public class GachaManyResult : GachaDialog
{
	public GameObject parentObject;
	public GachaMaster gachaMaster;
	public int gachaNum;
	public ClickCloseGachaResult clickCloseGachaResult;
	public ViewGachaRetry viewGachaRetry;

    public GameObject resultPrefab = null;
    private int maxResult = 0;

    // リザルトの起動保持
    private UIPanel thisPa = null;
    private GameObject[] resultChild;
    private bool startBool = false;
    private float timeCount = 0.0f;
    public float wait = 3.0f;
    private int count = 0;
    private GameObject close;
    private GameObject repeat;
    private GameObject detail;
    private UISprite btnOkSp;
    private UIButton btnOkBtn;
    private int highestRare = 0;

    /// <summary>
    /// c becomes the name suffix GachaResult{c}, which initWithPosition looks up from 1 to
    /// maxResult, so cards must be numbered 1, 2, 3 and so on without gaps.
    /// </summary>
    public void makePrefab(int c, int rank, int kind, int pid, int rid, int lv, int before_lv, string txt, bool firstGetFlg = false)
    {
		GameObject resultPrize = (GameObject)GameObject.Instantiate(resultPrefab);

        resultPrize.transform.parent = this.gameObject.transform;
        resultPrize.transform.localPosition = new Vector3(0, 0, 0);
        resultPrize.transform.localScale = new Vector3(1, 1, 1);
        resultPrize.name = string.Format("GachaResult{0}", c);

        GachaResultPanel gr = resultPrize.GetComponent<GachaResultPanel>();
		gr.init(c, rank, kind, pid, rid, lv, before_lv, txt, firstGetFlg);

        maxResult++;
    }


    public void initWithPosition()
    {
        resultChild = new GameObject[maxResult];

        for (var i = 0; i < maxResult; i++)
        {
            GameObject objs = this.gameObject.transform.Find(string.Format("GachaResult{0}", (i + 1))).gameObject;
            resultChild[i] = objs;
			Vector3 position;
            // Up to five cards sit in one centred row, 204 apart; three cards land at x = -204, 0
            // and 204.
            switch (maxResult)
            {
                case 1:
                    position = new Vector3(0, 0, 0);
                    break;
                case 2:
                    position = new Vector3(-306 + 204 * (i + 1), 0, 0);
                    break;
                case 3:
                    position = new Vector3(-408 + 204 * (i + 1), 0, 0);
                    break;
                case 4:
                    position = new Vector3(-510 + 204 * (i + 1), 0, 0);
                    break;
                case 5:
                    position = new Vector3(-612 + 204 * (i + 1), 0, 0);
                    break;
                default:
                    // Six or more use two rows: the first five at y 106 with x from -408 to 408,
                    // the rest at y -104 starting again from -408.
                    if (i <= 4)
                    {
                        position = new Vector3(-612 + 204 * (i + 1), 106, 0);
                    }
                    else
                    {
						position = new Vector3(-612 + 204 * (i + 1 - 5), -104, 0);
                    }
                    break;
            }
            resultChild[i].transform.localPosition = position;
        }
    }

    protected override void Start()
    {
        highestRare = 0;
        close = this.gameObject.transform.Find("BtnOk").gameObject;
        repeat = this.gameObject.transform.Find("BtnRepeat").gameObject;
        detail = this.gameObject.transform.Find("BtnDetail").gameObject;
        UIEventListener.Get(close).onClick = Close;
        UIEventListener.Get(repeat).onClick = pushRepeat;
        UIEventListener.Get(detail).onClick = makeDetail;
        // The buttons stay hidden until every card has been started.
        close.SetActive(false);
        repeat.SetActive(false);
        detail.SetActive(false);
    }

    protected override void Update()
    {
        if (startBool)
        {
            // timeCount grows by one per frame and is never reset, so wait counts frames, and once
            // it is reached every later frame continues.
            timeCount += 1.0f;
            if (timeCount >= wait)
            {
                if (count == 0)
                {
                    resultStart(count);
                }
                else
                {
                    GachaResultPanel gr = resultChild[count - 1].GetComponent<GachaResultPanel>();
                    bool b = gr.resultEnd();
                    // Only a false resultEnd lets the sequence move on; while it returns true,
                    // this frame does nothing.
                    if (!b)
                    {
                        if (resultChild.Length > count)
                        {
                            resultStart(count);
                        }
                        else
                        {
                            startBool = false;
                            BadgeAnimationStart();
							BackKeyValid();
					        // Without a retry delegate, or when it returns false, the repeat
					        // button stays hidden and close and detail are placed at x 193 and
					        // -163 instead.
					        if (viewGachaRetry != null && viewGachaRetry(gachaMaster)) {
                            	detail.SetActive(true);
                            	close.SetActive(true);
                            	repeat.SetActive(true);
							} else {
		                        close.transform.localPosition = new Vector3(193, close.transform.localPosition.y, 1);
		                        detail.transform.localPosition = new Vector3(-163, detail.transform.localPosition.y, 1);
								detail.SetActive(true);
		                    	close.SetActive(true);
							}
                            rareVoice(highestRare); // 最もレアなやつだけ喋る
                        }
                    }
                }
            }
        }
		else 
		{
			// This branch runs before startPlay and after the sequence ends; it closes once
			// ApplyGachaData has finished, for example after the time-over dialog's refresh.
			if (!isApplyGachaData) {
				return;
			}
			GachaDialog.RefreshGacha();
			Close(gameObject);
		}
    }

	private void BackKeyValid(){
		GameObject uiRoot = GameObject.Find("UI Root");
		// UI Root must exist and hold MenuSceneQuit, since neither lookup is checked.
		MenuSceneQuit menuSceneQuit = uiRoot.GetComponent<MenuSceneQuit> ();
		menuSceneQuit.quitStop = false;
	}

	private void BadgeAnimationStart()
	{
		for (var i = 0; i < maxResult; i++) {
			if (resultChild[i] == null)
				continue;
			GameObject resulr = (GameObject)resultChild[i].transform.FindChild("result").gameObject;
			GameObject badge = (GameObject)resulr.transform.FindChild("badge").gameObject;
			// Only badges that are already active get animated, by enabling their TweenScale.
			if (badge.activeSelf) {
				var tw = badge.GetComponent<TweenScale>();
				tw.enabled = true;
			}
		}
	}

	private void rareVoice(int rare)
	{
		// SSR and SR share the same sound and voice; values outside the four listed cases play
		// nothing.
		switch ((CosplayBase.Rare)rare) {
			case CosplayBase.Rare.SSR:
				AudioPlayer.PlaySE("GachaSR");
				AudioUtil.PlayDelayedVoice("garapon_rank_1");
				break;
			case CosplayBase.Rare.SR:
				AudioPlayer.PlaySE("GachaSR");
				AudioUtil.PlayDelayedVoice("garapon_rank_1");
				break;
			case CosplayBase.Rare.R:
				AudioPlayer.PlaySE("GachaR");
				AudioUtil.PlayDelayedVoice("garapon_rank_2");
				break;
			case CosplayBase.Rare.N:
				AudioPlayer.PlaySE("GachaN");
				AudioUtil.PlayDelayedVoice("say_hit_normal", 0.8f);
				break;
		}
	}

    public void startPlay()
    {
        int saveRank = 10;//ランク保護
        foreach (GameObject resul in resultChild)
        {
            GachaResultPanel gr = resul.GetComponent<GachaResultPanel>();
            gr.cardView(true);
            if (gr.prize_rank < saveRank)
            {
                saveRank = gr.prize_rank;
            }
        }
        if (saveRank == 0)
        {
            saveRank = 1;
        }
        // Setting startBool hands control to Update, which starts the first card once the wait has
        // passed.
        startBool = true;
    }

    private void resultStart(int i)
    {
        GachaResultPanel gr = resultChild[i].GetComponent<GachaResultPanel>();
        gr.startPlay();
		// highestRare keeps the largest rare_id among started cards, and rareVoice uses it at the
		// end.
		if (highestRare < gr.rare_id) {
	        highestRare = gr.rare_id;
        }
		AudioPlayer.PlaySE("HeadButt"); // ここ普通カード注意
        // count is the index of the next card to start, so count - 1 is the card just started.
        count++;
    }

	public override void Close(GameObject go)
	{
		// The callback runs before the Cancel sound and the base close.
		if (clickCloseGachaResult != null) {
			clickCloseGachaResult();
		}
        // 閉じた時点で音を出す
		AudioPlayer.PlaySE("Cancel");
		base.Close(go);
	}

    private void pushRepeat(GameObject go)
    {
        // pushRepeatでの期間切れ対策
        if (!CheckGachaTimeOver(gachaMaster, gameObject))
            return;
		// CloseGachaResult is handed over as the confirm dialog's close callback.
		OpenDialogGachaConfirm(parentObject, gachaMaster, gachaNum, CloseGachaResult);
    }

	private void CloseGachaResult()
	{
		// Calls base.Close directly, skipping this class's callback and Cancel sound.
		base.Close(gameObject);
	}
}
