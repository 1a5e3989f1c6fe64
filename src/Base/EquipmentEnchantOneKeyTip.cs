/*
 * Runs the one-key enchant popup, where the user chooses how many enchant levels to add with the
 * +1, +10, -1 and -10 buttons. Refresh(equipId) loads the item's enchant data into mData and draws
 * the current level, the cost rows and the target level. Every level change is passed through
 * mData.GetDiffLv and then redraws the target level and stone costs. Confirming turns the cost map
 * for the chosen count into JSON and hands it to the caller's enchant callback. Closing runs the
 * close callback, then ends or destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Base{
    public class EquipmentEnchantOnekeyTip{
        private const string PATH = "Equipment_Enchant_OneKeyPanel";
        
        private GameObject mCostObjs;
        private GameObject mCloseBtn;

        private UILabel mCurLvLab;
        private UILabel mNextLvLab;

        private GameObject mOneKeyBtn;

        public GameObject mAddOneBtn;
        public GameObject mAddTenBtn;

        public GameObject mMinusOneBtn;
        public GameObject mMinusTenBtn;

        public UILabel mAddLvLab;

        private UIComponent mRoot;
        private LSharpBehavior mBehavior;
        private SystemDelegate.VoidDelegate mCloseCallBack;
        private SystemDelegate.NetDelegate mEnchantCallBack;


        /// <summary>
        /// The number of levels to add; after every change it is replaced by mData.GetDiffLv's
        /// result, and that value is what gets shown and costed.
        /// </summary>
        private int mAddLv;
        private EquipEnchantData mData = new EquipEnchantData();
        /// <summary>
        /// Cost rows keyed by cost item id; a row is created the first time its key appears and
        /// reused afterwards.
        /// </summary>
        private Dictionary<int, EquipEnchantOneKeyCostItem> mCostMap = new Dictionary<int, EquipEnchantOneKeyCostItem>();
        private Dictionary<int, int> mCostDataMap = new Dictionary<int, int>();
        public EquipmentEnchantOnekeyTip(LSharpBehavior behavior){
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel(){
            mRoot = mBehavior.GetComponent<UIComponent>();
            mCostObjs = mBehavior.GetCtrl("CostObjs");
            mCloseBtn = mBehavior.GetCtrl("CloseBtn");

            mCurLvLab = mBehavior.GetLabel("CurLvLab");
            mNextLvLab = mBehavior.GetLabel("NextLvLab");

            mOneKeyBtn = mBehavior.GetCtrl("OneKeyBtn");

            mAddLvLab = mBehavior.GetLabel("LvVal");
            mAddOneBtn = mBehavior.GetCtrl("AddOne");
            mAddTenBtn = mBehavior.GetCtrl("AddTen");

            mMinusOneBtn = mBehavior.GetCtrl("MinuOne");
            mMinusTenBtn = mBehavior.GetCtrl("MinuTen");
        }

        private void ListenerEvent(){
            UIEventListener.Get(mOneKeyBtn).onClick = OnOneKeyEnchant;

            UIEventListener.Get(mCloseBtn).onClick = OnClose;
            UIEventListener.Get(mAddOneBtn).onClick = OnAddOneLv;
            UIEventListener.Get(mAddTenBtn).onClick = OnAddTenLv;
            UIEventListener.Get(mMinusOneBtn).onClick = OnMinusOneLv;
            UIEventListener.Get(mMinusTenBtn).onClick = OnMinusTenLv;
        }

        /// <summary>
        /// Unlike the detail panels, this one is not parented here.
        /// </summary>
        public static EquipmentEnchantOnekeyTip Create(){
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PATH);
            EquipmentEnchantOnekeyTip ctr = BaseBehavior.GetControllerObj<EquipmentEnchantOnekeyTip>(obj);
            return ctr;
        }

        public void Refresh(string equipId){
            mData.RefreshData(equipId);
            ShowView();
        }

        /// <summary>
        /// RefreshCostInfo must run first so the rows exist, because RefreshCostNum only updates
        /// keys already in mCostMap.
        /// </summary>
        private void ShowView(){
            RefreshCostInfo();
            mCurLvLab.text = string.Format(LanguageManager.GetInstance().GetText("player_level_label"), mData.GetLv());
            RefreshAddUpToView();
        }

        /// <summary>
        /// Each row is first filled with mAddLv as its number; RefreshCostNum then overwrites it
        /// with the per-stone count. The grid is repositioned so any new rows are laid out.
        /// </summary>
        private void RefreshCostInfo() {
            foreach (KeyValuePair<int, int> item in mData.GetCostInfo())
            {
                if (!mCostMap.ContainsKey(item.Key))
                {
                    EquipEnchantOneKeyCostItem mItem = EquipEnchantOneKeyCostItem.Create(mCostObjs);
                    mCostMap[item.Key] = mItem;
                }
                mCostMap[item.Key].Refresh(item.Key, mAddLv);
            }

            mCostObjs.GetComponent<UIGrid>().Reposition();
        }

        private void RefreshAddUpToView(){
            mAddLv = mData.GetDiffLv(mAddLv);
            mAddLvLab.text = mAddLv.ToString();
            mNextLvLab.text = string.Format(LanguageManager.GetInstance().GetText("player_level_label"), mAddLv + mData.GetLv());
            RefreshCostNum();
        }

        /// <summary>
        /// Cost keys that have no row yet are skipped.
        /// </summary>
        private void RefreshCostNum() {
            Dictionary<int, int> dic = mData.GetCostStoneMapByLv(mAddLv);
            foreach (KeyValuePair<int, int> item in dic)
            {
                if (mCostMap.ContainsKey(item.Key))
                {
                    mCostMap[item.Key].Refresh(item.Key, item.Value);
                }
            }
        }

        /// <summary>
        /// AddLv and MinusLv change the count without a bound of their own, relying on GetDiffLv
        /// inside RefreshAddUpToView.
        /// </summary>
        private void AddLv(int lvVal)
        {
            mAddLv += lvVal;
            RefreshAddUpToView();
        }

        private void MinusLv(int lvVal)
        {
            mAddLv -= lvVal;
            RefreshAddUpToView();
        }

        private void OnAddTenLv(GameObject go)
        {
            AddLv(10);
        }

        private void OnAddOneLv(GameObject go)
        {
            AddLv(1);

        }

        private void OnMinusTenLv(GameObject go)
        {
            MinusLv(10);
        }

        private void OnMinusOneLv(GameObject go)
        {
            MinusLv(1);
        }

        /// <summary>
        /// Sends the cost map for the current count as JSON. Without a callback the click does
        /// nothing, and the panel is not closed here.
        /// </summary>
        private void OnOneKeyEnchant(GameObject go)
        {
            JsonValue json = EquipEnchantData.ParseData(mData.GetCostStoneMapByLv(mAddLv));
            if (mEnchantCallBack != null)
            {
                mEnchantCallBack(json);
            }
        }

        public void SetEnchantCallBack(SystemDelegate.NetDelegate callback)
        {
            mEnchantCallBack = callback;
        }

        public void SetCloseCallBack(SystemDelegate.VoidDelegate callback)
        {
            mCloseCallBack = callback;
        }

        /// <summary>
        /// The close callback runs before teardown. Without a UIComponent the GameObject is
        /// destroyed directly.
        /// </summary>
        private void OnClose(GameObject go)
        {
            if (mCloseCallBack != null)
            {
                mCloseCallBack();
            }
            if (mRoot == null) {
               GameObject.Destroy(mBehavior.gameObject);
            } else {
               mRoot.End();
            }
        }
    }
}
