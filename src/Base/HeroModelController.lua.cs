/*
 * Runs the hero header of the info screen: name, level, combat power, star title, nature icon,
 * star icon, and a button that switches between hero and monster shape. Init builds a new
 * HeroModelInfoBLL, fills every label from it and subscribes to HeroManager's star and info-change
 * events. It runs from Create and again on each "refresh_hero_data" notification, and OnDestroy
 * removes that listener and both handlers. Because each Init builds a new BLL whose model starts
 * in hero shape, any refresh puts the shape state back to hero.
 */
using System;
namespace Base
{
	public class HeroModelController
	{
		private const String CAN_CHANGE_TO_MONSTER = "icon_bianshen";
		private const String CAN_CHANGE_TO_HERO = "icon_ren";
		private const String CANNOT_CHANGE_TO_MONSTER = "icon_bianshen_no";
		public UILabel heroName;
		public UILabel heroLv;
		public UILabel heroBattleCombat;
		public UILabel heroStarTitle;
		public UnityEngine.GameObject heroModelSite;
		public UnityEngine.GameObject monsterSite;
		public UISprite natureIcon;
		public UISprite changeShapeIcon;
		public UISprite changeToHeroIcon;
		public UISprite cannotChangeIcon;
		public UIButton changeHeroShapeBtn;
		private LSharpBehavior mBehavior;
		private HeroModelInfoBLL mModelBll;
		private HeroModel mHeroModel;
		private UnityEngine.GameObject mMonsterModel;
		private UnityEngine.GameObject mHeroModelObj;
		SystemDelegate.VoidDelegate mToggleHeroDetailDel;
		SystemDelegate.VoidDelegate mToggleMonsterDetailDel;
		private UISprite HeroInfoStarIcon;
		public HeroModelController(LSharpBehavior behavior)
		{
            mBehavior = behavior;
            
            this.InitModel();

            this.ListenerEvent();

            // The listener stays registered until OnDestroy removes it; until then the
            // notification center keeps invoking Init on this controller.
            EventNotificationCenter.GetInstance().AddListener("refresh_hero_data", Init);
		}
		private void InitModel()
		{
            heroName = mBehavior.GetLabel("HeroInfo_Name_Label");
            heroLv = mBehavior.GetLabel("HeroInfo_GridVal_Label");
            heroBattleCombat = mBehavior.GetLabel("HeroInfo_FightingPRVal_Label");
            heroStarTitle = mBehavior.GetLabel("HeroInfo_Title_Label");
            natureIcon = mBehavior.GetSprite("HeroInfo_TitleNature_Sprite");
            heroModelSite = mBehavior.GetCtrl("HeroInfo_Model_Obj");
            monsterSite = mBehavior.GetCtrl("HeroInfo_Monster_Obj");
            changeShapeIcon = mBehavior.GetSprite("HeroInfo_ChangeShape_Icon");
            changeHeroShapeBtn = mBehavior.GetBtn("HeroInfo_ChangeShape_Btn");
            changeToHeroIcon = mBehavior.GetSprite("HeroInfo_ChangeHero_Icon");
            cannotChangeIcon = mBehavior.GetSprite("HeroInfo_CannotChage_Icon");
            HeroInfoStarIcon = mBehavior.GetSprite("HeroInfo_Desc_icon");
		}
		private void ListenerEvent()
		{
            UIEventListener.Get(changeHeroShapeBtn.gameObject).onClick = OnToggleShape;
		}
		public static HeroModelController Create(UnityEngine.GameObject heroObj)
		{
            heroObj.SetActive(true);HeroModelController ctrl = BaseBehavior.GetControllerObj<HeroModelController>(heroObj);ctrl.Init();return ctrl;
		}
		public  void OnDestroy()
		{
            EventNotificationCenter.GetInstance().RemoveListener("refresh_hero_data", Init);
            HeroManager.GetInstance().upStarStateChange -= RefreshStarIcon;HeroManager.GetInstance().onHeroInfoChangeDel -= RefreshBattleCombat;
		}
		private void Init()
		{
            // Each Init call removes RefreshStarIcon and RefreshBattleCombat from HeroManager's events
            // before adding them again, and OnDestroy removes them. The two handlers still guard against a
            // missing behaviour.
            mModelBll = new HeroModelInfoBLL();mModelBll.RefreshData();RefreshHeroTextInfo();HeroManager.GetInstance().upStarStateChange -= RefreshStarIcon;HeroManager.GetInstance().onHeroInfoChangeDel -= RefreshBattleCombat;HeroManager.GetInstance().upStarStateChange += RefreshStarIcon;HeroManager.GetInstance().onHeroInfoChangeDel += RefreshBattleCombat;
		}
		private void RefreshBattleCombat()
		{
            if (mBehavior == null){
            return ;}HeroInfo heroInfo = HeroManager.GetInstance().GetHeroInfo();heroBattleCombat.text = heroInfo.GetBattleCombat().ToString();
		}
		private void RefreshHeroTextInfo()
		{
            // The BLL must already be refreshed before this runs. The star icon is read from
            // HeroManager, not from the BLL.
            heroName.text = mModelBll.GetHeroName();heroLv.text = mModelBll.GetHeroLvText();heroBattleCombat.text = mModelBll.GetBattleCombatText();heroStarTitle.text = mModelBll.GetStarTitle();natureIcon.spriteName = mModelBll.GetNatureSpriteName();JudgeChangeShapeIcon();RefreshStarIcon();
		}
		public  void RefreshStarIcon()
		{
            if (mBehavior == null || mBehavior.gameObject == null){
            // The sprite name is built from the current advance config's star, so star 3 shows
            // "hero_star_3".
            return ;}Int32 curStarAdvId = HeroManager.GetInstance().GetCurAdvanceConfig().GetStar();HeroInfoStarIcon.spriteName = "hero_star_" + curStarAdvId;
		}
		private void JudgeChangeShapeIcon()
		{
            // Three cases pick the visible child. Hero shape with suit id 0 shows the
            // cannot-change icon, hero shape with a suit shows the change-shape icon, and monster
            // shape shows the change-to-hero icon.
            if (mModelBll.IsHeroShape()){
            if (mModelBll.IsCanNotChangeShape()){
            IconView(cannotChangeIcon.name);}
            
            else {
            IconView(changeShapeIcon.name);}}
            
            else {
            IconView(changeToHeroIcon.name);}
		}
		private void IconView(String showIconName)
		{
            // Children are matched by GameObject name, so the three sprites must be direct
            // children of the button and keep the names they had when looked up. Every other child
            // is hidden.
            foreach(UnityEngine.Transform child in changeHeroShapeBtn.transform){
            if (child.name == showIconName){
            child.gameObject.SetActive(true);}
            
            else {
            child.gameObject.SetActive(false);}}
		}
		private void SetHeroModelObj(UnityEngine.GameObject go)
		{}
		public  void SetToggleDetailDel(SystemDelegate.VoidDelegate heroDetailDel, SystemDelegate.VoidDelegate monsterDetailDel)
		{
            // Both callbacks are optional; the shape change skips a null one.
            mToggleHeroDetailDel = heroDetailDel;mToggleMonsterDetailDel = monsterDetailDel;
		}
		private void OnToggleShape(UnityEngine.GameObject go = null)
		{
            // With suit id 0, a localized weak tip is shown and the shape stays as it is.
            if (this.CanNotChangeShape()){
            return ;}if (mModelBll.IsHeroShape()){
            ChangeToMonster();}
            
            else {
            // RefreshHeroTextInfo already updates the button icon. The scale tween then rechecks
            // it when the forward play finishes.
            ChangeToHero();}RefreshHeroTextInfo();PlayIconForwardAnim();
		}
		private  void PlayIconForwardAnim()
		{
            // A TweenScale is added only if the button lacks one. When the forward play finishes,
            // the icon is rechecked and the same tween plays in reverse, so the button grows and
            // then shrinks back.
            var tweenSc = changeHeroShapeBtn.gameObject.AddComponentIfNull<TweenScale>();tweenSc.PlayForward();tweenSc.AddOnFinished (JudgeChangeShapeIcon);tweenSc.AddOnFinished (PlayBackAnim);
		}
		private  void PlayBackAnim()
		{
            var tweenSc = changeHeroShapeBtn.gameObject.AddComponentIfNull<TweenScale>();tweenSc.PlayReverse();
		}
		private void ChangeToHero()
		{
            heroModelSite.SetActive(true);monsterSite.SetActive(false);mModelBll.ToggleToHeroShape();if (mToggleHeroDetailDel != null){
            mToggleHeroDetailDel();}
		}
		private void ChangeToMonster()
		{}
		public  bool IsHeroShape()
		{
            return mModelBll.IsHeroShape();
		}
		private Boolean CanNotChangeShape()
		{
            if (mModelBll.IsCanNotChangeShape()){
            String weakTip = LanguageManager.GetInstance().GetText(LanguageHeroInfoKey.hero_equipment_suit_lack_changeShape.ToString());
            BasicWidgetFactory.GetInstance().CreateWeakTip(weakTip, true);return true;}
            return false;
		}
		public  void RefreshModelInfo()
		{
            // This reuses the BLL, but its RefreshData builds a new model, so the shape flag
            // returns to hero here as well.
            mModelBll.RefreshData();RefreshHeroTextInfo();
		}
		private void CachedHeroEquip()
		{
            ;
		}
		public  void PutOnEquip(int equipId)
		{
            ;
		}
		public  void TakeOff(Int32 categroy)
		{
            ;
		}
		public  void DisableHeroModelCollider()
		{
            // The collider is chosen by the current shape flag: the hero model's object for hero
            // shape, otherwise the monster object.
            if (mModelBll.IsHeroShape()){
            mHeroModel.gameObject.GetComponent<UnityEngine.Collider>().enabled = false;}
            
            else {
            mMonsterModel.GetComponent<UnityEngine.Collider>().enabled = false;}
		}
		public  void ActiveHeroModelCollider()
		{
            if (mModelBll.IsHeroShape()){
            mHeroModel.gameObject.GetComponent<UnityEngine.Collider>().enabled = true;}
            
            else {
            mMonsterModel.GetComponent<UnityEngine.Collider>().enabled = true;}
		}
	}
}
