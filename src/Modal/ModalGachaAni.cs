/*
 * Plays the gacha reveal animation and then hands off to the result modal. The canvas stays hidden
 * until a one-shot reply brings the gacha result. That reply is stored again under
 * "GachaTypeResult", its rarities are copied into card_array, the background is told the gacha
 * type, and the canvas is shown. A tap starts the toy box jump. CardFlyOut reveals the cards
 * through Grade and arms the timer, and once waiting_time passes Update shows either the rare or
 * the normal effect. When either alpha tween finishes, ShowCard closes all modals and opens the
 * result modal.
 */
namespace Modal
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using Kuchen;

    public class ModalGachaAni : ModalBaseInvalidEscapeKey
    {
        /// <summary>
        /// One dictionary per drawn card, each needing a "rare" entry; it stays null until the
        /// result reply arrives, which keeps Update idle.
        /// </summary>
        public List<Dictionary<string,object>> gachaResult;
        //-----------------------
        private float timer = 0f;
        /// <summary>
        /// Armed by Grade and CardFlyOut and cleared when Timer fires, so the effect is switched on
        /// once.
        /// </summary>
        private bool start_timer = false;
        /// <summary>
        /// Set once card_array has been filled; Update waits on it as well as on gachaResult.
        /// </summary>
        private bool setGachaResult = false; 
        
        private GameObject toys_out, toys, cards, bgObj; 
        /// <summary>
        /// Becomes true as soon as any card has rarity 3 or more, and picks the rare branch in
        /// Timer.
        /// </summary>
        private bool grade_check = false;
        public GameObject parentObject;
        public GachaMaster gachaMaster;
        public int gachaNum;
        //----------------------
        public ClickCloseGachaResult clickCloseGachaResult;
        public ViewGachaRetry viewGachaRetry;

        Texture2D gachaAnimationTexture;
        Texture2D gachaLanguageTexture;
        UIAtlas gachaAnimationTextureAtlas;
        UIAtlas gachaLanguageTextureAtlas;

        MenuSceneQuit menuQuit;

        //レアリティ配列.点数でわける. 
        private int[] card_array;
        /// <summary>
        /// Child names under Toys_out/Cards, matched to card_array by index, so a result must not
        /// hold more cards than there are names here.
        /// </summary>
        private string[] card_sheet = { "Card1", "Card2", "Card3", "Card4", "Card5", "Card6", "Card7", "Card8", "Card9", "Card10", "Card11"};

        [SerializeField] private Button touchButton;
        [SerializeField] private ELSARIA.UWTweenAlpha uwTweenAlphaFinishedNormal;
        [SerializeField] private ELSARIA.UWTweenAlpha uwTweenAlphaFinishedRare;
        public bool isPremiumGacha = false;
        public bool isMutateGacha = false;
		/// <summary>
		/// Seconds that Timer waits after being armed before it shows the grade effect.
		/// </summary>
		public float waiting_time;
        private Canvas canvas;
        private GachaMaster.GachaType gachaType;

        protected override void OnAwake()
        {
            // The canvas stays disabled until SetSubscribe's handler has applied the result, so
            // nothing is visible without data.
            canvas = GetComponent<Canvas>();
            canvas.enabled = false;

            bgObj = transform.FindChild("ImageBackground").gameObject;
            cards = bgObj.transform.FindChild("Toys_out/Cards").gameObject;
            // BoxJumpAniStart removes this listener, so only the first tap starts the jump.
            touchButton.onClick.AddListener(BoxJumpAniStart);

            // Both the normal and the rare fade end in ShowCard, whichever effect was played.
            uwTweenAlphaFinishedNormal.onFinished = ShowCard;
            uwTweenAlphaFinishedRare.onFinished = ShowCard;
            //for data exec
            SetSubscribe();
        }

        void Start()
        {
            // Start runs after OnAwake has subscribed, so the reply to this request has a listener
            // waiting for it.
            this.Publish("Topic.Temp.Request", "GachaTypeExec");
        }
        private void SetSubscribe()
        {
            // Once makes only the first reply apply the result and show the canvas.
            this.Subscribe<Dictionary<string, object>>("Topic.Temp.Result.GachaTypeExec",
            (param) =>
            {
                this.Publish("Topic.Temp.Set", "GachaTypeResult", param);
                SetParam(param);
                canvas.enabled = true;
            }).Once();
        }

        private void SetParam(Dictionary<string, object> param)
        {
            // param must hold "gachaType" and "gachaResult"; the list cast throws if the value has
            // another type.
            gachaType = (GachaMaster.GachaType)param["gachaType"].ToInt();
            gachaResult = (List<Dictionary<string, object>>)param["gachaResult"];
            // for background
            this.SetPublish();
            this.SetGachaResult();
            // for button flag
            this.Publish<bool>("Button.SetEnabled", true);
        }

        private void SetPublish()
        {
            this.Publish<GachaMaster.GachaType>("PartsGachaAniImageBackground", gachaType);
        }        

        void Update()
        {
            // Both guards must pass before Timer runs, so no effect can fire before the rarities
            // are known.
            if (gachaResult == null)
            {
                return;
            }
            if (!(setGachaResult))
            {
                return;
            }
            Timer();
        }


        private void Timer()
        {
            if (!(start_timer))
            {
                return;
            }
            // Time accumulates only while armed; it fires on the first frame where it strictly
            // exceeds waiting_time. For example, with waiting_time 2 and 0.5 s frames, the total
            // is 2.0 after four frames and the effect fires on the fifth.
            timer += Time.deltaTime;
            if (!(timer > waiting_time))
            {
                return;
            }
            // Disarming here makes the effect fire once; timer itself is not reset.
            start_timer = false;
            if (grade_check)
            {
                // The rare branch turns on the rare animation and its Animator, plays a random
                // voice and shows the rare flash.
                bgObj.transform.Find("Rare_animation").gameObject.SetActive(true);
                bgObj.transform.Find("Rare_animation").GetComponent<Animator>().enabled = true;
                AudioUtil.RandomPlaySingleVoice(AudioUtil.Words.SayGachaGrare);
                bgObj.transform.Find("Whith_sur").gameObject.SetActive(true);
            }
            else
            {
                bgObj.transform.Find("Whith_n").gameObject.SetActive(true);
            }
        }

        public enum Type
        {
            Normal_Gacha,
            Premium_Gacha
        }
        /// <summary>
        /// Starts the jump and shadow animations, hides the tap prompt and the shaking box, and
        /// stops listening to the button.
        /// </summary>
        void BoxJumpAniStart()
        {
            bgObj.transform.FindChild("ToyBox_jump").gameObject.SetActive(true);
            bgObj.transform.FindChild("Shadow").GetComponent<Animator>().enabled = true;
            bgObj.transform.FindChild("TouchLabel").gameObject.SetActive(false);
            bgObj.transform.FindChild("ToyBox_shake").gameObject.SetActive(false);
            touchButton.onClick.RemoveListener(BoxJumpAniStart);
        }

        /// <summary>
        /// Swaps the jumping box for the open toys, lays out the cards with Grade and arms the
        /// timer.
        /// </summary>
        public void CardFlyOut()
        {
            bgObj.transform.FindChild("ToyBox_jump").gameObject.SetActive(false);
            bgObj.transform.FindChild("Toys_out").gameObject.SetActive(true);
            Grade();
            start_timer = true;
        }

        public void ShowCard()
        {
            bgObj.transform.FindChild("Toys_out/Toys").gameObject.SetActive(false);
            cards.SetActive(false);
            // Runs a full garbage collection only when Util.TrueOrFalse(0.5f) returns true.
            if (Util.TrueOrFalse(0.5f))
                System.GC.Collect ();
            // All modals are closed first, so the result modal opens on its own.
            this.Publish("Modal.CloseAll");
            this.Publish<string>("Modal.Open", ButtonModalOpen.Modal.ModalGachaResult.ToString());
        }


        /// <summary>
        /// Activates one card object per result and hands it its rarity. For example, rarities {1,
        /// 2, 3} show Card1 to Card3 and set grade_check on the third card.
        /// </summary>
        public void Grade()
        {
            int i = 0;
            
            for (i = 0; i < card_array.Length; i++)
            {

                GameObject ob1 = cards.transform.Find(card_sheet[i]).gameObject;
                ob1.SetActive(true);
                ImageChangerByRare ob2 = ob1.GetComponent<ImageChangerByRare>();
                ob2.SetRare(card_array[i]);
                if (card_array[i] >= 3 && grade_check != true)
                {
                    grade_check = true;
                }
            }
            // After the loop i equals card_array.Length, so the card animator starts once every
            // card has been set up.
            if (i == card_array.Length)
            {
                cards.GetComponent<Animator>().enabled = true;
            }
            start_timer = true;
        }




        /// <summary>
        /// Delegates to SetGachaResultL10N.
        /// </summary>
        public void SetGachaResult()
        {
            SetGachaResultL10N();
        }


        void SetGachaResultJA()
        {
            //結果を配列に変換
            card_array = new int[gachaResult.Count];
            for (int i = 0; i < gachaResult.Count; i++)
            {
                card_array[i] = gachaResult[i]["rare"].ToInt();
            }
            setGachaResult = true;
        }

        /// <summary>
        /// Copies each card's "rare" value into card_array in result order, then lets Update
        /// proceed.
        /// </summary>
        void SetGachaResultL10N()
        {
            card_array = new int[gachaResult.Count];
            for (int i = 0; i < gachaResult.Count; i++)
            {
                card_array[i] = gachaResult[i]["rare"].ToInt();
            }
            setGachaResult = true;
        }
    }
}
