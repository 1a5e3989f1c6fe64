/*
 * Drives the 3D formation view, with up to six slots that are children of the container, each
 * named by its slot number. Two parallel arrays hold each slot's loaded model and its unit id.
 * RefreshTeam clears every slot and loads a whole team slot by slot through coroutines,
 * ChangeTeamPos loads one slot synchronously, and SwapTeamPos exchanges two slots. Every created
 * model passes through PostCreatePlayer, which names it after its slot, sets its render queue,
 * attaches a drag handler and runs the registered callbacks. The drag callbacks read the slot back
 * from the model's name and pass the drop position to the detect handler, which either resets the
 * model or triggers a change.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base {
	/// <summary>
	/// 3d scene 控制器
	/// </summary>
	public class Embattle3DController {
		/// <summary>
		/// Behaviour that owns the layout; it is used to find controls by name and to run the
		/// loading coroutines.
		/// </summary>
		protected LSharpBehavior mBehavior;
		protected const int POS_COUNT = 6;							//最大上阵数量
		protected const string CONTAINER_NAME = "embattle_container";
		/// <summary>
		/// Slot anchors indexed by slot number, filled in the constructor from the container's
		/// children.
		/// </summary>
		protected GameObject[] embattlePosObj = new GameObject[POS_COUNT];
		protected GameObject[] mPlayerModels = new GameObject[POS_COUNT];
		/// <summary>
		/// Unit id per slot, where 0 marks an empty slot, matching the id 0 branch in GetPlayer and
		/// GetPlayerAsync.
		/// </summary>
		protected int[] mCurTeamIDs = new int[POS_COUNT];
		/// <summary>
		/// Equipment ids passed to hero loading. InitHeroEquip replaces the whole list, so call it
		/// before models are created.
		/// </summary>
		protected List<int> mHeroEquipIdList = new List<int>(6);	//英雄穿戴的装备位置
		/// <summary>
		/// Slot of the model being dragged, or -1 when nothing is selected.
		/// </summary>
		protected int selectIndex = -1;                             //选中项
		/// <summary>
		/// Read only in PostCreatePlayer, so changing it affects models created afterwards and not
		/// the ones already in the scene.
		/// </summary>
		protected bool canHandlerRole = true;       //是否能动角色
		protected EmbattleHandler detectHandler;
        protected SystemDelegate.InitItemDelegate postCallback;     //生成模型后的额外需求
        protected GameObject mWidgetGo;
		/// <summary>
		/// Render queue offset handed to WidgetRenderQueueModifier, relative to the stand_bg
		/// widget.
		/// </summary>
		protected int roleRenderQueue = 6;
		protected int mTeamListCount;
		// 佣兵团队数据
		protected NightmareTeamInfo mTeamInfo;
		// 佣兵成员数据
		protected NightmareTeamMenberInfo mMenberInfo;

		// 加载布局
		public Embattle3DController(LSharpBehavior behavior) {
			mBehavior = behavior;
			GameObject containerObj = mBehavior.GetCtrl(CONTAINER_NAME);
			int childCount = containerObj.transform.GetChildCount();
			for (int i = 0; i < childCount; ++i) {
				GameObject posObj = containerObj.transform.GetChild(i).gameObject;
				// Each child's name must parse as an integer from 0 to 5, so a child named "3"
				// becomes slot 3. A non-numeric name throws, and a number above 5 is outside the
				// array.
				embattlePosObj[int.Parse(posObj.name)] = posObj;
			}
		}

		public static Embattle3DController Create(GameObject preObj) {
			Embattle3DController obj = BaseBehavior.GetControllerObj<Embattle3DController>(preObj);
			// Loads the equipment ids before any model is created, so heroes load wearing them.
			obj.InitHeroEquip();
			return obj;
		}


		// 填充初始阵容
		public static Embattle3DController Create(GameObject preObj, NightmareTeamInfo teamInfo, NightmareTeamMenberInfo info) {
			Embattle3DController obj = BaseBehavior.GetControllerObj<Embattle3DController>(preObj);
			obj.InitHeroEquip();
			obj.InitMember(teamInfo,info);
			return obj;
		}

		// 车轮战
		public static Embattle3DController Create(GameObject preObj, JsonValue targetData) {
			Embattle3DController obj = BaseBehavior.GetControllerObj<Embattle3DController>(preObj);
			obj.InitHeroEquip();
			return obj;
		}

		public virtual void InitMember(NightmareTeamInfo teamInfo, NightmareTeamMenberInfo info)
		{
			mTeamInfo = teamInfo;
			mMenberInfo = info;
		}

		public void InitHeroEquip() {
			mHeroEquipIdList = HeroManager.GetInstance().GetSuitEquipIds();
		}
		public void InitHeroEquip(JsonValue equipData) {
			// A null equipData leaves the previous list untouched.
			if (equipData != null) {
				mHeroEquipIdList = HeroManager.GetInstance().GetHeroSuitEquipIds(equipData);
			}
		}
		// 设置是否可拖动角色
		public void SetCanHandlerRole(bool flag) {
			canHandlerRole = flag;
		}
		// 设置碰撞检测方法
		public void SetDetectHandler(EmbattleHandler handler) {
			detectHandler = handler;
		}
		// 获取角色Id
		public int GetUnitId(int pos) {
			return mCurTeamIDs[pos];
		}
		// 添加创建回调 用于设置模型大小等
		public void AddCreateModelCallback(SystemDelegate.InitItemDelegate callback) {
			// The delegate is multicast, so each added callback runs for every created model,
			// after the drag handler is attached.
			postCallback += callback;
		}

		public void RemoveCreateModelCallback(SystemDelegate.InitItemDelegate callback)
		{
			postCallback -= callback;
		}
		/// <summary>
		/// 刷新队伍
		/// </summary>
		/// <param name="teamList">Array of Ids to represent a team</param>
		public IEnumerator RefreshTeam(int[] teamList) {
			// The caller's coroutine resumes only after the whole team has finished loading.
			yield return mBehavior.StartCoroutine(CreatePlayersAsync(teamList));
		}
		/// <summary>
		/// 异步创建角色
		/// </summary>
		/// <param name="teamList">阵容</param>
		protected virtual IEnumerator CreatePlayersAsync(int[] teamList) {
			// Destroys the children of every slot before the arrays are reset, so models from an
			// earlier team do not linger.
			ClearRoleModle();
			System.Array.Clear(mPlayerModels, 0, POS_COUNT);
			System.Array.Clear(mCurTeamIDs, 0, POS_COUNT);
			mTeamListCount = teamList.Length;
			// teamList holds at most six ids, one per slot. A shorter team leaves the remaining
			// slots null with id 0.
			for (int i = 0; i < teamList.Length; ++i) {
				// Yielding on the inner coroutine keeps the loads sequential, one slot at a time.
				yield return mBehavior.StartCoroutine(GetPlayerAsync(i, teamList[i], delegate(GameObject go){
					
					mPlayerModels[i] = go;
				}));
				// The id is stored after the model finishes loading, so while loading the slot
				// reports 0.
				mCurTeamIDs[i] = teamList[i];
			}
		}
		/// <summary>
		/// 重置角色位置
		/// </summary>
		public void ResetEmbattlePosition(int pos)
		{
			// Snaps the slot's model back onto its anchor. The slot must hold a model.
			mPlayerModels[pos].transform.localPosition = Vector3.zero;
		}
		/// <summary>
		/// 交换队伍位置
		/// </summary>
		/// <param name="pos1Index">Position1 index.</param>
		/// <param name="pos2Index">Position2 index.</param>
		public void SwapTeamPos(int pos1Index, int pos2Index) {
			// Models and ids are swapped together so the two arrays stay aligned by slot.
			var temp = mPlayerModels[pos1Index];
			mPlayerModels[pos1Index] = mPlayerModels[pos2Index];
			mPlayerModels[pos2Index] = temp;

			int mTemID = mCurTeamIDs[pos1Index];
			mCurTeamIDs[pos1Index] = mCurTeamIDs[pos2Index];
			mCurTeamIDs[pos2Index] = mTemID;

			if (mPlayerModels[pos1Index] != null) {
				// Reparenting moves the model to its new anchor. Renaming it to the slot number
				// keeps the drag callbacks, which parse the name, pointing at the right slot; for
				// example, swapping 1 and 4 renames the model now in slot 4 to "4".
				mPlayerModels[pos1Index].transform.parent = embattlePosObj[pos1Index].transform;
				mPlayerModels[pos1Index].transform.localPosition = Vector3.zero;
				mPlayerModels[pos1Index].name = pos1Index.ToString();
			}
			if (mPlayerModels[pos2Index] != null) {
				mPlayerModels[pos2Index].transform.parent = embattlePosObj[pos2Index].transform;
				mPlayerModels[pos2Index].transform.localPosition = Vector3.zero;
				mPlayerModels[pos2Index].name = pos2Index.ToString();
			}
		}

		/// <summary>
		/// 改变队伍位置
		/// </summary>
		/// <param name="pos">位置</param>
		public void ChangeTeamPos(int pos, int unitId) {
			// The same unit is already in this slot, so there is nothing to reload.
			if (mCurTeamIDs[pos] == unitId)
				return;

			if (mPlayerModels[pos] != null)
			{
				// Destroys the old model under the slot anchor before the new one loads.
				ClearRoleModle(pos);
			}

			// A unitId of 0 returns null and leaves the slot empty with id 0.
			mPlayerModels[pos] = GetPlayer(pos, unitId);
			mCurTeamIDs[pos] = unitId;

			if (mPlayerModels[pos] != null) {
				mPlayerModels[pos].transform.localPosition = Vector3.zero;
			}
		}


		/// <summary>
		/// 异步获取队伍角色
		/// </summary>
		/// <param name="id">机器人或英雄Id</param>
		/// <returns>roleObj</returns>
		protected IEnumerator GetPlayerAsync(int index, int id, SystemDelegate.GoDelegate postDel = null) {
			GameObject roleObj = null;
			// Id 0 means an empty slot: its anchor's children are destroyed and the callback still
			// receives null.
			if (id == 0) {
				ClearRoleModle(index);
			} else {
				var isRobot = GlobalConfig.GetInstance().IsEidolonById(id);
				if (isRobot) {
					// Ids flagged by IsEidolonById load as plain characters, and the others load
					// as heroes with the current equipment list.
					yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(id, embattlePosObj[index], delegate(GameObject go){
						roleObj = go;
					}));
				} else {
					yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(id, mHeroEquipIdList, embattlePosObj[index], delegate(GameObject go){
						roleObj = go;
					}));
				}
			}
			// PostCreatePlayer runs even when roleObj is null; it checks for null itself.
			PostCreatePlayer(roleObj, index, id);
			// 新手引导点部分关闭点击
			if (roleObj != null && GuideManager.Instance.IsGuiding()) {
				// While the guide runs, the collider is turned off so the model no longer receives
				// clicks or drags.
				roleObj.GetComponent<Collider>().enabled = false;
			}
			// Also called with null, so CreatePlayersAsync stores null for an empty slot.
			if (postDel != null)
				postDel(roleObj);
		}
		/// <summary>
		/// 获取队伍角色
		/// </summary>
		/// <param name="id">机器人或英雄Id</param>
		/// <returns>roleObj</returns>
		protected GameObject GetPlayer(int index, int id) {
			GameObject roleObj = null;
			if (id == 0) {
				ClearRoleModle(index);
			} else {
				var isRobot = GlobalConfig.GetInstance().IsEidolonById(id);
				// Unlike GetPlayerAsync, a flagged id loads only when it is 70000 or above. A
				// flagged id below that returns null and creates no model.
				if (!isRobot) {
					roleObj = CharactorFactory.GetInstance().LoadHero(id, mHeroEquipIdList, embattlePosObj[index]).gameObject;
				} else if (id >= 70000) {
					// 加载超能机器人
					roleObj = CharactorFactory.GetInstance().LoadCharactor(id, embattlePosObj[index]);
				}
				PostCreatePlayer(roleObj, index, id);
			}
			return roleObj;
		}

		/// <summary>
		/// 生成之后参数处理及一些其他回调或事件订阅
		/// </summary>
		/// <param name="obj">Obj.</param>
		/// <param name="index">Index.</param>
		/// <param name="unitId">Unit identifier.</param>
		protected void PostCreatePlayer(GameObject obj, int index, int unitId) {
			if (obj != null) {
				CharactorFactory.GetInstance().AdaptToParentShow(obj,false);
				// The slot number used as the name is how DragStartCallback and DragEndCallback
				// find the slot, and SwapTeamPos renames models to keep it current.
				obj.name = index.ToString();
				// 角色渲染层次
				GameObject bg = mBehavior.GetCtrl("stand_bg");
				if (bg) {
					// Applied only when a stand_bg control exists.
					WidgetRenderQueueModifier.AddIfNull(obj,bg.GetComponent<UIWidget>(), roleRenderQueue);
				}
				if (canHandlerRole) {
					EmbattleRoleHandler ctrl = obj.AddComponent<EmbattleRoleHandler>();
					ctrl.SetCallBack(DragStartCallback, DragEndCallback);
					if (detectHandler != null) {
						// Gives the drag handler the same camera the detect handler uses.
						ctrl.camera = detectHandler.camera;
					}
					ctrl.dragingCallback += DragingCallback;
				}
				if (postCallback != null) {
					postCallback(obj, unitId);
				}
			}
		}
		/// <summary>
		/// 重置选中值
		/// </summary>
		public void RetSelectIndex() {
			selectIndex = -1;
		}
		public int GetSelectIndex() {
			return selectIndex;
		}
		/// 拖动中
		protected void DragingCallback(GameObject obj) {
			// A detect handler must be set before dragging, since it is used here without a null
			// check.
			detectHandler.DragDetect(obj.transform.position);
		}
		
		/// <summary>
		/// 拖动开始回调
		/// </summary>
		/// <param name="obj">角色</param>
		protected virtual void DragStartCallback(GameObject obj) {
			selectIndex = int.Parse(obj.name);
			// Broadcasts the dragged unit's id with true so listeners such as EmbattleAdviceCtrl
			// show its advice. DragEndCallback sends false to hide it.
			EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", mCurTeamIDs[selectIndex], true);
		}
		/// <summary>
		/// 拖动结束时
		/// </summary>
		/// <param name="obj">角色</param>
		protected virtual void DragEndCallback(GameObject obj) {
			selectIndex = int.Parse(obj.name);
			EventNotificationCenter.GetInstance().Broadcast<int, bool>("embattle_adviace_show", mCurTeamIDs[selectIndex], false);
			if (detectHandler != null) {
				// 先禁用一次碰撞检测自动复原 后手动调用检测方法
				detectHandler.SetAutoDetecte(false);
				bool same = detectHandler.Detect(obj.transform.position);
				GameObject go = detectHandler.GetSelectObj();
				
				// If Detect returns true and the selected object has the dragged model's name, the
				// drop landed on the model's own slot, so the model resets and the selection
				// clears. Any other outcome calls TriggerChange.
				if (same && obj.name.Equals(go.name)) {
					obj.GetComponent<EmbattleRoleHandler>().Reset();
					selectIndex = -1;
				} else {
					detectHandler.TriggerChange();
				}
			}
		}

        protected void ClearRoleModle(int pos = -1)
		{
			// A slot from 0 to 5 clears only that anchor. The default -1, or any other
			// out-of-range value, clears all six.
			if (pos >= 0 && pos < 6)
			{
				BJUtility.PurgeChildren(embattlePosObj[pos], false);
			}
			else
			{
				foreach (GameObject go in embattlePosObj)
				{
					BJUtility.PurgeChildren(go, false);
				}
			}
		}
	}
}
