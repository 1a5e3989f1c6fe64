/*
 * Drives one artifact slot in a grid. It caches the slot's labels and objects from the
 * LSharpBehavior and shows either the artifact's icon, level, stars and status badge or an empty
 * placeholder. InitArtifact, InitRebirth and InitE are three entry points that each store the
 * ArtifactInfo, toggle the "ItemObj"/"noneIcon" pair and end in InitItem; they differ in what a
 * click does. In assist mode (isAssistIcon with curEidolonId), a click on an empty slot opens the
 * artifact list, and the pick is sent to the server. The server's reply updates the managers and
 * re-initialises this slot.
 */
using UnityEngine;

namespace Base
{
    public class ArtifactItem
    {
        public UILabel levelLab_;
        public UILabel starItem_;
        public UILabel mUpLab;
        public GameObject iconParent_;
        private GameObject mUpObj;
        private GameObject mSelectedObj;
        public bool isAssistIcon;
        /// <summary>
        /// Role id this slot assists. It is sent as "assistId" and passed to the assist panel, so
        /// it must be set before a click when isAssistIcon is true.
        /// </summary>
        public int curEidolonId = 0;

        private LSharpBehavior behavior_;
        private KnapsackIconView iconView_;
        private ArtifactInfo info_;
        private ArtifactPromoteCtr ParentC_;

        private GameObject tipIcon;
        private string tipString = string.Empty;
        /// <summary>
        /// Uid picked in the artifact list, kept from sending the assist request until its success
        /// reply, then cleared.
        /// </summary>
        private string mChangeId = string.Empty;

        public ArtifactItem(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            mUpObj = behavior.GetCtrl("up_obj");
            iconParent_ = behavior_.GetCtrl("item_Icon_parent");
            levelLab_ = behavior_.GetLabel("item_level");
            starItem_ = behavior_.GetLabel("item_star_item");
            tipIcon = behavior_.GetCtrl("item_tip_icon");
            mUpLab = behavior_.GetLabel("item_tip_lab");
            mSelectedObj = behavior_.GetCtrl("item_bg_selected");
        }

        public GameObject gameObject
        {
            get
            {
                return behavior_.gameObject;
            }
        }

        /// <summary>
        /// Does the same display setup as InitArtifact but leaves the click handler unchanged; pair
        /// it with SetCallBacck to choose what a click does.
        /// </summary>
        public void InitRebirth(ArtifactInfo info)
        {
            info_ = info;
            if (info_ != null)
            {
                behavior_.GetCtrl("ItemObj").SetActive(true);
                behavior_.GetCtrl("noneIcon").SetActive(false);
            }

            else
            {
                behavior_.GetCtrl("ItemObj").SetActive(false);
                behavior_.GetCtrl("noneIcon").SetActive(true);
            }
                

            if( tipIcon)
            {
                tipIcon.SetActive(false);
            }

            InitItem();
        }

        public void SetCallBacck(UIEventListener.VoidDelegate callBack)
        {
            UIEventListener.Get(behavior_.gameObject).onClick = callBack;
        }


        public void InitArtifact(ArtifactInfo info)
        {
            info_ = info;
            if (info_ != null)
            {
                behavior_.GetCtrl("ItemObj").SetActive(true);
                behavior_.GetCtrl("noneIcon").SetActive(false);
            }
                
            else
            {
                behavior_.GetCtrl("ItemObj").SetActive(false);
                behavior_.GetCtrl("noneIcon").SetActive(true);
            }
                

            // Reassigned on every call, replacing any handler set through SetCallBacck.
            UIEventListener.Get(behavior_.gameObject).onClick = OnEnterPromote;

            if (tipIcon)
            {
                tipIcon.SetActive(false);
            }
            InitItem();
        }

        /// <summary>
        /// An assist slot opens the assist panel when filled or the artifact list when empty. Other
        /// slots go to promotion or the handbook, but only when the navigation step config fetched
        /// by its fixed id exists and its guide condition is fulfilled; otherwise the click does
        /// nothing.
        /// </summary>
        private void OnEnterPromote(GameObject go)
        {
            if (isAssistIcon)
            {
                if (info_ != null)
                {
                    ArtifactSmallPanelCtr.CreateAssistPanel(curEidolonId, info_.uid);
                }
                else
                {
                    ArtifactListPanelController controller = ArtifactListPanelController.CreateArtifact(string.Empty);
                    // CreateArtifact shows a tip and returns null when no artifact is left to
                    // choose, so no callback is registered then.
                    if (controller != null)
                    {
                        controller.SetStringCallBack(ChangeaAssistId);
                    }
                }
            }

            else
            {
                NavigationStepData data = NavigationDataManager.instance.GetNavPathConfig(10131);
                if(data != null && GuideCondition.IsFulfil(data.conditionConfig, true))
                {
                    if (info_  != null)
                    {
                       
                        ArtifactPromoteCtr.Create(info_.uid);
                    }
                    else
                    {
                        ArtifactHandBookController.Create();
                    }
                }
            }
        }

        private void ChangeaAssistId(string uid)
        {
            mChangeId = uid;
            // The request pairs the picked artifact uid with curEidolonId; the answer arrives
            // later in SuccessAssist or FailAssist.
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ARTIFACT_ASSIST, SuccessAssist, FailAssist);
			command.AddField("id", uid);
            command.AddField("assistId", curEidolonId);
            SocketManager.GetInstance().Send(command);
        }

        /// <summary>
        /// Applies each section the reply contains, in any combination: the previous and new
        /// artifact records, the new and previous role records, and hero properties. Only then is
        /// the slot redrawn from the manager through mChangeId, so the display already reflects the
        /// reply.
        /// </summary>
        private void SuccessAssist(JsonValue json)
        {
            if (json.HasKey("oldArtifact"))
            {
				EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("oldArtifact"));
            }
            if (json.HasKey("artifact"))
            {
				EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));
            }
            if (json.HasKey("eidolon"))
            {
                EidolonInfo info = new EidolonInfo();
                info.Init(json.Get("eidolon"));
                EidolonManager.GetInstance().AddEidolonInfo(info);
            }
            if (json.HasKey("oldEidolon"))
            {
                EidolonInfo info = new EidolonInfo();
                info.Init(json.Get("oldEidolon"));
                EidolonManager.GetInstance().AddEidolonInfo(info);
            }
            if (json.HasKey("hero"))
            {
                // The hero record is built from the whole reply, not from its "hero" member.
                HeroInfo info = new HeroInfo(json);
                HeroManager.GetInstance().HeroInfoPropChange(info);
            }
            InitArtifact(EidolonManager.GetInstance().GetArtifactInfo(mChangeId));
            mChangeId = string.Empty;
        }

        private void FailAssist(JsonValue json)
        {

        }

        /// <summary>
        /// Sets up a slot for a promotion screen list: the object is renamed to the artifact's
        /// config id, and a click reports the uid to parentC.
        /// </summary>
        public void InitE(ArtifactInfo info, ArtifactPromoteCtr parentC)
        {
            info_ = info;
            if (info_ != null)
            {
                behavior_.gameObject.name = info.id.ToString();
                behavior_.GetCtrl("ItemObj").SetActive(true);
                behavior_.GetCtrl("noneIcon").SetActive(false);
            }
            else
            {
                // An empty slot is named "9999", and the method returns before ParentC_, the tip
                // icon, the click handler and InitItem are touched, so those keep whatever an
                // earlier call set.
                behavior_.gameObject.name = "9999";
                behavior_.GetCtrl("ItemObj").SetActive(false);
                behavior_.GetCtrl("noneIcon").SetActive(true);
                return;
            }
                

            ParentC_ = parentC;

            if(tipIcon)
            {
                tipIcon.SetActive(false);
            }
            
            UIEventListener.Get(behavior_.gameObject).onClick = OnThisItem;
            InitItem();
        }

        public void OnDestroy()
        {

        }

        public void OnThisItem(GameObject go)
        {
            if (info_ != null)
            {
                ParentC_.OnClockItem(info_.uid);
            }
        }

        /// <summary>
        /// With no info the slot shows an empty level, zero stars and icon id 0. The icon view is
        /// looked up once and then cached.
        /// </summary>
        private void InitItem()
        {
            bool have = (info_ != null);
            levelLab_.text = have ? info_.level.ToString() : string.Empty;
            starItem_.text = BJUtility.CreateStar(have ? info_.star : 0, "xx|");
            if (iconView_ == null)
            {
                iconView_ = iconParent_.GetComponent<KnapsackIconView>();
            }
            iconView_.Refresh(have ? info_.id : 0, false);

            if (have)
            {
                // Assist takes priority: an artifact that is both assisting and lined up shows
                // only the assist sprite, text and colour.
                if (info_.assistId != 0 || EmbattleManager.GetInstance().lineupArtifact == info_.uid)
                {
                    if (mUpObj != null)
                    {
                        mUpObj.SetActive(true);
                        if (info_.assistId != 0)
                        {
                            mUpObj.GetComponent<UISprite>().spriteName = "common_yixiezu";
                            mUpLab.text = LanguageManager.GetInstance().GetText("already_assist_tip");
                            // Text colour for the assist badge; the lineup branch below uses a
                            // different one.
                            mUpLab.color = new Color(0.16867469f, 50 / (float)255, 130 / (float)255);
                        } else if (EmbattleManager.GetInstance().lineupArtifact == info_.uid)
                        {
                            mUpObj.GetComponent<UISprite>().spriteName = "common_yishangzhen";
                            mUpLab.text = LanguageManager.GetInstance().GetText("embattle_title_already_in_embattle");
                            mUpLab.color = new Color(132 / (float)255, 50 / (float)255, 0 / (float)255);
                        }
                            
                    }
                }
                else
                {
                    if( mUpObj)
                    {
                        mUpObj.SetActive(false);
                    }
                }
            }
            else
            {
                if (mUpObj != null)
                {
                    mUpObj.SetActive(false);
                }
            }
        }

        public GameObject GetGameObject()
        {
            return behavior_.gameObject;
        }

        /// <summary>
        /// Only toggles the highlight object; nothing else in this class reads the selection.
        /// </summary>
        public void SetSelected(bool s)
        {
            mSelectedObj.SetActive(s);
        }
    }
}
