/*
 * Controller for one suit icon cell. Create clones a prefab under a parent and fills it from a
 * suit config. Refresh shows the icon and name and sets the selected state. A click on the cell is
 * passed to the actClick callback with this controller as its argument.
 */
using System;
using UnityEngine;


namespace Base
{
    public class SuitIconItemController
    {
        private LSharpBehavior mBehavior;
        private GameObject suitIcon_;
        private UISprite checkSprite_;
        private UILabel mSuitName;
        private KnapsackIconView mIconView;
        private TweenAlpha mCheckTweenAlpha;
        private HeroSuitConfig mSuitConfig;

        /// <summary>
        /// Set by the owning list. The click is ignored while it is null.
        /// </summary>
        public Action<SuitIconItemController> actClick;

        public SuitIconItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            suitIcon_ = mBehavior.GetCtrl("suit_icon_view");
            checkSprite_ = mBehavior.GetSprite("suit_checkbg_sprite");
            mCheckTweenAlpha = checkSprite_.GetComponent<TweenAlpha>();
            mSuitName = mBehavior.GetLabel("suit_itemname_label");
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        /// <summary>
        /// The clone is activated because the prefab it copies is kept inactive as a template.
        /// </summary>
        public static SuitIconItemController Create(GameObject parent, GameObject preBuildItem, HeroSuitConfig suitConfig)
        {
            GameObject suitIconItemObj = NGUITools.AddChild(parent, preBuildItem);
            suitIconItemObj.SetActive(true);
            // add script
            SuitIconItemController script = BaseBehavior.GetControllerObj<SuitIconItemController>(suitIconItemObj);
            script.Init(suitConfig);

            return script;
        }

        private void Init(HeroSuitConfig suitConfig)
        {
            Refresh(suitConfig);
        }

        /// <summary>
        /// The icon view is looked up once, then reused. Without isCheck, every refresh clears the
        /// selected state.
        /// </summary>
        public void Refresh(HeroSuitConfig suitConfig, bool isCheck = false)
        {
            mSuitConfig = suitConfig;
            if (mIconView == null)
            {
                mIconView = suitIcon_.GetComponent<KnapsackIconView>();
            }
            mIconView.Refresh(suitConfig.GetId());
            mSuitName.text = GuildCommonFunc.GetLanguageString(mSuitConfig.GetName());

            SetCheck(isCheck);
        }

        public GameObject gameObject
        {
            get
            {
                return mBehavior.gameObject;
            }
        }

        public HeroSuitConfig suitConfig
        {
            get
            {
                return mSuitConfig;
            }
        }

        /// <summary>
        /// Does nothing when there is no check sprite. Without a TweenAlpha it switches the sprite
        /// on or off. With one it fades forward to select and in reverse to deselect.
        /// </summary>
        public void SetCheck(bool bIsCheck)
        {
            if(checkSprite_ == null)
            {
                return;
            }
            if (mCheckTweenAlpha == null)
            {
                checkSprite_.gameObject.SetActive(bIsCheck);
            }
            else
            {
                if (bIsCheck)
                {
                    mCheckTweenAlpha.PlayForward();
                }
                else
                {
                    mCheckTweenAlpha.PlayReverse();
                }
            }
        }

        private void OnClick(GameObject go)
        {
            if (null != actClick)
            {
                actClick(this);
            }
        }
    }
}
