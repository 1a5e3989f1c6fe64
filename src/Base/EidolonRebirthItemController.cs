/*
 * Binds one row of the rebirth selection list to an eidolon config. Init stores the config and the
 * two controllers taken from the selection panel, renames the row object to the config id, and
 * draws it through ShowInfo. Clicking the row passes the id to the rebirth controller and closes
 * the selection panel.
 */
using UnityEngine;

namespace Base
{
	/// <summary>
	/// 炼化系统列表控制器.
	/// </summary>
	public class EidolonRebirthItemController
	{
		public GameObject icon;
		public GameObject eidolonObj;
		//图按
		protected UISprite itemNatureIcon;
		//星级父类
		private UILabel starParentLabel;
		//等级父类
		private UILabel itemLvParentLabel;
		//名字父类
		private UILabel itemNameParentLabel; 
		//战斗力父类
		private UILabel mEidolonListItemSwoodParent;
		private UILabel mEidolonListItemSwoodLabel;
		protected UILabel eidolonItemNum;

		private EidolonConfig mConfig_;
		LSharpBehavior behavior_;
		private EidolonRebirthController mRebirthContr;
		private EidolonRebirthSelectControl mSelectContr;
		private	int mNature;
		//是否是进阶
		private bool isAdvance = false;
		public EidolonRebirthItemController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			
			icon = behavior_.GetCtrl("eidolon_list_item_icon_sprite");
			itemNatureIcon = behavior_.GetSprite("eidolon_list_item_nature_sprite");
			starParentLabel = behavior_.GetLabel("eidolon_list_item_star_parent");
			itemLvParentLabel = behavior_.GetLabel("eidolon_list_item_lv_parent");
			itemNameParentLabel = behavior_.GetLabel("eidolon_list_item_name_parent");
			
			mEidolonListItemSwoodParent = behavior_.GetLabel("eidolon_list_item_swood_parent");
			mEidolonListItemSwoodLabel = behavior_.GetLabel("eidolon_list_item_swood_label");
			eidolonItemNum = behavior_.GetLabel("eidolon_item_num_label");
		}

		public void RefreshE(EidolonConfig config, EidolonRebirthSelectControl handBookC)
		{
			Init(config, handBookC);
		}

		public void Init(EidolonConfig config, EidolonRebirthSelectControl handBookC)
		{
			mConfig_ = config;
			mNature = mConfig_.GetNature();
			eidolonObj = this.behavior_.gameObject;
			mSelectContr = handBookC;
			// The rebirth controller is read from the selection panel, so that panel's mControl
			// has to be set before rows are bound.
			mRebirthContr = handBookC.mControl;

			UIEventListener.Get(eidolonObj).onClick = this.OnClickItem;

			behavior_.gameObject.name = config.GetId().ToString();
			ShowInfo();
		}

		public int GetNature()
		{
			return mNature;
		}

		public void RefreshPanel(int _mEidolonId)
		{
			if(behavior_ == null)
			{
				return;
			}
			// Redraws only when the given id matches this row's config; other rows ignore the
			// call.
			if(mConfig_.GetId() == _mEidolonId)	
			{
				ShowInfo();
			}
		}

		// 客户端点击事件
		public void OnClickItem(GameObject go)
		{
			// The rebirth panel is initialised with the chosen id before the selection panel
			// closes.
			mRebirthContr.Init(mConfig_.GetId()); 
			mSelectContr.Exit();
		}

		//显示数据.
		void ShowInfo()
		{
			//是不是已经进阶过了
			isAdvance = false;
			
			// The icon view sits on the parent of the icon sprite, not on the sprite itself.
			GameObject iconObj = this.icon.transform.parent.gameObject;
			KnapsackIconView iconView = iconObj.GetComponent<KnapsackIconView>();
			iconView.Refresh(mConfig_.GetId());
			
			EidolonInfo eidolon = EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mConfig_.GetId());
			// Level, combat and star are filled only for an owned eidolon; for an unowned one
			// those labels keep what they showed before, while the name is always set.
			if(eidolon != null)
			{
				mEidolonListItemSwoodParent.gameObject.SetActive(true);
				mEidolonListItemSwoodParent.text = LanguageManager.GetInstance().GetText("eidolon_list_item_swood_parent");
				itemLvParentLabel.text = eidolon.GetLevel().ToString();
				mEidolonListItemSwoodLabel.text = eidolon.GetBattleCombat().ToString();
				starParentLabel.text = BJUtility.CreateQualityStarMini(eidolon.GetStar());
			}
			itemNameParentLabel.text = mConfig_.GetName();
		}
	}
}
