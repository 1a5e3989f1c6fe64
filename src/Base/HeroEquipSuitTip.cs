/*
 * Shows a suit panel for an item: one icon per suit piece, the list of suit bonuses, and which
 * bonuses are reached. Create instantiates the prefab, and the constructor binds widgets and hides
 * the name and caption. Init loads a HeroEquipTipBLL, builds or reuses the piece icons, then
 * rebuilds the bonus rows. Icons are tracked in mSuitItemMap by piece id and bonus rows in
 * mSuitInfoMap by required piece count; MarkCurProp compares the number of dressed or owned pieces
 * against those counts. Icons are lit afterwards through ShowAlardyHaveEquips,
 * ShowAlardyDressedEquips or ShowUnDress, all of which need Init first.
 */
using UnityEngine;
using System.Collections.Generic;


//套装说明Tip
namespace Base
{
	public class HeroEquipSuitTip
	{
		private const string SUIT_PATH="EquipmentTip_Suit_Obj";
        public GameObject suitItemObj;
        public GameObject suitGrid;
        public GameObject suitLab;
        public UILabel suitName;
        public UILabel isDressLab;
        public GameObject suitPropParent;
        public GameObject suitPropItem;
        /// <summary>
        /// Piece ids the current icons were last built for. InitEquipItems uses it to decide which
        /// icons to reuse.
        /// </summary>
        public int[] oldEquips;
        private LSharpBehavior mBehavior;

        private HeroEquipTipBLL mBLL;
        /// <summary>
        /// Keyed by suit piece id. If an id appears twice in the piece list, the map keeps only its
        /// last icon.
        /// </summary>
        private Dictionary<int, HeroEquipmentTipSuitItemController> mSuitItemMap = new Dictionary<int, HeroEquipmentTipSuitItemController>();
        /// <summary>
        /// Keyed by the number of pieces a bonus row requires.
        /// </summary>
        private Dictionary<int, HeroEquipmentSuitInfoItem> mSuitInfoMap = new Dictionary<int, HeroEquipmentSuitInfoItem>();

		public HeroEquipSuitTip(LSharpBehavior behavior)
		{
			mBehavior=behavior;
			InitModel();
		}

		private void InitModel()
		{
			suitPropParent = mBehavior.GetCtrl("EquipmentTip_Suit_Infos");
			suitPropItem = mBehavior.GetCtrl("EquipmentTip_SuitInfo_Item");
			suitItemObj = mBehavior.GetCtrl("EquipmentTip_SuitItem_Obj");
			suitName = mBehavior.GetLabel("EquipmentTip_SuitPRName_Label");
			isDressLab=mBehavior.GetLabel("EquipmentTip_SuitIsDress_lab");
			suitGrid = mBehavior.GetCtrl("EquipmentTip_SuitList_Grid");
			suitLab = mBehavior.GetCtrl("EquipmentTip_SuitPR_Lab");
			suitName.gameObject.SetActive(false);
			suitLab.gameObject.SetActive(false);
		}

		public static HeroEquipSuitTip Create(GameObject parent)
		{
			GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(SUIT_PATH);
			NGUIUtility.SetParent(gameObj, parent);
			HeroEquipSuitTip suitTip = BaseBehavior.GetControllerObj<HeroEquipSuitTip>(gameObj);
			return suitTip;
		}

        public void Init(string equipId)
        {
            mBLL = new HeroEquipTipBLL();
            mBLL.RefreshData(equipId);
            InitEquipItems(mBLL.GetEquipSuitIcons());
            RefreshSuitProps();
        }

        /// <summary>
        /// The first build creates one icon per id. Later builds reuse the existing icons in the
        /// order of the previous ids, create any extra icons, and Init each icon with its new id.
        /// </summary>
        private void InitEquipItems(int[] equips)
        {
            // On the first call oldEquips refers to the caller's array; later calls store a copy
            // of it.
            if (oldEquips == null)
            {
                oldEquips = new int[equips.Length];
                oldEquips = equips;
            }
            if (mSuitItemMap == null || mSuitItemMap.Count <= 0)
            {
                for (int i = 0,length = equips.Length; i < length; i++)
                {
                    HeroEquipmentTipSuitItemController equipItem = HeroEquipmentTipSuitItemController.Create(suitItemObj, suitGrid);
                    equipItem.Init(equips[i]);
                    mSuitItemMap[equips[i]] = equipItem;
                }
            }
            else
            {
                // Reuses items by position; the map is rebuilt under the new ids and missing
                // items are created.
                List<HeroEquipmentTipSuitItemController> items = new List<HeroEquipmentTipSuitItemController>();
                for (int i = 0; i < oldEquips.Length; i++)
                {
                    // The Contains check stops an icon from being collected twice when the old ids
                    // hold a duplicate.
                    if (mSuitItemMap.ContainsKey(oldEquips[i]) && !items.Contains(mSuitItemMap[oldEquips[i]]))
                    {
                        items.Add(mSuitItemMap[oldEquips[i]]);
                    }
                }
                mSuitItemMap.Clear();
                for (int i = 0, length = equips.Length; i < length; i++)
                {
                    // Example: old ids {1,2,3} and new ids {4,5,6,7} reuse the three existing
                    // icons for 4, 5 and 6 and create a new icon for 7.
                    HeroEquipmentTipSuitItemController equipItem = i < items.Count ? items[i] : HeroEquipmentTipSuitItemController.Create(suitItemObj, suitGrid);
                    equipItem.Init(equips[i]);
                    mSuitItemMap[equips[i]] = equipItem;
                }
                oldEquips = (int[])equips.Clone();
            }
        }

        public void RefreshSuitProps()
        {
            List<HeroSuitInfoConfig> list = mBLL.GetCurEquipSuitInfos();
            // Only active children are destroyed, so inactive children under this parent survive.
            // Each row is also deactivated at once, because Destroy only takes effect at the end
            // of the frame.
            for (int i = 0; i < suitPropParent.transform.childCount; i++)
            {
                GameObject obj = suitPropParent.transform.GetChild(i).gameObject;
                if (obj.activeSelf)
                {
                    obj.SetActive(false);
                    GameObject.Destroy(obj);
                }
            }
            mSuitInfoMap.Clear();
            foreach (HeroSuitInfoConfig info in list)
            {
                HeroEquipmentSuitInfoItem infoItem = HeroEquipmentSuitInfoItem.Create(suitPropParent, suitPropItem);
                infoItem.Init(info);
                // Two configs with the same piece count share one key, and the later row replaces
                // the earlier one in the map.
                mSuitInfoMap[info.GetEquipmentNum()] = infoItem;
            }
            // MarkCurProp must follow the map rebuild. It also needs mSuitItemMap, which
            // InitEquipItems fills.
            MarkCurProp();
            suitPropParent.GetComponent<UIGrid>().Reposition();
        }

        private void MarkCurProp()
        {
            // Worn item: counts the dressed pieces that are among this suit's icons. Not worn:
            // counts the distinct owned piece ids without checking them against the icons.
            int result = 0;
            if (mBLL.IsDressed())
            {
                for (int i = 0; i < mBLL.FindDressedEquips().Length; i++)
                {
                    if (mSuitItemMap.ContainsKey(mBLL.FindDressedEquips()[i]))
                    {
                        result++;
                    }
                }
            }
            else
            {
                List<int> list = new List<int>();
                foreach (int curId in mBLL.FindAlreadyHaveKnapsackEquips())
                {
                    if (!list.Contains(curId))
                    {
                        list.Add(curId);
                    }
                }
                result = list.Count;
            }
            HeroEquipmentSuitInfoItem infoItem = null;
            foreach (int curKey in mSuitInfoMap.Keys)
            {
                // Every row whose required count is at most result is marked. With 3 pieces and
                // rows for 2, 4 and 6, only the row for 2 is marked.
                if (result >= curKey && mSuitInfoMap.ContainsKey(curKey))
                {
                    //套装标签
                    infoItem = mSuitInfoMap[curKey];
                    if (infoItem != null)
                    {
                        infoItem.ShowCurSign();
                    }
                }
            }
            
        }

        public void RefreshNameText()
        {
            int suitId = mBLL.GetEquipInfo().GetSuitId() % 100;
            string name = mBLL.GetSuitName();
            suitName.text = name;
        }

		/// <summary>
		/// An empty argument leaves its label unchanged, so one label can be updated on its own.
		/// </summary>
		public void RefreshText(string name,string isDressText="")
		{
			if (name != string.Empty)
			{
				suitName.text = name;
			}
			if (isDressText != string.Empty)
			{
				isDressLab.text = isDressText;
			}
		}

		public void ShowAlardyHaveEquips()
		{
            LightUpSuitIcons(mBLL.FindAlreadyHaveKnapsackEquips());
		}

		public void ShowAlardyDressedEquips()
		{
            LightUpSuitIcons(mBLL.FindDressedEquips());
		}

        /// <summary>
        /// Ids that are not among the current icons are ignored.
        /// </summary>
        private void LightUpSuitIcons(int[] lightEquips)
        {
            for (int i = 0; i < lightEquips.Length; i++)
            {
                if (mSuitItemMap.ContainsKey(lightEquips[i]))
                {
                    mSuitItemMap[lightEquips[i]].LightUpSuit();
                }
            }
        }

        /// <summary>
        /// Lights every icon, whether or not the piece is owned.
        /// </summary>
        public void ShowUnDress()
        {
            foreach (HeroEquipmentTipSuitItemController item in mSuitItemMap.Values)
            {
                item.LightUpSuit();
            }
        }
	}
}
