/*
 * Shows a recommended-lineup panel for one unit id, with feature texts in a top grid and one row
 * of hero icons per recommended team below. It listens for embattle_adviace_show, which is
 * broadcast by the 3D formation drag callbacks and by dragon item clicks. Refresh either hides and
 * clears the panel or fetches the advice from EmbattleManager and rebuilds both grids from hidden
 * template items. OnDestroy removes the listener again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base {
	public class EmbattleAdviceCtrl {
		private const string GUI_PATH = "advice_team_obj";
		private LSharpBehavior mBehavior;
		// 属性及备注
		private UIGrid mTopGrid;
		private GameObject mTopItem;
		// 英雄
		private UIGrid mBottomGrid;
		private GameObject mBottomItem;
		private GameObject mBottomItemIcon;
		private UISprite mBg;
		private GameObject mBg2;
		// 文字
		private BJLanguageTextPair mSpecialLabel;
		private BJLanguageTextPair mAdviceLabel;
		// 背景原始大小
		private int mOriginXSize;
		// 英雄项的高度
		private int mOffsetXSize;
		// 当前展示的数据
		private EmbattleAdviceInfo mData;
		public EmbattleAdviceCtrl(LSharpBehavior behavior) {
			this.mBehavior = behavior;
			this.mTopGrid = mBehavior.GetGrid("top_Grid");
			this.mBottomGrid = mBehavior.GetGrid("bottom_Grid");
			this.mTopItem = mBehavior.GetCtrl("texing_item");
			// Templates stay hidden, and visible rows are clones made with NGUITools.AddChild and
			// then activated.
			mTopItem.SetActive(false);
			this.mBottomItem = mBehavior.GetCtrl("bottom_item");
			mBottomItem.SetActive(false);
			mOffsetXSize = mBottomItem.GetComponent<UIWidget>().height;
			mBottomItemIcon = mBehavior.GetCtrl("icon_sprite");
			mBottomItemIcon.SetActive(false);
			mBg = mBehavior.GetSprite("advice_team_bg");
			mBg2 = mBehavior.GetCtrl("advice_team_bg2");
			mBg2.SetActive(false);
			mOriginXSize = mBg.height;
			this.mSpecialLabel = mBehavior.GetTextPair("title1_Label");
			this.mAdviceLabel = mBehavior.GetTextPair("title2_Label");
			this.mSpecialLabel.Replace("team_advice_special_title");
			this.mAdviceLabel.Replace("team_advice_title");

			// Registers once per controller; OnDestroy is the matching removal.
			EventNotificationCenter.GetInstance().AddListener<int, bool>("embattle_adviace_show", Refresh);
		}
		/// <summary>
		/// 静态工厂 搓模型
		/// </summary>
		/// <param name="parent">Parent.</param>
		public static EmbattleAdviceCtrl Create(GameObject parent) {
			GameObject goPrebuffer = AssetBundleLoad.Instance.LoadObject<GameObject>(GUI_PATH, ".prefab");
			GameObject go = NGUITools.AddChild(parent, goPrebuffer);
			// The panel starts inactive, and the first Refresh that finds data activates it.
			go.SetActive(false);
			EmbattleAdviceCtrl script = BaseBehavior.GetControllerObj<EmbattleAdviceCtrl>(go);
			return script;
		}
		
		/// <summary>
		/// 获取布局
		/// </summary>
		/// <returns>布局物体</returns>
		public GameObject GetGameObject() {
			return mBehavior.gameObject;
		}

		/// <summary>
		/// 数据刷新
		/// </summary>
		/// <param name="playerId">Player identifier.</param>
		/// <param name="isShow">Is show.</param>
		public void Refresh(int playerId, bool isShow) {
			// 清空界面元素
			if (!isShow) {
				// Hiding clears both grids. Because the same-id check below also requires the
				// panel to be active, the next show always rebuilds.
				BJUtility.PurgeChildren(mTopGrid.gameObject);
				BJUtility.PurgeChildren(mBottomGrid.gameObject);
				mBehavior.gameObject.SetActive(false);
				return;
			}

			// 数据未变化不刷新界面
			if (mData != null && mData.GetID() == playerId &&mBehavior.gameObject.activeSelf ) {
				return;
			}
			mData = EmbattleManager.GetInstance().GetTeamAdviceById(playerId);
			// When there is no advice for this id, the panel is hidden rather than left showing
			// stale rows.
			if (mData == null) {
				mBehavior.gameObject.SetActive(false);
				return;
			}

			mBehavior.gameObject.SetActive(true);
			RefreshSpecialString();
			RefreshAdviceTeam();
		}
		
		/// <summary>
		/// 刷新属性及备注 显示前缀
		/// </summary>
		private void RefreshSpecialString() {
			// Clears the previous rows, then clones one label row per key, with each key
			// translated through LanguageManager.
			BJUtility.PurgeChildren(mTopGrid.gameObject);
			for (int i = 0; i < mData.GetSpecialKeys().Length; i++) {
				GameObject go = NGUITools.AddChild(mTopGrid.gameObject, mTopItem);
				UILabel uiLable = go.transform.GetComponentInChildren<UILabel>();
				uiLable.text = LanguageManager.GetInstance().GetText(mData.GetSpecialKeys()[i]);
				go.SetActive(true);
			}
			mTopGrid.Reposition();
			mTopGrid.repositionNow = true;
		}

		/// <summary>
		/// 摁钮背景大小刷新
		/// </summary>
		private void AdjustBgSize() {
			// 背景大小刷新
			if (mData.GetTeams().Count > 1 ) {
				mBg2.SetActive(true);
				mBg.enabled = false;
			} else {
				mBg2.SetActive(false);
				mBg.enabled = true;
			}

		}

		/// <summary>
		/// 推荐阵容
		/// </summary>
		private void RefreshAdviceTeam() {
			BJUtility.PurgeChildren(mBottomGrid.gameObject);
			AdjustBgSize();

			for (int i = 0; i < mData.GetTeams().Count; i++) {
				GameObject go = NGUITools.AddChild(mBottomGrid.gameObject, mBottomItem);
				// Each team row's template must contain itemScrollView/itemGrid and
				// team_type_label children.
				UIGrid heroGrid = go.transform.Find("itemScrollView/itemGrid").GetComponent<UIGrid>();
				EmbattleAdviceTeamInfo teams = mData.GetTeams()[i];
				UILabel labelName = go.transform.Find("team_type_label").GetComponent<UILabel>();
				labelName.text = LanguageManager.GetInstance().GetText(teams.teamNameKey);
				for (int j = 0; j < teams.teamList.Count; j++) {
					GameObject obj = NGUITools.AddChild(heroGrid.gameObject, mBottomItemIcon);
					obj.SetActive(true);
					KnapsackIconView iconView = obj.GetComponent<KnapsackIconView>();
					iconView.Refresh(teams.teamList[j], false);
				}
				go.SetActive(true);
			}
			mBottomGrid.Reposition();
			// The grid is repositioned now and again one frame later through RepositionGrid.
			mBehavior.StartCoroutine(RepositionGrid());
		}
		/// <summary>
		/// 解决下个栅格的弹性布局不重新布局问题
		/// </summary>
		/// <returns>The grid.</returns>
		private IEnumerator RepositionGrid() {
			// Yielding a value that is not a yield instruction waits one frame in a Unity
			// coroutine.
			yield return 1;
			mBottomGrid.repositionNow = true;
		}

		/// <summary>
		/// 销毁
		/// </summary>
		public void OnDestroy() {
			EventNotificationCenter.GetInstance().RemoveListener<int, bool>("embattle_adviace_show", Refresh);
		}
	}
}
