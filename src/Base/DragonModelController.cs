/*
 * Shows one dragon's detail header: filled and outline stars, the localized name, a nature sprite
 * and a 3D model placed in the UI. RefreshData points a reused DragonItemBLL at the new id, then
 * redraws the text and the model. The shadow object is moved under each newly loaded model.
 */
using UnityEngine;

namespace Base {
    public class DragonModelController {
        public GameObject modelSite;
        public UILabel starLab;
        public UISprite natureSprite;
        public UILabel nameLab;
		public UILabel dispaatchBtnLab;
		public UISprite mBg;
		private LSharpBehavior mBehavior;
		private DragonItemBLL mBLL;
        private SystemDelegate.IntDelegate mDispatchCallBack;
        private GameObject mShadowObj;
		public DragonModelController (LSharpBehavior behavior) {
			mBehavior = behavior;
			InitModel();
			ListenerEvent();
		}
		private void ListenerEvent() {

		}

		private void InitModel() {
			mBg = mBehavior.GetSprite("rendenque_bg");
			modelSite = mBehavior.GetCtrl("dragon_model_site");
			starLab = mBehavior.GetLabel("dragon_model_star_lab");
			natureSprite = mBehavior.GetSprite("dragon_nature_sprite");
			nameLab = mBehavior.GetLabel("dragon_name_lab");
            mShadowObj = mBehavior.GetCtrl("shadow");
        }

		public static DragonModelController Create(GameObject go) {
			DragonModelController ctrl = BaseBehavior.GetControllerObj<DragonModelController>(go);
			return ctrl;
		}

		public void RefreshData(int dragonId) {
			if(mBLL == null) {
				mBLL = new DragonItemBLL();
			}
			mBLL.RefreshData(dragonId);
			RefreshText();
			RefreshModel();
		}

		private void RefreshText() {
			// Filled stars for the current star are followed by outline stars up to the global
			// max.
			starLab.text = mBLL.GetStarStr() 
				+ mBLL.GetEmptyStarStr();
			nameLab.text = mBLL.GetDragonName();
			natureSprite.spriteName = mBLL.GetNatureSpriteName();
		}

		private void RefreshModel() {
            // Old models are removed first, so switching dragons leaves a single model under the
            // site.
            BJUtility.PurgeChildren(modelSite, false, false);
            GameObject model = CharactorFactory.GetInstance().LoadCharactor(mBLL.GetDragonId(), modelSite);
            // The shadow's rotation is reset before it is reparented onto the new model.
            mShadowObj.GetComponent<Transform>().rotation = Quaternion.identity;
            NGUIUtility.SetParent(mShadowObj,model);
            mShadowObj.SetActive(true);
            // Ties the model's render queue to the background sprite's.
            WidgetRenderQueueModifier.AddIfNull(model, mBg, 2);
            CharactorFactory.GetInstance().AdaptToUIShow(model, true);
		}

        public void AddDispatchCallBack(SystemDelegate.IntDelegate callBack) {
            // Callbacks are combined, so each added one is kept.
            mDispatchCallBack += callBack;
        }
    }
}
