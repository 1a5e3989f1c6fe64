/*
 * Shows a sprite that marks an eidolon's battle type in a corner of a parent widget. Create builds
 * the marker object from the asset bundle under a parent and returns the controller bound to it,
 * whose constructor caches the object's UISprite. Init sets the sprite from the eidolon's config,
 * and RefreshLayout places the marker from the parent's size; both use the cached sprite and
 * behavior.
 */
using UnityEngine;
using System;

namespace Base
{
    public class EidolonBattleTypeCornerSign
    {

		public const string EIDOLON_BATTLE_TYPE_PATH = "Eidolon_BattleType_Obj";
		/// <summary>
		/// Appended to the battle type's enum member name to form the sprite name in Init.
		/// </summary>
		public const string EIDOLON_BATTLE_TYPE_CORNER = "_corner";

        /// <summary>
        /// 战斗类型图片
        /// </summary>
        public UISprite typeVal;

		private LSharpBehavior mBehavior;

		public EidolonBattleTypeCornerSign(LSharpBehavior behavior)
		{
			mBehavior = behavior;
            
            InitModel();
		}

		private void InitModel()
		{
			typeVal = mBehavior.GetComponent<UISprite>();
		}

		public static EidolonBattleTypeCornerSign Create(GameObject parent)
		{
			GameObject _mEidolonBattleType = AssetBundleLoad.Instance.CreateGameObject(
				EidolonBattleTypeCornerSign.EIDOLON_BATTLE_TYPE_PATH);
			NGUIUtility.SetParentToIdentity(_mEidolonBattleType, parent);
			EidolonBattleTypeCornerSign controller = BaseBehavior.GetControllerObj<EidolonBattleTypeCornerSign>(_mEidolonBattleType);
			return controller;
		}

        /// <summary>
        /// 初始化爱多芬战斗类型对应图标
        /// </summary>
		public void Init(int eidolonId)
		{
			EidolonConfig eidolonConfig = EidolonManager.GetInstance().GetEidolonConfig(eidolonId);
			if (null == eidolonConfig)
			{
				return;
			}
			// For an enum member named X the sprite becomes X_corner; a value with no member makes
			// Enum.GetName return null, leaving only the suffix.
			string eidolonBattleTypeStr = Enum.GetName(typeof(EidolonBattleType), eidolonConfig.GetBattleType());
			typeVal.spriteName = eidolonBattleTypeStr + EIDOLON_BATTLE_TYPE_CORNER;
		}

        /// <summary>
        /// 根据父类型的宽高，刷新布局
        /// </summary>
        public void RefreshLayout(int parentWidth, int parentHeight)
        {
            // Integer division: a 101 by 51 parent gives (50+3)*-1 = -53 and (25+2)*-1 = -27,
            // putting the marker just past the parent's negative-x, negative-y corner.
            Vector3 typeVec = new Vector3((parentWidth/ 2 + 3) * -1, (parentHeight / 2 + 2) * -1, 0f);
            mBehavior.transform.localPosition = typeVec;
        }

    }
}
