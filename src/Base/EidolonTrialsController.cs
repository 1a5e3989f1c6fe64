/*
 * Drives the trials menu, which shows three story cards (ruins, energy and eidolon) and lets the
 * player pick one, open the lineup screen or leave. The constructor collects the three card
 * objects in a fixed order and fills each through its item controller, using counts and texts from
 * the matching manager. It then listens for "refresh_eidolon_trials_ui". Cards report a selection
 * back through SetCurItem, which flips the chosen card and resets the others, and the refresh
 * event lowers the count on the selected card. Guide steps are held off until one second after
 * construction, and OnDestroy must be called to drop the listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Base;

namespace Base
{
    public class EidolonTrialsController
    {
        GameObject exitBtn;

        GameObject emBattleBtn;

        /// <summary>
        /// Indexed by the TrialsType value minus one, so slot 0 is ruins, 1 is energy and 2 is
        /// eidolon; the order of the GetCtrl calls below must match.
        /// </summary>
        GameObject[] itemObj = new GameObject[3];

        BJLanguageTextPair titleLabel;

        BJLanguageTextPair emBattleText;

        LSharpBehavior mBehaviour;

        UIComponent mRoot;

        /// <summary>
        /// Starts at 1 to match the type numbers passed to the item controllers, which compare them
        /// against their own copy of this numbering.
        /// </summary>
        enum TrialsType
        {
            ruinsStory = 1,
            eneryStory,
            eidolonStory,
        }

        private EidolonTrialsItemController curItemCtrl;

        private List<EidolonTrialsItemController> itemCtrl = new List<EidolonTrialsItemController>();

        public EidolonTrialsController(LSharpBehavior behaviour)
        {
            this.mBehaviour = behaviour;
            // Marks the panel as not ready for guides; DelayReady sets it ready again after its
            // one-second wait.
            GuidePause.SetReady(this.mBehaviour.gameObject, false);
            this.mRoot = mBehaviour.gameObject.GetComponent<UIComponent>();
            this.exitBtn = mBehaviour.GetCtrl("eidolon_trials_eixt_btn");
            this.emBattleBtn = mBehaviour.GetCtrl("eidolon_trials_embattle_button");
            this.titleLabel = mBehaviour.GetTextPair("eidolon_trials_title_label");
            titleLabel.Refresh();
            emBattleText = mBehaviour.GetTextPair("embattle_btn");
            emBattleText.Refresh();
            this.itemObj[0] = mBehaviour.GetCtrl("ruins_story_item_obj");
            this.itemObj[1] = mBehaviour.GetCtrl("energy_story_item_obj");
            this.itemObj[2] = mBehaviour.GetCtrl("eidolon_story_item_obj");

            UIEventListener.Get(exitBtn).onClick = OnExit;
            UIEventListener.Get(emBattleBtn).onClick = this.OnEmBattle;

            // Init runs before the listener is added, so all three item controllers are in
            // itemCtrl before any refresh can arrive.
            Init();
            EventNotificationCenter.GetInstance().AddListener("refresh_eidolon_trials_ui", RefreshCount);
            mBehaviour.StartCoroutine(DelayReady());
        }

        private IEnumerator DelayReady()
        {
            TweenPosition tp = mBehaviour.gameObject.GetComponent<TweenPosition>();

            yield return new WaitForSeconds(1f);
            GuidePause.SetReady(this.mBehaviour.gameObject, true);
        }

        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener("refresh_eidolon_trials_ui", RefreshCount);
        }

        public void SetCurItem(EidolonTrialsItemController item)
        {
            this.curItemCtrl = item;
            // Every card gets a call, true for the chosen one and false for the rest, so only one
            // card shows its back side at a time.
            foreach (var t in itemCtrl)
            {
                t.SetBottomActive(t == curItemCtrl);
            }
        }

        private void RefreshCount()
        {
            // Does nothing until a card has been selected, so a refresh that arrives earlier
            // changes no count.
            if (curItemCtrl != null)
            {
                curItemCtrl.RefreshItemCount();
            }
        }

        private void Init()
        {
            RefreshRuinStory();
            RefreshEnergyStory();
            RefreshEidolonStory();
        }

        private void RefreshRuinStory()
        {
            // For example, ruinsStory is 1, so this reads itemObj[0].
            EidolonTrialsItemController itemController_ =
                BaseBehavior.GetControllerObj<EidolonTrialsItemController>(itemObj[(int)TrialsType.ruinsStory - 1]);

            int remainCount = RuinsBoxManager.GetInstance().GetBoxInfo().GetRemainCount();
            int dailyCount = RuinsBoxManager.GetInstance().GetRuinsBoxDailyCount();
            string name = LanguageManager.GetInstance().GetText("ruins_box_title_label");
            string drop = LanguageManager.GetInstance().GetText("ruins_box_drop_coins_5");

            itemController_.RefreshData(dailyCount, name, drop, remainCount, (int)TrialsType.ruinsStory, this);
            // Init is called only from the constructor, so each card controller is added once.
            itemCtrl.Add(itemController_);
        }

        private void RefreshEnergyStory()
        {
            EidolonTrialsItemController itemController_ =
                BaseBehavior.GetControllerObj<EidolonTrialsItemController>(itemObj[(int)TrialsType.eneryStory - 1]);

            int remainCount = EnergyStoryManager.GetInstance().GetEnergyInfo().GetRemainCount();
            int dailyCount = EnergyStoryManager.GetInstance().GetEneryStoryDailyCount();
            string name = LanguageManager.GetInstance().GetText("energy_story_title_label");
            string drop = LanguageManager.GetInstance().GetText("energy_drop_tip");

            itemController_.RefreshData(dailyCount, name, drop, remainCount, (int)TrialsType.eneryStory, this);
            itemCtrl.Add(itemController_);
        }

        private void RefreshEidolonStory()
        {
            EidolonTrialsItemController itemController_ =
                BaseBehavior.GetControllerObj<EidolonTrialsItemController>(itemObj[(int)TrialsType.eidolonStory - 1]);

            int remainCount = EidolonStoryManager.GetInstance().GetRemainCount();
            int dailyCount = EidolonStoryManager.GetInstance().GetEidolonStoryDailyCount();
            string name = LanguageManager.GetInstance().GetText("eidolon_story_title_label");
            string drop = LanguageManager.GetInstance().GetText("eidolon_story_drop_tip");

            itemController_.RefreshData(dailyCount, name, drop, remainCount, (int)TrialsType.eidolonStory, this);
            itemCtrl.Add(itemController_);
        }

        private void OnExit(GameObject go)
        {
            mRoot.End();
        }

        private void OnEmBattle(GameObject go)
        {
            OwnEmbattleUIController.Create(0, true);
        }
    }
}
