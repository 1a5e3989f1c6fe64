/*
 * Shows one advance material inside the rune advance panel. Create clones a prefab under the
 * parent, and Init shows "owned/needed": white when there is enough, red otherwise. When short, it
 * shows a tip if some navigation path to the material is open. A coroutine started by Init polls
 * the knapsack each frame; on a change it redraws, and once the need is met it tells the panel
 * through SetCanProduce and Refresh. A click opens the get-path panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class EidolonRuneAdvanceMatController
    {
        public GameObject matIcon;
        public UISprite icon_;
        public UILabel matNumLabel;
        GameObject effectObj;
        GameObject mEffectObj_lizi;
        GameObject matTip;
        LSharpBehavior mBehavior;
        bool mEnough;

        EidolonRuneAdvancePanelController mPanelController;
        KnapsackItem mItem;
        KnapsackIconView view_;

        int needNum;
        int hasNum;
        int itemId;

        bool isMatCanGet = true;

        /// <summary>
        /// InitStart runs here, so the widgets are cached before Create calls Init.
        /// </summary>
        public EidolonRuneAdvanceMatController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitStart();
        }

        void InitStart()
        {
            matIcon = mBehavior.GetCtrl("EidolonRuneAdvance_MatIcon_Sprite");
            icon_ = mBehavior.GetSprite("eidolon_rune_advance_mat_sprite");
            matNumLabel = mBehavior.GetLabel("EidolonRuneAdvance_MatNum_Label");
            
            effectObj = mBehavior.GetCtrl("item_effct");
            mEffectObj_lizi = mBehavior.GetCtrl("item_lizi");
    
            matTip = mBehavior.GetCtrl("rune_advance_mat_tip");

            UIEventListener.Get(mBehavior.gameObject).onClick = OnGetPath;
        }

        public static EidolonRuneAdvanceMatController Create(GameObject preObj, GameObject parent, KnapsackItem item, EidolonRuneAdvancePanelController panelController)
        {
            GameObject obj = NGUITools.AddChild(parent, preObj);
            obj.SetActive(true);
            EidolonRuneAdvanceMatController controller = BaseBehavior.GetControllerObj<EidolonRuneAdvanceMatController>(obj);
            controller.Init(item, panelController);
            return controller;
        }

        void Init(KnapsackItem item, EidolonRuneAdvancePanelController panelController)
        {
            mPanelController = panelController;
            mItem = item;
            view_ = mBehavior.gameObject.GetComponent<KnapsackIconView>();
            view_.Refresh(item.GetItemType());
            // GetOffset gives the required count. For example, owning 3 of 5 shows "3/5" in red,
            // and owning 5 of 5 counts as enough.
            needNum = item.GetOffset();         //升阶所需数量
            hasNum = KnapsackManager.GetInstance().GetItemNum(item.GetItemType());      //当前拥有数量
            itemId = item.GetItemType();    //升阶材料的id
            matNumLabel.text = string.Format("{0}/{1}", hasNum, needNum);
            
            if(hasNum >= needNum)
            {
                matNumLabel.color = new Color(255/255.0f, 255/255.0f, 255/255.0f, 255/255.0f);
                mEnough = true;
            }
            else
            {
                matNumLabel.color = new Color(255 / 255.0f, 121 / 255.0f, 103 / 255.0f, 255 / 255.0f);
                mEnough = false;
                CanGetMat();
            }
            mBehavior.StartCoroutine(RefreshTimeShow());
        }

        /// <summary>
        /// Shows the tip at the first guide step whose condition is met, then stops. It never hides
        /// the tip itself; RefreshTimeShow does that once the count is enough.
        /// </summary>
        void CanGetMat()
        {
            NavigationData data = NavigationDataManager.instance.GetNavDataConfig(mItem.GetItemType());
            Dictionary<int, NavigationStepData> dict = NavigationDataManager.instance.GetNavPathLst();
            foreach (var step in data.guideIds)
            {
                if (GuideCondition.IsFulfil(dict[step].conditionConfig))
                {
                    matTip.SetActive(true);
                    return;
                }
            }
        }

        public bool GetIsEnoughMat()
        {
            return mEnough;
        }

        public void SetIsEnoughMat(bool val)
        {
            mEnough = val;
        }

        /// <summary>
        /// Passes the material id and required count to the get-path panel.
        /// </summary>
        public void OnGetPath(GameObject go)
        {
            GetPathPanelController.Create(mItem.GetItemType(), mItem.GetOffset());
        }

        public void ShowItemEffect(GameObject target)
        {
            effectObj.SetActive(true);
            mEffectObj_lizi.transform.localPosition = Vector3.zero;
            mBehavior.StartCoroutine(ShowEffectLizi(target));

        }

        /// <summary>
        /// The particle stays hidden for 0.8 s. It then tweens linearly to the target's world
        /// position over 0.3 s and is hidden 0.5 s after the tween starts.
        /// </summary>
        IEnumerator ShowEffectLizi(GameObject target)
        {
            Vector3 dir = target.transform.position - mEffectObj_lizi.transform.position;
     
            yield return new WaitForSeconds(0.8f);
            mEffectObj_lizi.SetActive(true);

            Holoville.HOTween.TweenParms parm = new Holoville.HOTween.TweenParms();
            parm.Prop("position", target.transform.position);
            parm.Ease(Holoville.HOTween.EaseType.Linear);
            Holoville.HOTween.HOTween.To(mEffectObj_lizi.transform, 0.3f, parm).Play();

            yield return new WaitForSeconds(0.5f);
            mEffectObj_lizi.SetActive(false);
        }

        /// <summary>
        /// Loops for as long as the coroutine lives and compares against the cached hasNum, so it
        /// redraws only on a change in the owned count.
        /// </summary>
        IEnumerator RefreshTimeShow()
        {
            while (true)
            {
                if (hasNum != KnapsackManager.GetInstance().GetItemNum(itemId))     //未拥有数量有变化
                {
                    hasNum = KnapsackManager.GetInstance().GetItemNum(itemId);
                    matNumLabel.text = string.Format("{0}/{1}", hasNum, needNum);
                    if (hasNum >= needNum)
                    {
                        matNumLabel.color = new Color(255 / 255.0f, 255 / 255.0f, 255 / 255.0f, 255 / 255.0f);
                        mPanelController.SetCanProduce(this);
                        mPanelController.Refresh();
                        matTip.SetActive(false);
                    }
                    else
                    {
                        matNumLabel.color = new Color(255 / 255.0f, 121 / 255.0f, 103 / 255.0f, 255 / 255.0f);
                        CanGetMat();
                    }
                }
                yield return null;
            }
        }
    }
}
