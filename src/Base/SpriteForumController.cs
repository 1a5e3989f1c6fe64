/*
 * Drives a forum panel for one eidolon. Init looks up the UI controls through the behavior, hides
 * the panel and asks the server for 50 comments. When the reply arrives, the panel is shown, the
 * eidolon header is filled and the first official comment goes to its own item. Player comments
 * are copied into comments_, which backs an endless list that builds each row by index. Submitting
 * text checks its length, sends an add request and, on success, clears comments_ and requests the
 * list again so the view is rebuilt from server data.
 */
namespace Base
{
    using System.Collections.Generic;
    using UnityEngine;

    public class SpriteForumController
    {
        public UIInput evaluationUIInput;
        /// <summary>
        /// Holds player comments in server order, and endless list row indices map straight to
        /// positions here. It must be cleared before each reload, because OnGetEvaluateSuccess only
        /// appends.
        /// </summary>
        private List<JsonValue> comments_ = new List<JsonValue>();

        public GameObject evaluateItem;
        public GameObject eidolonInfoItem;
        public GameObject evaluateBtnObj;
        public GameObject efBtnObj;

        public GameObject officialItem;
        private LSharpBehavior behavior_;

        public UIEndlessList endlessList;
        public BJLanguageTextPair perspectiveText;
        public BJLanguageTextPair evaluationText;

        private EidolonConfig eidolonConfig_;

        private JsonValue commentInfo_;
        private JsonValue officialComments_;
        private JsonValue playerComments_;

        public SpriteForumController(LSharpBehavior behavior)
        {
            this.behavior_ = behavior;
        }

        public void Start()
        {

        }

        /// <summary>
        /// Every public control field is assigned only here, so this must run before any of them is
        /// used; Init calls it first.
        /// </summary>
        public void InitModle()
        {
            evaluationUIInput = behavior_.GetUIInput("ef_bot_input");
            evaluateItem = behavior_.GetCtrl("ef_evaluationItem");
            eidolonInfoItem = behavior_.GetCtrl("ef_spriteInfoItem");
            endlessList = behavior_.GetCtrl("ef_evaluationInfoView").GetComponent<UIEndlessList>();
            evaluateBtnObj = behavior_.GetCtrl("ef_bot_evaluation_btn");
            efBtnObj = behavior_.GetCtrl("ef_btn");
            officialItem = behavior_.GetCtrl("ef_officialEvaluationInfoItem");
            perspectiveText = behavior_.GetTextPair("ef_bot_input_label");
            evaluationText = behavior_.GetTextPair("ef_bot_evaluation_btn_label");

            UIEventListener.Get(evaluateBtnObj).onClick = OnEvaluation;
        }

        public void Init(GameObject preObj, EidolonConfig eidolonConfig)
        {
            InitModle();

            // The panel stays hidden until the list reply arrives, and OnGetEvaluateSuccess turns
            // it back on.
            behavior_.gameObject.SetActive(false);
            eidolonConfig_ = eidolonConfig;
            Refresh();
            GetEidolonEvaluateList();
        }

        private void Refresh()
        {
            perspectiveText.Refresh();
            evaluationText.Refresh();
        }

        public void GetEidolonEvaluateList()
        {
            // The request is signed, sent to the host and port from PlatformMetaData, and scoped
            // by the last login server's id and the eidolon id.
            SocketNetCommand getEvaluateCommand = new SocketNetCommand(NetProtocol.ON_GET_EIDOLON_EVALUATE_LIST, OnGetEvaluateSuccess);
            getEvaluateCommand.SetHost(PlatformMetaData.Instance.slbHost);
            getEvaluateCommand.SetPort(PlatformMetaData.Instance.slbPort);
            getEvaluateCommand.UseSign();
            getEvaluateCommand.AddField("areaId", SessionManager.GetInstance().GetLastLoginServer().GetID());
			getEvaluateCommand.AddField("eidolonId", eidolonConfig_.GetId());
			getEvaluateCommand.AddField("count", 50);
            SocketManager.GetInstance().Send(getEvaluateCommand);
		}

        public void OnGetEvaluateSuccess(JsonValue json)
        {
            behavior_.gameObject.SetActive(true);
            LoadEidolonInfoItem(eidolonConfig_);

            // The reply is read as commentInfo holding officialComments and playerComments arrays;
            // only element 0 of officialComments is kept.
            commentInfo_ = json.Get("commentInfo");
            // The hidden template is what endlessList.Init receives as its row object.
            evaluateItem.gameObject.SetActive(false);
            if (commentInfo_.Get("officialComments").GetLength() == 0)
            {
                BJDebug.LogCG("策划没配置该精灵官方评价");
            }
            else
            {
                officialComments_ = commentInfo_.Get("officialComments").Get(0);
            }
            playerComments_ = commentInfo_.Get("playerComments");
            // Appending without clearing relies on the caller having emptied comments_ first, as
            // OnAddEvaluateSuccess does.
            for (int i = 0; i < playerComments_.GetLength(); i++)
            {
                comments_.Add(playerComments_.Get(i));
            }
            // The row count is taken from comments_.Count at this moment; later size changes are
            // not seen until Init runs again.
            endlessList.Init(OnInitItem, comments_.Count, evaluateItem.gameObject);

            ForumOfficialEvaluateItemController official = BaseBehavior.GetControllerObj<ForumOfficialEvaluateItemController>(officialItem);
            official.Init(officialComments_, true, this, 0);
            official.RefreshInfo(officialComments_);
        }

        private void LoadEidolonInfoItem(EidolonConfig eidolonConfig)
        {
            // The item is switched off while its controller is fetched and switched on again
            // before Init fills it.
            eidolonInfoItem.SetActive(false);
            SpriteForumItemController spriteForumItemController = BaseBehavior.GetControllerObj<SpriteForumItemController>(eidolonInfoItem);
            eidolonInfoItem.SetActive(true);
            spriteForumItemController.Init(eidolonConfig);
        }

        /// <summary>
        /// For a player comment, num is the row index, and RemoveAt followed by Insert replaces
        /// that entry in place without changing the count. An official update replaces the stored
        /// official comment instead. A num outside the list makes RemoveAt throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void SetAddSuccess(int num, JsonValue json, bool isOfficial)
        {
            if (isOfficial == false)
            {
                comments_.RemoveAt(num);
                comments_.Insert(num, json);
            }
            else
            {
                officialComments_ = json;
            }
        }

        /// <summary>
        /// The endless list calls this for each row it fills, and realIndex indexes comments_.
        /// </summary>
        void OnInitItem(GameObject go, int realIndex)
        {
            Transform evaluateTemp = go.transform.Find("ef_playerEvaluationInfoItem");
            evaluateTemp.gameObject.SetActive(false);

            LoadPlayerEvaluate(evaluateTemp, realIndex);
        }

        void LoadPlayerEvaluate(Transform evaluateTemp, int realIndex)
        {
            evaluateTemp.gameObject.SetActive(true);
            EidolonForumEvaluateItemController eidolon = BaseBehavior.GetControllerObj<EidolonForumEvaluateItemController>(evaluateTemp.gameObject);
            // The item gets this controller and its row index, the same index SetAddSuccess takes
            // as num.
            eidolon.Init(comments_[realIndex], false, this, realIndex);
        }

        public void OnEvaluation(GameObject go)
        {
            // Empty input and text longer than 60 characters each show a localized tip and send
            // nothing. For example, a 61-character entry passes the first check and stops at the
            // second.
            if (string.IsNullOrEmpty(evaluationUIInput.value))
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_forum_perspective.ToString()), true);
                return;
            }
            if(evaluationUIInput.value.Length > 60)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_forum_evaluation_content_60.ToString()), true);
                return;
            }
            OnAddEidolonEvaluation();
            // The input is cleared right after sending, before the server answers, so the typed
            // text is gone even if the add fails.
            evaluationUIInput.value = string.Empty;
        }

        public void OnAddEidolonEvaluation()
        {
            SocketNetCommand addEvaluationCommand = new SocketNetCommand(NetProtocol.ON_ADD_EIDOLON_EVALUATE, OnAddEvaluateSuccess, OnAddEvaluateFail);
            addEvaluationCommand.SetHost(PlatformMetaData.Instance.slbHost);
            addEvaluationCommand.SetPort(PlatformMetaData.Instance.slbPort);
            addEvaluationCommand.UseSign();
			addEvaluationCommand.AddField("eidolonId", eidolonConfig_.GetId());
			addEvaluationCommand.AddField("playerName", PlayerInfo.GetInstance().GetName());
			// The content is escaped for JavaScript string syntax before it is added as a field.
			addEvaluationCommand.AddField("content", JsonUtility.EscapeJavascriptString(evaluationUIInput.value));
            SocketManager.GetInstance().Send(addEvaluationCommand);
        }

        public void OnAddEvaluateSuccess(JsonValue json)
        {
            // Clearing here keeps OnGetEvaluateSuccess from duplicating rows when it appends the
            // refreshed list.
            comments_.Clear();
            Refresh();
            GetEidolonEvaluateList();
        }

        public void OnAddEvaluateFail(JsonValue json)
        {
            // Every failure reply shows the same localized tip, and the json argument is not read.
            BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_content_incivilization.ToString()), true);
        }

    }
}
