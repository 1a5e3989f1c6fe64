/*
 * Shows a detail panel for a unit config, with the button behaviour chosen by a
 * BaseBuildShopDetail. Init reads the config from the detail and fills icon, name, descriptions
 * and button label. The detail decides whether the built-over-unlocked count appears and what the
 * button does. The panel registers with GuidePause when built and is marked ready on its NextFrame
 * event. Pressing the button runs the detail's delegate if there is one, and otherwise ends the
 * panel.
 */
using UnityEngine;

namespace Base
{
    public class BuildShopDetailController 
    {
        public UISprite pRLimitSprite;
        public GameObject normalNumBg;
        public GameObject notNormalNumBg;
        public UILabel desc;
        public UIButton btn;
        public UILabel functionDesc;
        public UISprite detailIcon;
        public UILabel detailName;
        public UILabel detailUnlockLabel;
        public UISprite buildBtnBg;
        public GameObject unitShopDetailObj;
        public UILabel btnLab;
        UIComponent root_;
        LSharpBehavior behavior_;
        UnitConfig mConfig;
        BaseBuildShopDetail mDetail;    

        public BuildShopDetailController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            root_ = behavior_.gameObject.GetComponent<UIComponent>();

            unitShopDetailObj = behavior_.GetCtrl("Unit_Shop_Detail_obj");
            pRLimitSprite = behavior_.GetSprite("Unit_Shop_Detail_limitPR");
            desc = behavior_.GetLabel("build_detail_desc_label");
            btn = behavior_.GetButton("build_detail_btn");
            functionDesc = behavior_.GetLabel("build_detail_function_desc_label");
            detailIcon = behavior_.GetSprite("build_detail_icon_sprite");
            detailName = behavior_.GetLabel("build_detail_name_label");
            detailUnlockLabel = behavior_.GetLabel("build_detail_Unlock_label");
            // The button text is the first UILabel under the button, so the prefab must keep one
            // there.
            btnLab = btn.GetComponentInChildren<UILabel>();
            UIEventListener.Get(btn.gameObject).onClick = OnBuild;
            GuidePause.AddReadyComponent(behavior_.gameObject);
        }

        public static BuildShopDetailController Create()
        {
            GameObject ctrl= AssetBundleLoad.Instance.CreateGameObject("BuildShopDetailPanel");
            BuildShopDetailController controller = BaseBehavior.GetControllerObj<BuildShopDetailController>(ctrl);
            return controller;
        }

        public void Init(BaseBuildShopDetail detail)
        {
            // Registers before the config is read; the NextFrame handler only flags the guide
            // ready.
            root_.AddEventListener("NextFrame", NextFrame, behavior_.GetInstanceID().ToString());


            mDetail = detail;
            mConfig = mDetail.GetConfig();
            ShowBuildInfo();

        }


        void NextFrame(GameObject go)
        {
            GuidePause.SetReady(behavior_.gameObject, true);
        }

        public void ShowBuildInfo()
        {
            detailIcon.spriteName = mConfig.GetType();
            detailName.text = LanguageManager.GetInstance().GetText(mConfig.GetName());
            desc.text = LanguageManager.GetInstance().GetText(mConfig.GetDesc());
            // Hidden by default and shown only for details that ask for the count; for example,
            // "3/5" for three built of five unlocked at the current level.
            unitShopDetailObj.SetActive(false);
            if(mDetail.IsShowShopDetailNum())
            {
                unitShopDetailObj.SetActive(true);
                int buildedSum = UnitManager.GetInstance().GetBuildedSumByType(mConfig.GetType());
                int lvUnlockSum = UnitManager.GetInstance().GetCurLvUnlockSum(mConfig);
                detailUnlockLabel.text = string.Format("{0}/{1}",buildedSum,lvUnlockSum);
            }
            functionDesc.text = LanguageManager.GetInstance().GetText(mConfig.GetFunctionDesc());
            btnLab.text = mDetail.GetDetailBtnLab();
        }

        public void OnBuild(GameObject go)
        {
            // With a delegate the panel stays open unless the delegate closes it.
            var del=mDetail.GetBtnDel();
            if(del!=null)
            {
                del();
                return;
            }
            OnClose();

        }

        public void OnClose()
        {
            root_.End();
        }

    }
}
