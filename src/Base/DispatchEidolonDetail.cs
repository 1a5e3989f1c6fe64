/*
 * Shows the details of one dispatched eidolon in a prefab panel and hands the panel's confirm
 * button to a caller-supplied callback. Create instantiates the prefab and obtains the controller.
 * The constructor binds the named child controls and wires the button. RefreshInfo must run before
 * any Refresh* method, because it builds the DispatchEidolonDetailBLL that those methods read for
 * name, address, icon and gain figures. OnClose destroys the whole panel.
 */
namespace Base
{
    using UnityEngine;

    public class DispatchEidolonDetail
    {
        private const string DISPATCH_DETAIL_PATH = "eidolon_disdetail_obj";
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[3];
        public UILabel eidolonName;
        public UISprite eidolonIcon;
        public UILabel eidolonStarLab;
        public UILabel eidolonLvLab;
        public UILabel eidolonAddressLab;
        public GameObject confirmBtn;
        public UILabel gainDetailPR;
        public UILabel gainDetailVal;
        public UISprite border;

        private TweenTransform mTween;
        private KnapsackIconView mIconView;
        private LSharpBehavior mBehavior;
        private DispatchEidolonDetailBLL mBLL;
        private SystemDelegate.VoidDelegate mCallBack;

        /// <summary>
        /// Controls are looked up by child name before the click listener is attached, because
        /// ListenerEvent needs confirmBtn to already be bound.
        /// </summary>
        public DispatchEidolonDetail(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        private void InitModel()
        {
            eidolonName = mBehavior.GetLabel("eidolon_title_lab");
            eidolonIcon = mBehavior.GetSprite("eidolon_icon");
            eidolonAddressLab = mBehavior.GetLabel("dispatch_dressVal");
            confirmBtn = mBehavior.GetCtrl("cancel_dispatch");
            gainDetailPR = mBehavior.GetLabel("gain_desc");
            gainDetailVal = mBehavior.GetLabel("gain_val");
            border = mBehavior.GetSprite("eidolon_photo_bg");
        }

        private void ListenerEvent()
        {
            UIEventListener.Get(confirmBtn).onClick = OnConfirm;
        }

        /// <summary>
        /// The prefab is attached under parent with an identity transform before the controller is
        /// fetched, so the panel takes its placement from parent. The returned controller is the
        /// instance BaseBehavior built for the new object.
        /// </summary>
        public static DispatchEidolonDetail Create(GameObject parent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(DISPATCH_DETAIL_PATH);
            NGUIUtility.SetParentToIdentity(obj, parent);
            DispatchEidolonDetail detailControl = BaseBehavior.GetControllerObj<DispatchEidolonDetail>(obj);
            return detailControl;
        }

        /// <summary>
        /// Each call replaces the BLL with one bound to eidolonId and redraws every part.
        /// RefreshText, RefreshPhoto and RefreshGainDetail all read mBLL, so calling them directly
        /// before the first RefreshInfo has nothing to read.
        /// </summary>
        public void RefreshInfo(int eidolonId)
        {
            mBLL = new DispatchEidolonDetailBLL();
            mBLL.RefreshData(eidolonId);
            RefreshText();
            RefreshPhoto();
            RefreshGainDetail();
        }

        /// <summary>
        /// The TweenTransform is added only when missing and is reused on later calls. Each play
        /// overwrites its endpoints and runs forward over 0.2 seconds.
        /// </summary>
        public void PlayTweenAnim(GameObject startPos, GameObject endPos)
        {
            mTween = BJUtility.AddComponentIfNull<TweenTransform>(mBehavior.gameObject);
            mTween.from = startPos.transform;
            mTween.to = endPos.transform;
            mTween.duration = 0.2f;
            mTween.PlayForward();
        }

        public void SetCallBack(SystemDelegate.VoidDelegate callback)
        {
            mCallBack = callback;
        }

        /// <summary>
        /// Clicks do nothing until SetCallBack has supplied a delegate.
        /// </summary>
        public void OnConfirm(GameObject go)
        {
            if (mCallBack != null)
            {
                mCallBack();
            }
        }

        public void OnClose()
        {
            if (mBehavior.gameObject != null)
            {
                mBehavior.DestroyImmediate(mBehavior.gameObject);
            }
        }

        public void RefreshText()
        {
            eidolonName.text = mBLL.GetEidolonName();
            eidolonAddressLab.text = mBLL.GetEidolonAddress();
        }

        /// <summary>
        /// The icon view is created once under the placeholder sprite's parent and sized to that
        /// sprite's width and height. Later calls reuse it and only rebind the border, the eidolon
        /// id and the sprite's depth.
        /// </summary>
        public void RefreshPhoto()
        {
            if (mIconView == null)
            {
                mIconView = KnapsackManager.GetInstance().CreateIconBgView(mBLL.GetEidolonId(),
                    eidolonIcon.transform.parent.gameObject, false, false);
                mIconView.RefreshSize(eidolonIcon.width, eidolonIcon.height);
            }
            mIconView.iconBg_ = border;
            mIconView.Refresh(mBLL.GetEidolonId(), false);
            mIconView.SetDepth(eidolonIcon.depth);
        }

        /// <summary>
        /// Picks a detail layout from the string unit type of the eidolon's dispatch unit. A type
        /// matching none of the three values leaves both gain labels untouched. The lookup needs
        /// the eidolon to be assigned to a unit.
        /// </summary>
        public void RefreshGainDetail()
        {
            if (mBLL.GetDispatchUnitType() == 86104.ToString())
            {
                GoldGainDetail();
            }
            if (mBLL.GetDispatchUnitType() == 86108.ToString())
            {
                ShrineGainDetail();
            }
            if (mBLL.GetDispatchUnitType() == 86106.ToString())
            {
                MacrotiaGainDetail();
            }
        }

        public void GoldGainDetail()
        {
            gainDetailPR.text = LanguageManager.GetInstance().GetText("gold_gain_rate");
            gainDetailVal.text = string.Format(LanguageManager.GetInstance().GetText("gold_cur_get_vate_value_label"), mBLL.GetUnitInfo().GetExtraJson().Get("rate").GetInt());
        }

        public void ShrineGainDetail()
        {
            gainDetailPR.text = LanguageManager.GetInstance().GetText("shrine_get_exp_text");
            gainDetailVal.text = DispatchEidolonManager.GetInstance().GetShrineEveryUnitsExp().ToString();
        }

        public void MacrotiaGainDetail()
        {
            gainDetailPR.text = LanguageManager.GetInstance().GetText("Macrotia_cur_get_vate_label");
            // The rate is an int, so dividing by 10000 drops the remainder. For example, a rate of
            // 25000 shows as 2.
            gainDetailVal.text = string.Format(LanguageManager.GetInstance().GetText("Macrotia_cur_get_vate_value_label"), 
                (mBLL.GetUnitInfo().GetExtraJson().Get("rate").GetInt() / 10000));
        }
    }
}
