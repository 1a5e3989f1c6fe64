/*
 * Finds the currency widgets of a panel and drives one PlayerMoneyItemController for each visible
 * widget. Each entry in the fixed table pairs a knapsack type with the control key used to find
 * its widget. At construction, active widgets get an item controller set up with that type, while
 * inactive ones wait until RefreshUnActiveObj sees them switched on. Refresh redraws every
 * collected item, and it also runs on each "guide_network_event" broadcast. The owner must call
 * OnDestroy so the listener added in the constructor is removed again.
 */
using System.Collections.Generic;
using UnityEngine;
using BattleUI;

namespace Base {
    public class PlayerMoneyController {

        public class CurrencyModel{
            public int kType;
			public string keyName;
            public CurrencyModel(int kType, string keyName){
                this.kType = kType;
				this.keyName = keyName;
            }
        }

        private LSharpBehavior mBehavior;

        /// <summary>
        /// Several keys share one type (1001 and 1004 each appear twice); the key only locates the
        /// widget, while the type decides what the item shows.
        /// </summary>
        private CurrencyModel[] currencyModels =  new CurrencyModel[] {

				new CurrencyModel(1001, "cost_CoinItem_Obj"),
                new CurrencyModel(1001, "cost_aaCoinItem_Obj"),
                new CurrencyModel(1002, "cost_DiamondItem_Obj"),
                new CurrencyModel(1004, "cost_ppItem_Obj"),
                new CurrencyModel(1004, "cost_aaItem_Obj"),
                new CurrencyModel(1006, "cost_HSItem_Obj"),
                new CurrencyModel(3003, "cost_SummonItem_Obj"),
                new CurrencyModel(3005, "cost_PromoteStone_Obj"),
                new CurrencyModel(1003, "cost_GuildDevote_Obj"),
                new CurrencyModel(1005, "cost_Honor_Obj"),
                new CurrencyModel(1008, "cost_PointItem_Obj"),
                new CurrencyModel(3032, "cost_SummonSeniorItem_Obj"),
                new CurrencyModel(3033, "cost_SummonSuperItem_Obj"),
                new CurrencyModel(3102, "cost_FashionClothesItem_Obj"),
                new CurrencyModel(3101, "cost_FashionWeaponItem_Obj"),
                new CurrencyModel(3004, "get_path_btn_obj_primary"),
                new CurrencyModel(3031, "cost_GuildCoin_Obj"),
                new CurrencyModel(3006, "get_path_btn_obj_senior"),
		};

        protected List<PlayerMoneyItemController> mItemList = new List<PlayerMoneyItemController>();
        /// <summary>
        /// Holds models whose widget existed but was inactive at construction; entries leave this
        /// list once their widget becomes active.
        /// </summary>
        private List<CurrencyModel> mUnActiveObjList = new List<CurrencyModel>();

        public PlayerMoneyController(LSharpBehavior behavior){
            mBehavior = behavior;
            InitModel();
			
            EventNotificationCenter.GetInstance().AddListener<int>("guide_network_event", UpdateInfo);
        }

        private void InitModel(){

            List<GameObject> gameObjList = new List<GameObject>();

            for(int i=0; i<currencyModels.Length; i++){
                CurrencyModel model = currencyModels[i];
                GameObject obj =mBehavior.GetCtrl(model.keyName);
                // Widgets missing from the panel are skipped here and are not added to either
                // list, so they are never retried later.
                if(null != obj && !obj.activeSelf){
                    mUnActiveObjList.Add(model);
                }

                if(null != obj && obj.activeSelf){
					PlayerMoneyItemController mPlayerMoneyItemController = BaseBehavior.GetControllerObj<PlayerMoneyItemController>(obj);
                    mItemList.Add(mPlayerMoneyItemController);
					mPlayerMoneyItemController.Init(model.kType);
                }
            }
          }
			
		public void RefreshUnActiveObj(){
			for(int i=0; i<mUnActiveObjList.Count; i++){
				GameObject obj = mBehavior.GetCtrl(mUnActiveObjList[i].keyName);
				if(obj.activeSelf){
					PlayerMoneyItemController mPlayerMoneyItemController = BaseBehavior.GetControllerObj<PlayerMoneyItemController>(obj);
					mItemList.Add(mPlayerMoneyItemController);
					mPlayerMoneyItemController.Init(mUnActiveObjList[i].kType);
					// Removing an entry shifts the next one into index i, so i is stepped back to
					// avoid skipping it.
					mUnActiveObjList.RemoveAt(i);
					i--;
				}
			}
		}

        public void Refresh(){
            for(int i=0; i<mItemList.Count; i++){
                mItemList[i].Refresh(true);
            }
        }

        public void UpdateInfo(int code)
        {
            Refresh();
        }
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener<int>("guide_network_event", UpdateInfo);
        }
    }
}
