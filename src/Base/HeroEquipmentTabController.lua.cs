/*
 * Drives one equipment category tab. Init picks its normal and selected icons from mNormalIcons by
 * category and records the background width. Checking the toggle widens the background by
 * targetVal over dur seconds, and unchecking snaps it back to the recorded width. Clicking asks
 * the HeroEquipmentController to refresh its list for this category. Create adds the tab under a
 * parent, and Init must follow before the toggle turns off, or recordWidth is still zero.
 */
using System;
namespace Base
{
	public class HeroEquipmentTabController
	{
		public UISprite checkedIcon;
		public UISprite normalIcon;
		public UIToggle toggle;
		public UISprite toggleBg;
		public UISprite equipSign;
		private HeroInfoController infoC_;
		private HeroEquipmentEnum mCategory;
		private HeroEquipmentController mEquipController;
		private LSharpBehavior mBehavior;
		private Int32 recordWidth;
		private float dur = 0.2f;
		private Int32 targetVal = 50;
		private String mCheckedIconPR = "_on";
		public HeroEquipmentTabController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            
            this.InitModel();

            this.ListenerEvent();
		}
		private void InitModel()
		{
            toggleBg = mBehavior.GetSprite("HeroInfo_EquipmentCategoryBg_Sprite");
            equipSign = mBehavior.GetSprite("HeroInfo_EquipmentCategoryItemSelected_icon");
            toggle = mBehavior.GetComponent<UIToggle>();
            checkedIcon = mBehavior.GetSprite("HeroInfo_EquipmentCategoryItemSelected_icon");
            normalIcon = mBehavior.GetSprite("HeroInfo_EquipmentCategoryUnSelectedItem_Icon");
		}
		private void ListenerEvent()
		{
            UIEventListener.Get(mBehavior.gameObject).onClick = OnGetEquipmentData;
            EventDelegate.Add(toggle.onChange, Toggle);
		}
		public static HeroEquipmentTabController Create(UnityEngine.GameObject preObj, UnityEngine.GameObject parent)
		{
            UnityEngine.GameObject go = NGUITools.AddChild(parent, preObj);go.SetActive(true);HeroEquipmentTabController ctrl = BaseBehavior.GetControllerObj<HeroEquipmentTabController>(go);return ctrl;
		}
		public  void Init( HeroEquipmentEnum category, HeroEquipmentController equipController)
		{
            // Category value 0 yields "zb_btn_jian" for the normal icon and "zb_btn_jian_on" for
            // the checked one. The category's integer value must be below the array's seven
            // entries.
            mCategory = category;mEquipController = equipController;normalIcon.spriteName = mNormalIcons[(Int32)(category)];checkedIcon.spriteName = mNormalIcons[(Int32)(category)] + mCheckedIconPR;recordWidth = toggleBg.width;
		}
		public  void StartToggle()
		{
            mBehavior.GetComponent<UIToggle>().startsActive = true;
		}
		public  void Toggle()
		{
            bool value = UIToggle.current.value;if (value){
            PlayChecked();}
            else {
            toggleBg.width = recordWidth;}
		}
		public  void PlayChecked()
		{
            // The tween target is the current width plus 50, so the background ends 50 wider than
            // it was when checking began.
            Holoville.HOTween.HOTween.To(toggleBg, dur, new Holoville.HOTween.TweenParms().Prop("width", toggleBg.width + targetVal));
		}
		public  void OnGetEquipmentData(UnityEngine.GameObject go)
		{
            mEquipController.RefreshEquipList(((Int32)(mCategory)));
		}
		public static string[] mNormalIcons = new String[]{
            "zb_btn_jian", "zb_btn_toukui", "zb_btn_shousi", "zb_btn_kaijia", "zb_btn_shoutao", "zb_btn_xuezi", "zb_btn_all"
		};
	}
}
