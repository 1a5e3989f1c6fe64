/*
 * Shows the visited player's role panel: the hero's name, star title and model, plus one row per
 * eidolon. Eidolon rows reuse the panel class. VisitRoleEidolonItemController inherits its fields
 * and CreateRoleModel and is built through the parameterless base constructor, so the base
 * InitStart never runs for it. Its own InitStart binds only the row controls, and the row draws
 * its name, model and stars once Init supplies the eidolon.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
	//角色区域
	public class VisitRoleBaseController
	{
		public UILabel nameLab;
		public GameObject modelParent;
		public GameObject detailBtn;
	}

	public class VisitRoleController
	{
		public GameObject closeObj;
		public UILabel nameLab;
		public UILabel titleLab;
		public GameObject detailBtn;
		public GameObject modelParent;
		public GameObject eidolonItemParent;
		public GameObject eidolonItemObj;

		private LSharpBehavior behavior_;
		private UIComponent root_;
		private VisitInfo visitInfo_;

		protected GameObject roleModel_;

		public VisitRoleController (LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart ();
		}

		/// <summary>
		/// Lets the eidolon row subclass skip the base constructor's InitStart and its control
		/// lookups.
		/// </summary>
		public VisitRoleController()
		{
			
		}

		virtual public void InitStart ()
		{
			root_ = behavior_.gameObject.GetComponent<UIComponent> ();
			closeObj = behavior_.GetCtrl ("VisitRole_TitleClose_Sprite");
			nameLab = behavior_.GetLabel ("VisitRole_RoleHeroItemName_Label");
			titleLab = behavior_.GetLabel ("VisitRole_RoleHeroItemTitle_Label");
			modelParent = behavior_.GetCtrl ("VisitRole_RoleHeroModel_Obj");
			eidolonItemParent = behavior_.GetCtrl ("VisitRole_RoleList_Table");
			eidolonItemObj = behavior_.GetCtrl ("VisitRole_RoleEidlolnItem_Obj");
			detailBtn = behavior_.GetCtrl ("VisitRole_RoleHeroItemDetail_Sprite");

			UIEventListener.Get (closeObj).onClick = OnClose;
			UIEventListener.Get (detailBtn).onClick = OnDetail;

			visitInfo_ = VisitManager.GetInstance ().GetVisitInfo ();
			ShowInfo ();
			ShowEidolonListInfo ();
		}

		virtual protected void ShowInfo ()
		{
			HeroInfo heroInfo =  visitInfo_.GetVisitHeroInfo ();
			nameLab.text = visitInfo_.GetName ();
			// The title comes from the star config keyed by the hero's character id and star
			// level, and is then localized.
			string starKey = HeroAdvanceStarConfig.FormatKey(heroInfo.GetCharactorId(), heroInfo.GetStar());
			HeroAdvanceStarConfig starConfig = HeroManager.GetInstance().GetAdvanceStarConfigByKey(starKey);
			titleLab.text = LanguageManager.GetInstance ().GetText (starConfig.GetStarDesc ());
			CreateRoleModel (heroInfo.GetCharactorId ());
		}

		/// <summary>
		/// Instantiates the hero info panel prefab; the panel is not given a parent here.
		/// </summary>
		virtual public void OnDetail(GameObject go)
		{
			AssetBundleLoad.Instance.CreateGameObject("PreUIHeroInfoPanel");
		}

		/// <summary>
		/// Loads the "player"+id prefab, so the row subclass passes an eidolon id here. The model
		/// keeps its local transform under modelParent and is moved to the GUI layer.
		/// </summary>
		protected void CreateRoleModel(int roleId)
		{
			roleModel_ = AssetBundleLoad.Instance.CreateGameObject ("player"+ roleId);
			roleModel_.transform.SetParent (modelParent.transform, false);
			BJUtility.ChangeLayer(roleModel_, "GUI", true);
		}

		private void ShowEidolonListInfo()
		{
			// The template is hidden and then cloned once per eidolon, in dictionary enumeration
			// order.
			eidolonItemObj.SetActive (false);
			Dictionary<int, EidolonInfo> eidolonMap = visitInfo_.GetEidolonInfoMap ();
			foreach (EidolonInfo eidolon in eidolonMap.Values) {
				GameObject eidolonObj = NGUITools.AddChild (eidolonItemParent, eidolonItemObj);
				eidolonObj.SetActive (true);
				VisitRoleEidolonItemController controller = BaseBehavior.GetControllerObj<VisitRoleEidolonItemController> (eidolonObj);
				controller.Init (eidolon);
			}
		}

		public void OnClose(GameObject go)
		{
			root_.End();
		}
	}

	//伙伴
	public class VisitRoleEidolonItemController : VisitRoleController
	{
		public GameObject starParent;
		public GameObject preStar;

		/// <summary>
		/// This field is separate from the base class's private behavior_, which stays unset for
		/// rows.
		/// </summary>
		private LSharpBehavior behavior_;
		private EidolonInfo info_;
		private EidolonConfig config_;

		public VisitRoleEidolonItemController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart ();
		}

		override public void InitStart()
		{
			nameLab = behavior_.GetLabel ("VisitRole_RoleEidolonItemName_Label");
			starParent = behavior_.GetCtrl ("VisitRole_RoleEidolonItemStar_Table");
			preStar = behavior_.GetCtrl ("VisitRole_RoleEidolonItemStart_Sprite");
			detailBtn = behavior_.GetCtrl ("VisitRole_RoleEidolonItemDetail_Sprite");
			modelParent = behavior_.GetCtrl ("VisitRole_RoleEidolonModel_Obj");

			// ShowInfo is not called here because it needs info_ and config_, and only Init
			// provides them.
			UIEventListener.Get (detailBtn).onClick = OnDetail;
		}

		override protected void ShowInfo()
		{
			nameLab.text = LanguageManager.GetInstance ().GetText (config_.GetNickName ());
			CreateRoleModel (info_.GetEidolonID ());
			ShowEidolonStar ();
		}

		private void ShowEidolonStar()
		{
			int starCount = info_.GetStar ();
			// Clones the star template once per star; 0 stars adds none.
			for (int i = 0; i < starCount; i++) {
				GameObject starObj = NGUITools.AddChild (starParent, preStar);
				starObj.SetActive (true);
			}
			starParent.GetComponent<UITable> ().Reposition ();
		}

		/// <summary>
		/// Rows ignore detail clicks.
		/// </summary>
		override public void OnDetail(GameObject go)
		{

		}

		public void Init(EidolonInfo info)
		{
			info_ = info;
			// config_ must be set before ShowInfo, which reads its nickname.
			config_ = EidolonManager.GetInstance ().GetEidolonConfig (info_.GetEidolonID ());
			ShowInfo ();
		}
	}
}
