/*
 * Drives the rune tab for either the hero or an eidolon. It fills six item slots from that
 * character's rune dictionary and counts how many runes sit above the character's own rune level.
 * From that count it sets a progress bar and the state of the mix button. Init builds the tab,
 * caches its widgets and draws the list. A click on the mix button sends one of two network
 * requests; on success the updated info is stored in the managers and broadcast, and GetRuneList
 * runs again to redraw. isHero, mRuneCanUp and mMixClick carry state between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Base
{
    public class EidolonRunController
    {
        LSharpBehavior mBehavior;
        List<EidolonRunItemController> mItemList = new List<EidolonRunItemController>();
        EidolonInfo mInfo;
        int mEidolonId;
        PromoteController promoteInfoController_;
        GameObject[] runeArray;
        /// <summary>
        /// Filled by InitStart with the six slot controls; GetRuneList gives each rune the next
        /// slot by index, in the rune dictionary's enumeration order.
        /// </summary>
        GameObject[] runeItemArray = new GameObject[6];
        GameObject runeMixtureBtn;

        GameObject mix_effect_obj;//动图
        UISprite runeProgress;
        UILabel mixBtnLab;
        /// <summary>
        /// Set by GetRuneList and read by every item controller to pick whose rune level to compare
        /// against.
        /// </summary>
        public bool isHero = false;
        private bool mMixRuneLvEnough = false;

        /// <summary>
        /// True when every rune is above the character's rune level. GetRuneList sets it. It picks
        /// which request OnMix sends and which effect OnQuickUpSuccess shows.
        /// </summary>
        private bool mRuneCanUp = false;

        /// <summary>
        /// Blocks a second send while a request is pending; either response callback clears it.
        /// </summary>
        private bool mMixClick = false;

        /// <summary>
        /// Outline colours for the mix label: the orange tone when the button is usable, grey when
        /// it is closed.
        /// </summary>
        Color OpenEffectColor = new Color(195 / 255.0f, 97 / 255.0f, 0 / 255.0f, 255.0f / 255.0f);
        Color CloseEffectColor = new Color(94 / 255.0f, 94 / 255.0f, 94 / 255.0f, 255 / 255.0f);

        RunesLevelUpTipController control;

        /// <summary>
        /// Sprite names swapped by OpenBtn and CloseBtn.
        /// </summary>
        private const string SPRITE_OPEN = "jl_fw_btn_y";
        private const string SPRITE_CLOSE = "jl_fw_btn_y_hui";

        private const string TAB_PREFAB_NAME = "eidolon_info_rune_tab_content";

        public HeroInfo mHeroInfo;

        public EidolonRunController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
        }

        /// <summary>
        /// Slot names are 1-based: slot 0 takes eidolon_info_rune_item1 and slot 5 takes
        /// eidolon_info_rune_item6.
        /// </summary>
        void InitStart()
        {
            for (int i = 0; i < runeItemArray.Length; ++i) {
                    runeItemArray[i] = mBehavior.GetCtrl("eidolon_info_rune_item" + (i + 1));
            }
        }

        /// <summary>
        /// Stores the promote controller before Init, because OpenBtn compares its root with the
        /// top UI component.
        /// </summary>
        public static EidolonRunController Create(int eidolonId, GameObject runObj, PromoteController promoteInfoController)
        {
            EidolonRunController controller = BaseBehavior.GetControllerObj<EidolonRunController>(runObj);
            controller.promoteInfoController_ = promoteInfoController;
            controller.Init(eidolonId);
            return controller;
        }

        /// <summary>
        /// GuidePause sees the object as not ready while the tab is built, and ready again once the
        /// rune list is drawn.
        /// </summary>
        void Init(int eidolonId)
        {
            GuidePause.SetReady(this.mBehavior.gameObject, false);
            // The tab content is created and parented only when no control of that name exists
            // yet, so running Init again does not duplicate it.
            if (this.mBehavior.GetCtrl(TAB_PREFAB_NAME) == null) {
                GameObject ntab = AssetBundleLoad.Instance.CreateGameObject(TAB_PREFAB_NAME);
                NGUIUtility.SetParent(ntab, this.mBehavior.gameObject);
                mBehavior.RecordUI(ntab.transform);
                mBehavior.SetTabDepth();
            }

            this.mEidolonId = eidolonId;
            runeProgress = mBehavior.GetSprite("eidolon_info_rune_mixture_progress");
            runeMixtureBtn = mBehavior.GetCtrl("eidolon_info_rune_mixture_btn");
            mixBtnLab = mBehavior.GetLabel("eidolon_info_rune_mixture_lab");

            mix_effect_obj = mBehavior.GetCtrl("yjhecheng_effect");
            // Hidden until a quick rune-up succeeds.
            mix_effect_obj.SetActive(false);
            UIEventListener.Get(runeMixtureBtn).onClick = OnMix;

            // InitStart must run before GetRuneList, which indexes runeItemArray.
            InitStart();
            GetRuneList(this.mEidolonId);
            GuidePause.SetReady(this.mBehavior.gameObject, true);
            UITabItemController tab_ctrl = this.mBehavior.gameObject.GetComponent<UITabItemController>();
        }

        void OnMix(GameObject go)
        {

            if (mMixClick) {
                return;
            }

            mMixClick = true;

            EidolonInfo info = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);//界面对应的伙伴id
            short commandName = NetProtocol.ON_EIDOLON_RUNE_UP;
            // When all runes are above the character level, the full rune-up request goes out;
            // otherwise the quick rune-up request goes out.
            if (mRuneCanUp) {
                commandName = NetProtocol.ON_EIDOLON_RUNE_UP;        //一键强化
            } else {
                commandName = NetProtocol.ON_EIDOLON_QUICK_RUNE_UP;        //一键升阶
            }

            mix_effect_obj.SetActive(false);
            // Only the eidolon id is sent; the server reply drives OnQuickUpSuccess or
            // OnQuickUpFail.
            SocketNetCommand cmd = new SocketNetCommand(this.mBehavior, commandName, OnQuickUpSuccess, OnQuickUpFail);
            cmd.AddField("eidolonId", mEidolonId);
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Re-enables the button so the player can retry.
        /// </summary>
        void OnQuickUpFail(JsonValue json)
        {
            mMixClick = false;
        }
        // 进阶成功
        void OnQuickUpSuccess(JsonValue jsonData)
        {
            mMixClick = false;
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("advance_rune_success_tip"), false);
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/runeeffect");
            EidolonInfo originInfo = null;
            HeroInfo originHeroInfo = null;

            if (isHero)
            {
                originHeroInfo = HeroManager.GetInstance().GetHeroInfo();
            }
            else
            {
                originInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
            }
            // Currency in the response is applied before the character info is replaced.
            RewardManager.GetInstance().ProcessCurrency(jsonData);
            if (!isHero)
            {
                // The new eidolon state is parsed from the response's "eidolon" field and then
                // replaces the stored one through AddEidolonInfo.
                EidolonInfo newInfo = new EidolonInfo();
                newInfo.Init(jsonData.Get("eidolon"));
                EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", originInfo.GetBattleProp().GetPropJson(), newInfo.GetBattleProp().GetPropJson());
                EidolonManager.GetInstance().AddEidolonInfo(newInfo);
                EventNotificationCenter.GetInstance().Broadcast("eidolon_tip_change");
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", (newInfo.GetEidolonID()));
                // mRuneCanUp still holds the value from before this refresh. A full rune-up opens
                // the level-up tip; a quick rune-up shows the mix effect.
                if (mRuneCanUp) {
                    RunesLevelUpTipController.Create(newInfo);
                } else {
                    mix_effect_obj.SetActive(true);
                }

                RefreshEidolonInfo(newInfo);
            }
            else
            {
                // For the hero, the whole response builds the new HeroInfo.
                HeroInfo newInfo = new HeroInfo(jsonData);
                EventNotificationCenter.GetInstance().Broadcast<JsonValue, JsonValue>("refresh_hero_prop", originHeroInfo.GetBattleJson(), newInfo.GetBattleJson());
                HeroManager.GetInstance().HeroInfoPropChange(newInfo);
                EventNotificationCenter.GetInstance().Broadcast("eidolon_tip_change");
                EventNotificationCenter.GetInstance().Broadcast<int>("back_refresh_eidolonhandbook_panel", (newInfo.GetCharactorId()));
                if (mRuneCanUp) {
                    RunesLevelUpTipController.Create(newInfo);
                } else {
                    mix_effect_obj.SetActive(true);
                }
                RefreshEidolonInfo(new EidolonInfo());
            }
            // The redraw reads the stored info, so it must come after AddEidolonInfo or
            // HeroInfoPropChange.
            RefreshRuneList();
        }

        void FinishAnim()
        {
            GuidePause.SetReady(this.mBehavior.gameObject, true);
        }

        /// <summary>
        /// Rebuilds the slots for id. The hero's rune dictionary is used when id matches the hero's
        /// character id; otherwise the eidolon's is used. If no eidolon with that id exists, it
        /// returns before drawing.
        /// </summary>
        public void GetRuneList(int id)
        {
            this.mEidolonId = id;
            mItemList.Clear();
            Dictionary<int, EidolonRuneInfo> runeInfo = new Dictionary<int, EidolonRuneInfo>();
            if (this.mEidolonId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                isHero = true;
                mHeroInfo = HeroManager.GetInstance().GetHeroInfo();
                runeInfo = mHeroInfo.GetRuneInfo();
            }
            else
            {
                isHero = false;
                if (EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(this.mEidolonId) == null)
                {
                    return;
                }
            }
            mInfo = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mEidolonId);
            if(!isHero)
            {
                runeInfo = mInfo.GetRuneInfo();
            }
            int i = 0;
            float runeProgressStep = 0;
            bool isRuneHasNext = false;
            mMixRuneLvEnough = false;
            // A rune counts toward progress when its level is above the character's rune level.
            // isRuneHasNext turns true once any rune has a step config at id+1, and it stays true
            // after that.
            foreach(EidolonRuneInfo rune in runeInfo.Values)
            {
                EidolonRunItemController item = EidolonRunItemController.Create(runeItemArray[i], rune, this);
                UIEventListener.Get(runeItemArray[i]).onClick = item.OnSelItem;
                mItemList.Add(item);
                if(isHero)
                {
                    if(rune.GetRuneLv() > HeroManager.GetInstance().GetHeroInfo().GetRuneLv())
                    {
                        runeProgressStep ++;
                    }
                    if (!isRuneHasNext) {
                        isRuneHasNext = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(rune.GetId()+1) != null;
                    }
                }
                else
                {
                    if(rune.GetRuneLv() > mInfo.GetRuneLv())
                    {
                        runeProgressStep++;
                    }
                    if (!isRuneHasNext) {
                        isRuneHasNext = EidolonManager.GetInstance().GetEidolonRuneStepMapByKey(rune.GetId()+1) != null;
                    }
                }
                ++i;
            }

            // For example, six runes with three above the level give a fill of 0.5 and mRuneCanUp
            // false; six of six give a fill of 1 and mRuneCanUp true.
            runeProgress.fillAmount = runeProgressStep / runeInfo.Count;
            mRuneCanUp = runeProgressStep == runeInfo.Count;
            // allMax is passed as true only when no rune has a next step.
            mBehavior.StartCoroutine(RefreshMixtureBtn(mRuneCanUp, !isRuneHasNext));
        }
        public float GetProgress()
        {
            return runeProgress.fillAmount;
        }

        /// <summary>
        /// Shows the button and bar, waits one frame, then picks a state. Each branch either hides
        /// both, opens the button or closes it.
        /// </summary>
        IEnumerator RefreshMixtureBtn(bool runeCanUp, bool allMax)
        {
            runeMixtureBtn.SetActive(true);
            runeProgress.gameObject.SetActive(true);
            yield return 1;
            // All runes are above the level: the button is hidden if nothing can step further,
            // otherwise it opens with the rune_mix_0 text.
            if (runeCanUp) {

            if (allMax) {
                    runeMixtureBtn.SetActive(false);
                    runeProgress.gameObject.SetActive(false);
                } else {
                    OpenBtn();
                    string label = LanguageManager.GetInstance().GetText("rune_mix_0");
                    SetLabel(label, Color.white, OpenEffectColor);
                }
            } else if (isHero) {

                // For the hero, the button opens if at least one rune both has items to rise and
                // passes RuneLvEnoughCanUp.
                bool itemCanUp = false;
                HeroInfo info = HeroManager.GetInstance().GetHeroInfo();            //主角info
                foreach (EidolonRuneInfo runeInfo in info.GetRuneInfo().Values) {
                    itemCanUp = itemCanUp | (runeInfo.ISItemCanUpRune() && runeInfo.RuneLvEnoughCanUp());
                }
                if (itemCanUp) {
                    OpenBtn();
                    string label = LanguageManager.GetInstance().GetText("rune_mix_1");
                    SetLabel(label, Color.white, OpenEffectColor);
                } else if (allMax) {
                    runeMixtureBtn.SetActive(false);
                    runeProgress.gameObject.SetActive(false);
                } else {
                    CloseBtn();
                    string label = LanguageManager.GetInstance().GetText("rune_mix_1");
                    SetLabel(label, Color.white, CloseEffectColor);
                }
            } else if (DoCanRunAdvance()) {
                OpenBtn();
                string label = LanguageManager.GetInstance().GetText("rune_mix_1");
                SetLabel(label, Color.white, OpenEffectColor);
            } else if (allMax) {
                runeMixtureBtn.SetActive(false);
                runeProgress.gameObject.SetActive(false);
            } else {
                    CloseBtn();
                    string label = LanguageManager.GetInstance().GetText("rune_mix_1");
                    SetLabel(label, Color.white, CloseEffectColor);
                }
        }
        /// <summary>
        /// ORs over every rune of mInfo, so one rune that has items and enough level is enough to
        /// return true.
        /// </summary>
        private bool DoCanRunAdvance()
        {
            Dictionary<int, EidolonRuneInfo> runeInfo = new Dictionary<int, EidolonRuneInfo>();
            bool itemCanUp = false;

            foreach (EidolonRuneInfo rune in mInfo.GetRuneInfo().Values)
            {
                itemCanUp = itemCanUp | (rune.ISItemCanUpRune() && rune.RuneLvEnoughCanUp());
            }
            return itemCanUp;
        }

        /// <summary>
        /// The sprite always switches to the open look. The collider is enabled only when the
        /// promote controller's root is the top UI component, so a panel opened above keeps the
        /// button inert.
        /// </summary>
        void OpenBtn() {
            runeMixtureBtn.GetComponent<UISprite>().spriteName = SPRITE_OPEN;
            if (UIManager.GetInstance().PeakUIComponent() != promoteInfoController_.GetRoot()) {
                return;
            }
            runeMixtureBtn.GetComponent<Collider>().enabled = true;
        }

        void CloseBtn()
        {
            runeMixtureBtn.GetComponent<UISprite>().spriteName = SPRITE_CLOSE;
            runeMixtureBtn.GetComponent<Collider>().enabled = false;
        }

        /// <summary>
        /// Does nothing when the label widget was not found.
        /// </summary>
        void SetLabel(string content_, Color color_, Color effectColor_) {
            if (mixBtnLab == null) return;
            mixBtnLab.text = content_;
            mixBtnLab.color = color_;
            mixBtnLab.effectColor = effectColor_;
        }

        public int GetEidolonId()
        {
            return mEidolonId;
        }

        /// <summary>
        /// Redraws using the stored eidolon id.
        /// </summary>
        public void RefreshRuneList()
        {
            GetRuneList(mEidolonId);
        }

        public EidolonInfo GetEidolonInfo()
        {
            return mInfo;
        }

        public void RefreshEidolonInfo(EidolonInfo eInfo)
        {
        }
    }
}
