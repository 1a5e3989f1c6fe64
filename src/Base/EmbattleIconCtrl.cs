/*
 * Builds and refreshes one unit icon in the formation list. Create clones the prefab under a
 * parent, and Refresh stores the unit id, nature and list index, then fills the level, star and
 * icon views. A click broadcasts equip_eidolon_clickItem with the stored unit id. SetIconState
 * marks a unit as fielded and toggles dragging through the base class.
 */
using UnityEngine;

namespace Base {
	/// <summary>
	/// 编辑按钮控制器
	/// </summary>
	public class EmbattleIconCtrl : BaseEmbattleIconCtrl{
		protected LSharpBehavior _behavior;
		protected UILabel _lvLabel;								//等级
		protected UILabel _starLabel;							//星级
		protected UISprite _natureSprite;						//属性
		protected UISprite _selectSign;							//选中框
		protected UISprite _iconSprite;							//图标
		protected GameObject _upObj;                       //上阵标志

		protected KnapsackIconView _iconVeiw;
        protected EquipTrainController equipTrain;
		/// <summary>
		/// 加载布局
		/// </summary>
		public EmbattleIconCtrl(LSharpBehavior behavior):base(behavior) {
			_behavior = behavior;
			_gameObject = _behavior.gameObject;
			_lvLabel = _behavior.GetLabel("level_label");
			_starLabel = _behavior.GetLabel("star_label");
			_iconSprite = behavior.GetSprite("icon_sprite");
			_upObj = behavior.GetCtrl("up_obj");
			// The icon view lives on the icon sprite's object, and Refresh passes it the unit id.
			_iconVeiw = _iconSprite.GetComponent<KnapsackIconView>();
			
			UIEventListener.Get(_behavior.gameObject).onClick = OnThisItem;		//点击事件
			InitCallback();
		}


		
		/// <summary>
		/// 生成按钮小工厂
		/// </summary>
		/// <returns>The create.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="unitId">Identifier.</param>
		/// <param name="level"></param>
		/// <param name="realIndex"></param>
		public static EmbattleIconCtrl Create(GameObject preItem, GameObject parent, int unitId, int level, int star, int nature,
		                                         int realIndex) {
			GameObject obj = NGUITools.AddChild(parent, preItem);
			obj.SetActive(true);

			EmbattleIconCtrl ctrl = BaseBehavior.GetControllerObj<EmbattleIconCtrl>(obj);
			ctrl.Refresh(unitId, level, star, nature, realIndex);
			return ctrl;
		}

		/// <summary>
		/// 点击车轮 发送点击item的广播事件
		/// </summary>
		/// <param name="go">Go.</param>
		private void OnThisItem(GameObject go) {
			// Sends the id from the last Refresh, so an icon must be refreshed before it is
			// clicked.
			EventNotificationCenter.GetInstance().Broadcast<int>("equip_eidolon_clickItem", this._unitId);
		}
		
		/// <summary>
		/// 刷新数值
		/// </summary>
		public void Refresh(int unitId, int level, int starNum, int nature, int realIndx=-1) {
			this._unitId = unitId;
			this._nature = nature;
			this._realIndx = realIndx;
			// Each view is null-checked, so a prefab missing a label or the icon view still
			// refreshes the rest.
			if(_lvLabel!=null)
			    _lvLabel.text = level.ToString();														// 等级
			if(_starLabel!=null)
			    _starLabel.text = BJUtility.CreateQualityStarMini(starNum);								//星级
			// The nature sprite is only ever hidden here, never shown.
			if(_natureSprite!=null)
			    _natureSprite.gameObject.SetActive(false);			//属性
			if(_iconVeiw!=null)
			    _iconVeiw.Refresh(unitId);											//图标
		}


		/// <summary>
		/// 获取图标
		/// </summary>
		/// <returns>icon the name.</returns>
		public override string GetIconName() {
			return this._iconSprite.spriteName;
		}

		/// <summary>
		/// 设置上阵状态
		/// </summary>
		/// <param name="isUp"></param>
		public void SetIconState(bool isUp) {
			_upObj.SetActive(isUp);
			// Fielded icons show the marker and cannot be dragged; unfielded ones can.
			SetCanDrag(!isUp);
		}
	}
}
