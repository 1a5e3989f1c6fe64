/*
 * Drives one inventory slot widget. The constructor looks up the name, count and star labels on
 * its LSharpBehavior and wires a click that opens item details. Refresh binds a KnapsackItem,
 * fills the labels, and builds or reuses a KnapsackIconView under the parent of the icon mount
 * widget. The static Create helpers clone a template or load the BaseKnapsackItem prefab, fetch
 * the controller from the new object and call Refresh, so later methods can rely on mItem and
 * mIconView being set. Other methods re-skin the icon with small or gray atlases, resize it to a
 * parent sprite, and rewrite the count label as owned/required with color markup.
 */
using UnityEngine;

namespace Base {
	public class KnapsackItemController {
		
		private const string name_txt_key = "knapsack_item_name_lab";
		private const string num_txt_key = "knapsack_item_num_lab";
		private const string icon_mount_child_widget_key = "knapsack_item_icon_obj";
		private const string num_prefix_key="num_prefix";
		private const string equip_star_key = "knapsack_equip_star_lab";
		
		private const string GRAY_ATLAS = "knapsack_gray_atlas";
		private const string EIDOLON_GRAY_ATLAS = "player_icons_gray_atlas";
		private const string EQUIP_GRAY_ATLAS = "equipment_icon_gray";
		private const string FASHION_GRAY_ATLAS = "fashion_icons_atls";
		private const string ORNAMENT_GRAY_ATLAS = "ornament_icon_gray_atlas";
		private const string DRAGON_GRAY_ATLAS = "dragon_icons_gray_atlas";
		private const string KNAPSACK_SMALL_ATLAS = "knapsack_small_atlas";
		private const string RUNE_MAT_SMALL_ATLAS = "rune_mat_small_atlas";
		/// <summary>
		/// WIHITE and RED are hex codes that GetColorStr wraps into NGUI color markup for enough
		/// and not-enough counts.
		/// </summary>
		private const string WIHITE = "FFFFFFFF"; 
		private const string RED = "FD7867FF";
		
		private UISprite mIcon;
		private UILabel mNameTxt;
		private UILabel mNumTxt;
		private UILabel mStarTxt;
		private UILabel mMedalStarTxt;
		private UISprite mIconMountChildWidget;
		private string mDesc;
		
		private LSharpBehavior mBeh = null;
		private string mNumPrefix="x";
		private GameObject mIconMount = null;
		private KnapsackIconView mIconView = null;
		/// <summary>
		/// Set by Refresh; RefreshSmallAtlas, RefreshIconView, RefreshSize and the count formatters
		/// read it without a null check, so they must run after Refresh.
		/// </summary>
		private KnapsackItem mItem;

		public KnapsackItemController(LSharpBehavior beh)
		{
			mBeh = beh;
			mNameTxt = mBeh.GetLabel(name_txt_key);
			mNumTxt = mBeh.GetLabel(num_txt_key);
			if (mNumTxt != null) {
				// NGUI draws higher depth on top, so this lifts the count label six steps above
				// its prefab depth.
				mNumTxt.depth = mNumTxt.depth + 6;
			}
			// This sprite is a placeholder: Refresh mounts the icon view on its parent, copies its
			// depth and size to the view, then hides it.
			mIconMountChildWidget = mBeh.GetCtrl(icon_mount_child_widget_key).GetComponent<UISprite>();
			mNumPrefix= mBeh.GetString(num_prefix_key);
			mStarTxt = mBeh.GetLabel(equip_star_key);
			if (mStarTxt != null) {
				// Star labels start hidden; RefreshEquipmentStar and RefreshEquipmentStarById turn
				// them on.
				mStarTxt.gameObject.SetActive(false);
			}
			mMedalStarTxt = mBeh.GetLabel("medal_star_obj");
			if (mMedalStarTxt != null) {
				mMedalStarTxt.gameObject.SetActive(false);
			}

			// 状态信息展示
			UIEventListener.Get(mBeh.gameObject).onClick = OnRewardDetail;
		}
		
		public static GameObject Create(GameObject preItem, GameObject parent, KnapsackItem item,bool hideBattleType=false,bool hideQuality=false) 
		{
			// The template is activated before cloning so the clone is created active, then
			// deactivated again so the template itself stays hidden.
			preItem.SetActive(true);
			GameObject itemObj = NGUITools.AddChild(parent,preItem);
			itemObj.SetActive(true);
			KnapsackItemController controller = itemObj.GetControllerObj<KnapsackItemController>();
			preItem.SetActive(false);
			controller.Refresh(item,hideBattleType,hideQuality);
			return itemObj;
		}
		// only for Refresh KnapsackPanel's reward, it will createItem every refresh
		// so the item object will create every time, the preItem we do not care!
		public static GameObject CreateButDontCarePreItem(GameObject preItem, GameObject parent, KnapsackItem item) {
			// Unlike Create, this leaves the template's active state alone, so the clone starts
			// with whatever state the template has.
			GameObject itemObj = NGUITools.AddChild(parent, preItem);
			KnapsackItemController controller = itemObj.GetControllerObj<KnapsackItemController> ();
			controller.Refresh (item);
			return itemObj;
		}

		public static GameObject CreateOnlyIcon(GameObject parent, KnapsackItem item) {
			// 这里容易发错,UI预设的根节点最好最设置成UIPanel
			GameObject itemObj = AssetBundleLoad.Instance.CreateGameObject("BaseKnapsackItem");
			NGUIUtility.SetParent (itemObj, parent);
			itemObj.SetActive(true);
			KnapsackItemController controller = itemObj.GetControllerObj<KnapsackItemController> ();
			// InitOnlyIcon must run before Refresh so Refresh skips the destroyed labels; Refresh
			// then passes hideBattleType as true, and RefreshSize needs the mItem and mIconView
			// that Refresh just set.
			controller.InitOnlyIcon ();
			controller.Refresh (item, true);
			controller.RefreshSize (parent);
			return itemObj;
		}

		public static GameObject CreateByShop(GameObject parent, KnapsackItem item) {
			// Shop icons use the same icon-only layout and parent-based sizing as CreateOnlyIcon.
			GameObject iconObj = CreateOnlyIcon (parent, item);
			KnapsackItemController controller = iconObj.GetControllerObj<KnapsackItemController> ();
			return iconObj;
		}
		
		public virtual void InitOnlyIcon() {
			// Nulling the fields after Destroy makes the null checks in Refresh and the star
			// methods skip these labels; SetIconKuangAndNumState and the count formatters do not
			// check, and they need mNumTxt present.
			if (mNameTxt != null) {
				GameObject.Destroy(mNameTxt.gameObject);
				mNameTxt = null;
			}
			if (mNumTxt != null) {
				GameObject.Destroy(mNumTxt.gameObject);
				mNumTxt = null;
			}
		}
		
		public virtual void Refresh(KnapsackItem item,bool hideBattleType=false,bool hideQuality=false)
		{			
			// The view goes on the placeholder's parent rather than the placeholder itself,
			// because the placeholder is hidden at the end of Refresh.
			mIconMount = mIconMountChildWidget.transform.parent.gameObject;
			mItem = item;
			
			if (mNameTxt != null) {
				mNameTxt.text=LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(item.GetItemType()));
			}
			// A nonzero offset shows as prefix plus value: for example, prefix "x" and offset 5
			// give "x5". Zero hides the count label.
			if (item.GetOffset() != 0) {
				if (mNumTxt != null) {
					mNumTxt.text = mNumPrefix + item.GetOffset();
				}
			} else if (mNumTxt != null) {
				mNumTxt.gameObject.SetActive(false);
			}

			if(mIconMount!=null)
			{
				// 如果没有,首次就生成图片
				if(mIconView==null)
				{
					// hideBattleType reaches the view only here, at creation; later refreshes pass
					// a fixed 1 and hideQuality to the existing view.
					mIconView = KnapsackManager.GetInstance().CreateIconBgView(item.GetItemType(),mIconMount,hideBattleType,hideQuality);
				}
				else
				{
					mIconView.Refresh(item.GetItemType(),1,hideQuality);
				}
				// The placeholder's depth and pixel size in the prefab set the icon's depth and
				// size, unless RefreshSize or an atlas method resizes it later.
				mIconView.SetDepth (mIconMountChildWidget.depth);
				mIconView.RefreshSize(mIconMountChildWidget.width,mIconMountChildWidget.height);
			}
			
			// 刷新自动覆盖点背景图,现在不需要这个背景,本来用于挡住bg的
			mIconMountChildWidget.gameObject.SetActive(false);
			
			// 详细物品描述,有可能没数据
			mDesc = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackDesc(item.GetItemType()));
		}

		public void RefreshSmallAtlas() {
			string atlasName = string.Empty;
			// Only the ITEM, ROB and BADGE groups switch atlas. ROB uses the rune material atlas,
			// ITEM and BADGE use the knapsack small atlas, and other groups keep their current
			// atlas.
			if (mItem.GetGroupId () == (int)GroupIdEnum.ITEM 
			    || mItem.GetGroupId () == (int)GroupIdEnum.ROB 
			    || mItem.GetGroupId () == (int)GroupIdEnum.BADGE) {
				if (mItem.GetGroupId () == (int)GroupIdEnum.ROB) {
					atlasName = RUNE_MAT_SMALL_ATLAS;
				} else {
					atlasName = KNAPSACK_SMALL_ATLAS;
				}
				// After the atlas swap the sprite is sized again to the placeholder's width and
				// height.
				mIconView.RefreshAtlas (mItem.GetItemType (), atlasName);
				mIconView.RefreshSize (mIconMountChildWidget.width, mIconMountChildWidget.height);
			}
		}
		// 点击后出注解
		public void OnRewardDetail(GameObject go) {
			// Clicks before Refresh has bound an item open nothing.
			if(mItem!=null)
				ItemDetailInfoPanelController.Create(mItem, mBeh.gameObject);
		}
		
		public void RefreshNameColor(Color colorVal) {
			if (mNameTxt != null) {
				mNameTxt.color = colorVal;
			}
		}

		public void RefreshIconView() {
			string iconAtlas = string.Empty;
			int itemType = mItem.GetItemType();
			// The group comes from the item type via KnapsackManager; a missing group leaves id 0,
			// which falls to the default gray atlas.
			KnapsackGroup group = KnapsackManager.GetInstance().GetGroupId(itemType);
			int groupId = 0;
			if(group != null)
				groupId = group.id;
			switch(groupId) {
			// Group 1001 and any unlisted group both resolve to the general gray atlas.
			case 1001:
				iconAtlas = GRAY_ATLAS;
				break;
			case (int)GroupIdEnum.GROUP_ITEM :
			case (int)GroupIdEnum.PLAYER_EIDOLON:
			case (int)GroupIdEnum.PLAYER_BACKUP_EIDOLON:
				iconAtlas = EIDOLON_GRAY_ATLAS;
				break;
			case (int)GroupIdEnum.GROUP_DRAGON :
				iconAtlas = DRAGON_GRAY_ATLAS;
				break;
			case (int)GroupIdEnum.ORNAMENT:
				iconAtlas = ORNAMENT_GRAY_ATLAS;
				break;
			case (int)GroupIdEnum.EQUIPMENT:
				iconAtlas = EQUIP_GRAY_ATLAS;
				break;
			case (int)GroupIdEnum.FASHION:
				iconAtlas = FASHION_GRAY_ATLAS;
				break;
			default:
				iconAtlas = GRAY_ATLAS;
				break;
			}
            mIconView.RefreshAtlas(mItem.GetItemType(), iconAtlas);
            mIconView.RefreshSize(mIconMountChildWidget.width, mIconMountChildWidget.height);
            // The view's background is switched by calling its RefreshGrayIconBg method by name
            // through LSharpBehavior with the argument true.
            mIconView.GetComponent<LSharpBehavior>().CallMethod("RefreshGrayIconBg", true);
		}

		public void RefreshSize(GameObject parent)
		{
			// Without a UISprite on the parent, or for backup eidolon items, the icon keeps the
			// size Refresh gave it.
			if(parent.GetComponent<UISprite>() == null)
				return;
			if(mItem.GetGroupId() == (int)GroupIdEnum.PLAYER_BACKUP_EIDOLON) {
				return;
			}
			int width = parent.GetComponent<UISprite>().width;
			int height = parent.GetComponent<UISprite>().height;
			// Equipment gets 3 pixels back before the common 8-pixel inset: a 100x100 parent gives
			// 95x95 for equipment and 92x92 for other groups.
			if(mItem.GetGroupId() == (int)GroupIdEnum.EQUIPMENT) {
				width += 3;
				height += 3;
			}
			width -= 8;
			height -= 8;
			mIconView.RefreshSize(width, height);
		}

		public void SetNumFormatWithKnapsackNum() {
			// Shows the owned count from KnapsackManager over the item's offset without color, for
			// example "3/10".
			mNumTxt.text = string.Format ("{0}/{1}", KnapsackManager.GetInstance ().GetItemNum (mItem.GetItemType ()), mItem.GetOffset ());
		}
		// 同上,如果背包中的数量小于合成数量,显示为红色
		public void SetColorKnapsackNum()
		{
			string numText = mItem.GetNum().ToString();
			// Reaching the offset counts as enough. With offset 10, a count of 10 is wrapped in
			// WIHITE, while a count of 3 is wrapped in RED and followed by "/10".
			if(mItem.GetNum() >= mItem.GetOffset())
				numText = GetColorStr(WIHITE,numText);
			else
				numText = GetColorStr(RED,numText);
			mNumTxt.text = string.Format("{0}/{1}",numText,mItem.GetOffset());
		}
		// 同上,不过数量是knapsackManager中的数量
		public void SetColorNumFormatWithKnapsackNum()
		{
			string numText = KnapsackManager.GetInstance().GetItemNum(mItem.GetItemType()).ToString();
			// Same rule as SetColorKnapsackNum, but the owned count is read from KnapsackManager
			// by item type instead of from the item itself.
			if(KnapsackManager.GetInstance().GetItemNum(mItem.GetItemType()) >= mItem.GetOffset())
				numText = GetColorStr(WIHITE,numText);
			else
				numText = GetColorStr(RED,numText);
			mNumTxt.text = string.Format("{0}/{1}",numText,mItem.GetOffset());
		}
		
		public static string GetColorStr(string color,string str)
		{
			// "[-]" closes the NGUI color tag, so ("FFFFFFFF","7") gives "[FFFFFFFF]7[-]" and only
			// the wrapped text is colored.
			return "["+color+"]"+str+"[-]";
		}
		public void RefreshEquipmentStar(int star, string signKey = "xx|")
		{
			// The star text takes the count's place: the star label is shown and the count label
			// hidden, each only if present.
			string str_star = BJUtility.CreateQualityStarMini(star);
            if (mStarTxt != null)
            {
                mStarTxt.gameObject.SetActive(true);
                mStarTxt.text = str_star;
            }
            if (mNumTxt != null)
            {
                mNumTxt.gameObject.SetActive(false);
            }
		}

		// 刷新UIView的icon背景图框和右下角的num lbl,默认显示
		public void SetIconKuangAndNumState(bool isBoxActive, bool isNumActive) {
			// mNumTxt is used without a null check, so this needs a layout whose count label was
			// not removed by InitOnlyIcon.
			GameObject iconBox = mBeh.GetCtrl("icon_box");
			iconBox.SetActive(isBoxActive);
			mNumTxt.gameObject.SetActive(isNumActive);
		}
		public void RefreshEquipmentStarById(int star, string id)
		{
			// The id is tried as a hero first, then as a medal. Heroes get a star string built
			// with "xx|", medals get a plain number shown only when star is above 0, and an id
			// matching neither changes nothing.
			if(HeroManager.GetInstance().GetHeroInfoById(id) != null)
			{
				if(mStarTxt != null)
				{
					mStarTxt.gameObject.SetActive(true);
					mStarTxt.text = BJUtility.CreateStar(star, "xx|");
				}
			}
			else if(MedalManager.GetInstance().GetMedalInfoById(id) != null)
			{
				if(mMedalStarTxt != null && star > 0)
				{
					mMedalStarTxt.gameObject.SetActive(true);
					mMedalStarTxt.text = star.ToString();
				}
			}
		}
		public KnapsackIconView GetIconView()
		{
			return mIconView;
		}
		public KnapsackItem GetItem()
		{
			return mItem;
		}
	}
}
