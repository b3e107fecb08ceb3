/*
 * Lists a costume's effects in two panels, game and battle, and switches between them by tab
 * message. ViewStart takes both lists from CosplayEffectInformation and creates one row per entry.
 * CosplayEffectInformation looks up the card and its effects in master data and turns each effect
 * view into a parameter set, with scores at the current, previous, next and maximum level. Each
 * list is capped at EFFECT_MAX entries.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;

using Kuchen;

namespace Parts
{
	public class PartsEffectBox : MonoBehaviour
	{
        public GameObject effectInformation;
        public GameObject effectGame;
        public GameObject effectBattle;

		/// <summary>
		/// Maximum rows per list, applied after whole effects are added.
		/// </summary>
		const int EFFECT_MAX = 3;

		void Awake()
		{
            // The game panel is shown first, matching Tab1.
            effectGame.SetActive(true);
            effectBattle.SetActive(false);

            this.Subscribe<ButtonTab.TabNo>("TabModal", tabNo =>
			{
				EffectBoxOn(tabNo);
			});
		}

		public void ViewStart(CosplayEffectInformation cosplayEffectInformation)
		{
			AddEffects(cosplayEffectInformation.GetEffectsGame(), effectGame);
			int battleCount = AddEffects(cosplayEffectInformation.GetEffectsBattle(), effectBattle);

			// The "no effect" text appears only when the battle list is empty; the game list has
			// no such text.
			GameObject textNoEffect = effectBattle.transform.FindChild("ImageEffectBackground/TextNoEffect").gameObject;
			textNoEffect.SetActive(battleCount == 0);
		}

		int AddEffects(List<PartsEffectInformation.CalcEffectParam> effectParams, GameObject effectRoot)
		{
			Transform background = effectRoot.transform.FindChild("ImageEffectBackground");
			int row = 0;
			foreach (PartsEffectInformation.CalcEffectParam effectParam in effectParams)
			{
				GameObject item = Instantiate<GameObject>(effectInformation);
				item.transform.SetParent(background, false);
				// Rows go down 30 units each from y 30, so rows 0, 1 and 2 sit at 30, 0 and -30,
				// all at x -300.
				item.transform.localPosition = new Vector3(-300f, 30f - 30f * row, 0f);
				item.GetComponent<PartsEffectInformation>().SetParam(effectParam);
				row++;
			}
			return row;
		}

		public class CosplayEffectInformation
		{
			enum EffectType
			{
                Game, 
                Battle,
            }

			/// <summary>
			/// The constructor always overwrites this.
			/// </summary>
			int cosplayId = 1000;
			int level;
			int levelMax;

			CosplayBase cosplayBase;
			List<Dictionary<string, string>> cosplayEffects = new List<Dictionary<string, string>>();

			public CosplayEffectInformation(int cosplayId__, int level__)
			{
				cosplayId = cosplayId__;
				level = level__;

				// Finds the card row by card_id in cosplay_base, then its max level and every
				// cosplay_effect row with the same card_id.
				cosplayBase = (CosplayBase)((List<Dictionary<string, string>>)GameData.masterData.GetList("cosplay_base")).Find(d => d["card_id"].ToInt() == cosplayId);
				levelMax = cosplayBase.GetMaxLevel();
                cosplayEffects = (GameData.masterData.GetList("cosplay_effect")).FindAll(d => d["card_id"].ToInt() == cosplayId);


            }

			int LevelPrev()
			{
				// Clamped at 1: level 5 gives 4, and level 1 stays 1.
				return Mathf.Max(level - 1, 1);
			}

			int LevelNext()
			{
				// Clamped at levelMax, so at the maximum level the next score equals the current
				// one.
				return Mathf.Min(level + 1, levelMax);
			}
            
            /// <summary>
            /// ゲーム中効果
            /// </summary>
            /// <returns></returns>
            public List<PartsEffectInformation.CalcEffectParam> GetEffectsGame()
			{
				List<PartsEffectInformation.CalcEffectParam> listParams = new List<PartsEffectInformation.CalcEffectParam>();
				foreach (CosplayEffect cosplayEffect in cosplayEffects)
				{
					// Rows with effect_id 0 are skipped, and battle effects are left to
					// GetEffectsBattle.
					if (cosplayEffect.effect_id == 0) continue;
					if (cosplayEffect.isBattleEffect()) continue;

					listParams.AddRange(GetEffectsByCosplayEffect(cosplayEffect, EffectType.Game));
					// One effect can add several views, so the count can pass the cap. For
					// example, 2 plus 2 gives 4, which is trimmed to 3 before the loop stops.
					if (listParams.Count >= EFFECT_MAX)
					{
						listParams = listParams.Take(EFFECT_MAX).ToList();
						break;
					}
				}
				return listParams;
			}

			///<summary>
			/// バトル中効果
			/// </summary>
			/// <returns></returns>
			public List<PartsEffectInformation.CalcEffectParam> GetEffectsBattle()
			{
				List<PartsEffectInformation.CalcEffectParam> listParams = new List<PartsEffectInformation.CalcEffectParam>();
				foreach (CosplayEffect cosplayEffect in cosplayEffects)
				{
					if (cosplayEffect.effect_id == 0) continue;
					// This mirrors GetEffectsGame but keeps only battle effects, with the same
					// cap.
					if (!cosplayEffect.isBattleEffect()) continue;

					listParams.AddRange(GetEffectsByCosplayEffect(cosplayEffect, EffectType.Battle));
					if (listParams.Count >= EFFECT_MAX)
					{
						listParams = listParams.Take(EFFECT_MAX).ToList();
						break;
					}
				}
				return listParams;
			}
            
            
			List<PartsEffectInformation.CalcEffectParam> GetEffectsByCosplayEffect(CosplayEffect cosplayEffect, EffectType effectType)
			{
				List<PartsEffectInformation.CalcEffectParam> listParams = new List<PartsEffectInformation.CalcEffectParam>();

				Dictionary<string, string> dict = ((List<Dictionary<string, string>>)GameData.masterData.GetList("effect_base")).Find(d => d["effect_id"].ToInt() == cosplayEffect.effect_id);
				// An effect with no effect_base row or no views adds nothing.
				if (dict == null)
				{
					return listParams;
				}
				EffectBase effectBase = (EffectBase)dict;

				List<EffectView> effectViews = effectBase.GetListEffectView();
				if (effectViews.Count == 0)
				{
					return listParams;
				}

				foreach (EffectView effectView in effectViews)
				{
					PartsEffectInformation.CalcEffectParam param = new PartsEffectInformation.CalcEffectParam();
					param.effectView = effectView;
					// Every view of one effect gets the same scores; only effectView differs.
					param.score = cosplayEffect.CalcCosplayEffect(level);
					param.scorePrev = cosplayEffect.CalcCosplayEffect(LevelPrev());
					param.scoreNext = cosplayEffect.CalcCosplayEffect(LevelNext());
                    
					param.scoreMax = cosplayEffect.CalcCosplayEffect(levelMax);
					param.unit = effectBase.unit;
					param.isFirstGet = (level == 1);
					param.isLevelMax = (level == levelMax);
					param.isEffectGame = (effectType == EffectType.Game);
					listParams.Add(param);
				}
				return listParams;
			}
		}

        void EffectBoxOn(ButtonTab.TabNo tabNo)
        {
            if (tabNo == ButtonTab.TabNo.Tab1)
                effectGame.SetActive(true);
            else
                effectGame.SetActive(false);

            // Tab1 shows only the game panel; any other tab shows only the battle panel.
            if (tabNo != ButtonTab.TabNo.Tab1)
                effectBattle.SetActive(true);
            else
                effectBattle.SetActive(false);

        }
    }
}
