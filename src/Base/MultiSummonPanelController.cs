/*
 * Drives the ten-summon result panel. Refresh stores the summon controller, hides the bottom
 * buttons and starts the WaitLoadReward coroutine, which walks the normal rewards in order and
 * adds each one to the reward grid. Two kinds of reward first pause the sequence on an eidolon
 * showcase built by CreateEidolonPanel: eidolons, and stones that match an eidolon listed in the
 * json array. The mIsWaitEidolon flag, set through HandContinueObj and cleared by
 * OnContinueSummon, holds the coroutine until the showcase is dismissed. After the last reward the
 * buttons come back, and retry pumps another ten-summon while confirm closes the panel through the
 * summon controller's module.
 */
using SystemDelegate;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	public class MultiSummonPanelController
	{
		public GameObject retryBtn;

		public GameObject confirmBtn;

		public BJLanguageTextPair retryLab;

		public BJLanguageTextPair confirmLab;

		public GameObject normalItemObj;

		public GameObject modleParentObj;

		public GameObject btns;

		/// <summary>
		/// Two text pairs, buy_PR and buy_gain, which the constructor fills and refreshes together
		/// through BJUtility.RefreshTextPair.
		/// </summary>
		public BJLanguageTextPair[] texts = new BJLanguageTextPair[2];

		public GameObject eidolonObj;

		public GameObject continueObj;

		public GameObject ediolonInfoObj;

		public UILabel buyClassLab;

		public UILabel buyValLab;

		public UILabel continueLab;

		public GameObject buyInfoObj;

		/// <summary>
		/// Stone reward item spawned over the panel by GetRewardItem after a stone's showcase;
		/// OnContinueSummon destroys it.
		/// </summary>
		public SummonRewardItemController mTempEidolonStone;

		protected UIComponent mRoot;

		protected GameObject iconItemPrefab;

		public GameObject itemContainer;

		protected SummonItemController mSummonCtrl;

		protected LSharpBehavior mBehavior;

		/// <summary>
		/// Fetched lazily from the info panel object, and set back to null by
		/// DestroyEidolonInfoPanel so that the next showcase fetches it again.
		/// </summary>
		private EidolonInfoController eidolonShowCtrl;

		/// <summary>
		/// While this is true, WaitLoadReward yields every frame instead of moving on to the next
		/// reward.
		/// </summary>
		protected bool mIsWaitEidolon;

		/// <summary>
		/// Binds every widget by its name on the behaviour. The continue overlay starts hidden,
		/// because it is only shown while a showcase waits, and the three click handlers are wired
		/// here once.
		/// </summary>
		public MultiSummonPanelController(LSharpBehavior behavior)
		{
			this.mBehavior = behavior;
			this.mRoot = this.mBehavior.gameObject.GetComponent<UIComponent>();
			this.continueLab = this.mBehavior.GetLabel("multi_summon_continue_lab");
			this.continueLab.text = LanguageManager.GetInstance().GetText("multi_summon_continue_lab");
			this.retryLab = this.mBehavior.GetTextPair("summon_retry_key");
			this.confirmLab = this.mBehavior.GetTextPair("summon_confirm_key");
			this.retryBtn = this.mBehavior.GetCtrl("summon_retry_btn");
			this.confirmBtn = this.mBehavior.GetCtrl("summon_confirm_btn");
			this.normalItemObj = this.mBehavior.GetCtrl("pre_reward_item_obj");
			this.modleParentObj = this.mBehavior.GetCtrl("eidolon_modle_parent_obj");
			this.btns = this.mBehavior.GetCtrl("multi_summon_bottom_btns");
			this.eidolonObj = this.mBehavior.GetCtrl("eidolon_item_icon_obj");
			this.ediolonInfoObj = this.mBehavior.GetCtrl("eidolon_info_panel");
			this.retryLab.Refresh();
			this.confirmLab.Refresh();
			this.continueObj = this.mBehavior.GetCtrl("multi_summon_continue");
			this.continueObj.SetActive(false);
			UIEventListener.Get(this.continueObj).onClick = new UIEventListener.VoidDelegate(this.OnContinueSummon);
			UIEventListener.Get(this.retryBtn).onClick = new UIEventListener.VoidDelegate(this.OnReSummonTenTime);
			UIEventListener.Get(this.confirmBtn).onClick = new UIEventListener.VoidDelegate(this.OnClosePanel);
			this.itemContainer = this.mBehavior.GetCtrl("reward_container");
			this.texts[0] = this.mBehavior.GetTextPair("buy_PR");
			this.texts[1] = this.mBehavior.GetTextPair("buy_gain");
			this.buyClassLab = this.mBehavior.GetLabel("buy_class");
			this.buyValLab = this.mBehavior.GetLabel("buy_val");
			this.buyInfoObj = this.mBehavior.GetCtrl("buy_info");
			BJUtility.RefreshTextPair(this.texts);
		}

		public void Refresh(SummonReward inRewards, SummonItemController summonCtrl, JsonValue json)
		{
			this.mSummonCtrl = summonCtrl;
			this.btns.SetActive(false);
			// The coroutine runs on the behaviour, so ShowBuyReward runs at once. Each showcase
			// hides the buy info and calls ShowBuyReward again when it ends.
			this.mBehavior.StartCoroutine(this.WaitLoadReward(inRewards, json));
			this.ShowBuyReward(inRewards);
		}

		public void ShowBuyReward(SummonReward inRewards)
		{
			RewardInfo buyReward = inRewards.GetBuyReward();
			// The buy info is hidden when there is no buy reward or it has no items; otherwise
			// only the first item is shown.
			if (buyReward == null || buyReward.GetItems().Count <= 0)
			{
				this.buyInfoObj.SetActive(false);
			}
			else
			{
				this.buyInfoObj.SetActive(true);
				KnapsackItem knapsackItem = buyReward.GetItems()[0];
				ItemPriceConfig itemPriceConfig = WarehouseManager.GetInstance().GetItemPriceConfig(knapsackItem.GetItemType());
				// A missing price config leaves quality at 0, which GetQualityColor then maps to a
				// colour.
				int quality = 0;
				if (itemPriceConfig != null)
				{
					quality = itemPriceConfig.GetQuality();
				}
				this.buyClassLab.color = GlobalConfig.GetInstance().GetQualityColor(quality);
				this.buyClassLab.text = KnapsackManager.GetInstance().GetItemName(knapsackItem.GetItemType());
				// An item whose offset is 5 shows as "x5".
				this.buyValLab.text = "x" + knapsackItem.GetOffset().ToString();
			}
		}

		/// <summary>
		/// Runs on a tap of the continue overlay, and also from PlayAnim with a null object. Either
		/// way it clears the wait flag and so releases WaitLoadReward.
		/// </summary>
		private void OnContinueSummon(GameObject go)
		{
			if (this.mTempEidolonStone != null)
			{
				this.mTempEidolonStone.DestroyMe();
			}
			this.ediolonInfoObj.SetActive(false);
			this.HandContinueObj(false);
		}

		private void HandContinueObj(bool val)
		{
			this.continueObj.SetActive(val);
			// The collider is switched along with visibility, so the overlay takes taps only while
			// it is shown.
			this.continueObj.GetComponent<BoxCollider>().enabled = val;
			this.mIsWaitEidolon = val;
		}

		private IEnumerator WaitLoadReward(SummonReward inRewards, JsonValue json)
		{
			foreach (KnapsackItem item in inRewards.normalRewards)
			{
				KnapsackGroup group = KnapsackManager.GetInstance().GetGroupId(item.GetItemType());
				// An item outside the eidolon id range can still be the stone of an eidolon listed
				// in json, so it is checked against each entry.
				if (!this.IsEidolon(item))
				{
					if (json != null)
					{
						int i;
						for (i = 0; i < json.GetLength(); i++)
						{
							// Each json entry is an eidolon id, turned into its stone id by
							// GetEidolonStoneId for the comparison.
							if (item.GetItemType() == this.GetEidolonStoneId(json.Get(i).GetInt()))
							{
								this.itemContainer.SetActive(false);
								EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(json.Get(i).GetInt());
								int transformatNum = eidolonConfig.GetTransformatNum();
								// A showcase plays only when the stack count equals the eidolon's
								// transform number. For example, with a transform number of 50 and
								// an offset of 10, the loop breaks and the item is added as a
								// plain reward below.
								if (item.GetOffset() != transformatNum)
								{
									break;
								}
								if (this.eidolonShowCtrl == null)
								{
									this.eidolonShowCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(this.ediolonInfoObj);
								}
								this.buyInfoObj.SetActive(false);
								// On the stone path the flag is set before the panel because
								// CreateEidolonPanel runs PlayAnim, which clears the flag itself
								// through OnContinueSummon. The wait loop after it then passes at
								// once.
								this.HandContinueObj(true);
								yield return this.mBehavior.StartCoroutine(this.CreateEidolonPanel(json.Get(i).GetInt(), item));
								while (this.mIsWaitEidolon)
								{
									yield return 1;
								}
								this.ShowBuyReward(inRewards);
								if (this.eidolonShowCtrl != null)
								{
									this.eidolonShowCtrl.ExitPanel(null);
								}
								break;
							}
						}
					}
					// The container is hidden when a stone match is found and shown again here
					// whether or not a showcase played.
					this.itemContainer.SetActive(true);
					SummonRewardItemController.Create(this.normalItemObj, this.itemContainer, item).PlayMultiEffect();
					this.itemContainer.GetComponent<UIGrid>().Reposition();
					this.ediolonInfoObj.SetActive(false);
					// The pause of 0.2 seconds spaces out the appearance of the grid items.
					yield return new WaitForSeconds(0.2f);
				}
				else
				{
					// Music runs as a separate coroutine and starts one second later, alongside
					// the showcase.
					this.mBehavior.StartCoroutine(this.PlayEidolonMusic(item.GetItemType()));
					this.itemContainer.SetActive(false);
					if (this.eidolonShowCtrl == null)
					{
						this.eidolonShowCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(this.ediolonInfoObj);
					}
					this.buyInfoObj.SetActive(false);
					yield return this.mBehavior.StartCoroutine(this.CreateEidolonPanel(item.GetItemType(), item));
					// On the eidolon path the flag is set only after the panel is built, so the
					// coroutine waits for the player to tap the continue overlay.
					this.HandContinueObj(true);
					while (this.mIsWaitEidolon)
					{
						yield return 1;
					}
					this.ShowBuyReward(inRewards);
					// An eidolon goes into the grid as an eidolon icon rather than as a reward
					// item.
					GameObject itemGo = EidolonBaseItemController.Create(this.eidolonObj, this.itemContainer, item.GetItemType());
					EidolonBaseItemController eidolonItem = BaseBehavior.GetControllerObj<EidolonBaseItemController>(itemGo);
					SummonEffectFactory.GetInstance().CreateMultiItemEffect(itemGo);
					if (this.eidolonShowCtrl != null)
					{
						this.eidolonShowCtrl.ExitPanel(null);
					}
					this.itemContainer.GetComponent<UIGrid>().Reposition();
				}
			}
			// Reached after every reward is shown; the buttons stay hidden until then.
			this.btns.SetActive(true);
			this.itemContainer.SetActive(true);
			this.itemContainer.GetComponent<UIGrid>().Reposition();
			yield return new WaitForSeconds(0.2f);
			// The eidolon manager's wait-lot-tip flag is cleared after a final pause of 0.2
			// seconds.
			EidolonManager.GetInstance().SetIsWaitLotTip(false);
		}

		/// <summary>
		/// The sprite name is the EidolonQuality enum name of the config's quality. When there is
		/// no config, the sprite is hidden.
		/// </summary>
		private void SetQuality(int eidolonId)
		{
			UISprite uISprite = this.mBehavior.GetSprite("eidolon_list_item_quality_sprite");
			if (uISprite != null)
			{
				if (EidolonManager.GetInstance().GetEidolonConfig(eidolonId) != null)
				{
					uISprite.spriteName = ((EidolonQuality)EidolonManager.GetInstance().GetEidolonConfig(eidolonId).GetQuality()).ToString();
					uISprite.MakePixelPerfect();
				}
				else
				{
					uISprite.gameObject.SetActive(false);
				}
			}
		}

		private IEnumerator PlayEidolonMusic(int item)
		{
			yield return new WaitForSeconds(1f);
			// Item type 70001 gives "Audio/sound_eidolon/player70001Sound".
			string path = "Audio/sound_eidolon/player" + item + "Sound";
			AudioManager.GetInstance().PlayEidolonMusic(path, true, false, null);
		}

		/// <summary>
		/// Spawns the eidolon effect at the module's summon site and sets up the info controller.
		/// It waits 3 seconds before showing the info panel, and for a stone it then runs PlayAnim
		/// inline.
		/// </summary>
		private IEnumerator CreateEidolonPanel(int id, KnapsackItem item)
		{
			GameObject eidolonSite = SummonEffectFactory.GetInstance().CreateEidolonEffect(id, this.mSummonCtrl.moduleController.GetSummonEidolonSite());
			EidolonInfoController eidolonShowCtrl = BaseBehavior.GetControllerObj<EidolonInfoController>(this.ediolonInfoObj);
			this.SetQuality(id);
			// The close callback clears the summon site and drops the cached controller.
			eidolonShowCtrl.closeEidolonCallBack += new SystemDelegate.VoidDelegate(this.DestroyEidolonInfoPanel);
			eidolonShowCtrl.SetBirthSite(eidolonSite);
			eidolonShowCtrl.RefreshSummonEidolon(id);
			yield return new WaitForSeconds(3f);
			this.ediolonInfoObj.SetActive(true);
			if (!this.IsEidolon(item))
			{
				yield return this.PlayAnim(item);
			}
		}

		/// <summary>
		/// Waits for the length of the transform effect that the factory returns, clears the
		/// eidolon model from the site and shows the stone item. After 1.5 seconds more it
		/// dismisses the showcase as a tap would.
		/// </summary>
		private IEnumerator PlayAnim(KnapsackItem item)
		{
			float timeNode = SummonEffectFactory.GetInstance().CreateTransformItemEffect(this.mBehavior.gameObject);
			yield return new WaitForSeconds(timeNode);
			BJUtility.PurgeChildren(this.mSummonCtrl.moduleController.GetSummonEidolonSite(), false, false);
			this.GetRewardItem(item);
			yield return new WaitForSeconds(1.5f);
			this.OnContinueSummon(null);
		}

		private void GetRewardItem(KnapsackItem item)
		{
			this.mTempEidolonStone = SummonRewardItemController.Create(this.normalItemObj, this.mBehavior.gameObject, item);
			this.mTempEidolonStone.PlaySingleSummonAnim();
		}

		private bool IsEidolon(KnapsackItem item)
		{
			// Item types from 70000 to 70999 inclusive count as eidolons.
			return item.GetItemType() >= 70000 && item.GetItemType() <= 70999;
		}

		private void DestroyEidolonInfoPanel()
		{
			BJUtility.PurgeChildren(this.mSummonCtrl.moduleController.GetSummonEidolonSite(), false, false);
			this.eidolonShowCtrl = null;
		}

		/// <summary>
		/// Only removes the reward items from the grid.
		/// </summary>
		public void RestPanel(SummonReward inRewards, SummonItemController summonC)
		{
			BJUtility.ClearChild(this.itemContainer);
		}
		/// <summary>
		/// Restores the summon module's blur, animation and view, then clears its tips and multi
		/// items and the tenObj reference before ending this panel.
		/// </summary>
		public void OnClosePanel(GameObject go)
		{
			this.mSummonCtrl.moduleController.OpenBlur(true);
			this.mSummonCtrl.moduleController.RecoveredAni();
			this.DestroyEidolonInfoPanel();
			this.mSummonCtrl.moduleController.ShowThis();
			this.mSummonCtrl.moduleController.RefreshAllSummonTips();
			this.mSummonCtrl.CleanMultiItem();
			this.mSummonCtrl.tenObj = null;
			this.mRoot.End();
		}

		/// <summary>
		/// When a ten-summon is not allowed, the module view is shown again. Otherwise the blur is
		/// turned off and another ten-pump starts. In both cases the showcase and items are cleared
		/// and this panel ends.
		/// </summary>
		public void OnReSummonTenTime(GameObject go)
		{
			this.mSummonCtrl.moduleController.OpenBlur(true);
			this.mSummonCtrl.moduleController.RecoveredAni();
			if (!this.mSummonCtrl.CanSummon(PumpCountType.tenPump))
			{
				this.mSummonCtrl.moduleController.ShowThis();
			}
			else
			{
				this.mSummonCtrl.moduleController.OpenBlur(false);
				this.mSummonCtrl.Pump(PumpCountType.tenPump, true);
			}
			this.DestroyEidolonInfoPanel();
			this.mSummonCtrl.CleanMultiItem();
			this.mSummonCtrl.moduleController.RefreshAllSummonTips();
			this.mRoot.End();
		}

         /// <summary>
         /// Divides everything above the last three digits by ten. For example, 71005 gives
         /// lowDigits 5, then 71000, then 7100, and returns 7105.
         /// </summary>
         private int GetEidolonStoneId(int id)
		{
			int lowDigits = id % 1000;
			id -= lowDigits;
			id /= 10;
			return id + lowDigits;
		}

	}
}
