/*
 * Drives one forum comment row. InitModle finds the row's labels, buttons and sprites through
 * behavior_ and binds the two buttons to click handlers. Init stores the official flag, the owning
 * forum controller and the row index, then Refresh fills the text, the counts, id_ and opType_
 * from the comment JSON. A click records 1 for praise or 0 for tread, and Execute sends a vote
 * only while opType_ is "-1"; otherwise it shows an already-voted tip. The server reply reaches
 * OnAddSuccess, which updates the row and passes the new comment back to the forum controller.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace Base
{
    public class EidolonForumEvaluateItemBaseController
    {
        public UILabel name;
        public UILabel content;
        public GameObject praiseBtn;
        public GameObject treadBtn;

        public UILabel positiveCount;
        public UILabel negativeCount;

        public UISprite praiseSprite;
        public UISprite treadSprite;

        const string zandianji_ = "icon_ping_good";
        const string zanchangtai_ = "icon_ping_bad";

        /// <summary>
        /// Comment id from the JSON, sent back as the "id" field of the vote request.
        /// </summary>
        string id_;
        /// <summary>
        /// Server vote state as text: Execute lets a vote through only for "-1", and the tip
        /// methods branch on "1" and "0".
        /// </summary>
        string opType_;

        int positiveCount_;
        int negativeCount_;

        /// <summary>
        /// Set by the click handlers just before Execute: 1 for praise, 0 for tread; passed on as
        /// isPositive.
        /// </summary>
        int opTypePraiseOrTread_;

        SpriteForumController spriteForum_;

        /// <summary>
        /// Passed with the updated comment to spriteForum_.SetAddSuccess in OnAddSuccess.
        /// </summary>
        int realIndex_;

        bool isOfficial_;

        protected LSharpBehavior behavior_;

        public EidolonForumEvaluateItemBaseController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }
        /// <summary>
        /// Leaves behavior_ null; the derived class's constructor reaches this one and then assigns
        /// behavior_ itself, which InitModle needs.
        /// </summary>
        public EidolonForumEvaluateItemBaseController()
        {
        }

        public void InitModle()
        {
            name = behavior_.GetLabel("ef_evaluation_name_label");
            content = behavior_.GetLabel("ef_evaluation_evaluation_label");
            praiseBtn = behavior_.GetCtrl("ef_praise_btn");
            treadBtn = behavior_.GetCtrl("ef_tread_btn");
            positiveCount = behavior_.GetLabel("ef_praise_num_label");
            negativeCount = behavior_.GetLabel("ef_tread_num_label");
            praiseSprite = behavior_.GetSprite("ef_praise_sprite");
            treadSprite = behavior_.GetSprite("ef_tread_sprite");

            UIEventListener.Get(praiseBtn).onClick = OnClickPraise;
            UIEventListener.Get(treadBtn).onClick = OnClickTread;
        }

        /// <summary>
        /// InitModle runs first because Refresh writes into the labels it looks up; Init must come
        /// before any click, since the handlers read id_, opType_ and isOfficial_.
        /// </summary>
        public void Init(JsonValue json, bool isOfficial, SpriteForumController spriteForum, int realIndex)
        {
            InitModle();
            isOfficial_ = isOfficial;
            spriteForum_ = spriteForum;
            realIndex_ = realIndex;
            Refresh(json);
        }

        void Refresh(JsonValue json)
        {
            // Official comments carry language keys in content and playerName, resolved through
            // LanguageManager; player comments show their own text, with content unescaped from
            // JavaScript escaping.
            if (isOfficial_)
            {
                content.text = string.Format(LanguageManager.GetInstance().GetText(json.Get("content").ToString()));
                name.text = string.Format(LanguageManager.GetInstance().GetText(json.Get("playerName").ToString()));
            }
            else
            {
                content.text = JsonUtility.UnEscapeJavascriptString(json.Get("content").ToString());
                name.text = json.Get("playerName").ToString();
            }
            content.alpha = 0.7f;
            positiveCount.text = json.Get("positiveCount").ToString();
            negativeCount.text = json.Get("negativeCount").ToString();
            id_ = json.Get("id").ToString();
            opType_ = json.Get("opType").ToString();
            RefreshColor();
        }

        public void OnClickPraise(GameObject go)
        {
            opTypePraiseOrTread_ = 1;
            Execute();
        }

        public void OnClickTread(GameObject go)
        {
            opTypePraiseOrTread_ = 0;
            Execute();
        }

        /// <summary>
        /// Example: opType_ "-1" and a praise click send a request with isPositive 1; opType_ "1"
        /// sends nothing and shows the already-praised tip.
        /// </summary>
        void Execute()
        {
            if (opType_ == "-1")
            {
                OnClickPraiseOrClickTread(opTypePraiseOrTread_);
            }
            else
            {
                Prompt();
            }
        }

        public void OnClickPraiseOrClickTread(int isPositive)
        {
            // The reply is delivered to OnAddSuccess; the request goes to the platform's slb host
            // and port, is signed, and carries the last login server's id as areaId.
            SocketNetCommand netCommand = new SocketNetCommand(503, new SystemDelegate.NetDelegate(OnAddSuccess));
            netCommand.SetHost(PlatformMetaData.Instance.slbHost);
            netCommand.SetPort(PlatformMetaData.Instance.slbPort);
            netCommand.UseSign();
            netCommand.AddField("areaId", SessionManager.GetInstance().GetLastLoginServer().GetID());
            netCommand.AddField("id", id_);
            int tempWay = 0;
            if (isOfficial_)
            {
                tempWay = 1;
            }
            netCommand.AddField("commentType", tempWay);                 //是否是官方评论  官方 1 玩家 0
            netCommand.AddField("isPositive", isPositive);               //评价类型   1 赞   0 踩
            SocketManager.GetInstance().Send(netCommand);
        }

        /// <summary>
        /// opType_ is replaced before SuccessPrompt runs, so the tip reflects the vote the server
        /// just recorded.
        /// </summary>
        public void OnAddSuccess(JsonValue json)
        {
            JsonValue content = json.Get("comment");
            positiveCount.text = content.Get("positiveCount").ToString();
            negativeCount.text = content.Get("negativeCount").ToString();
            opType_ = content.Get("opType").ToString();
            RefreshColor();
            SuccessPrompt();
            spriteForum_.SetAddSuccess(realIndex_, content, isOfficial_);
        }

        void RefreshColor()
        {
            praiseSprite.spriteName = zandianji_;
            treadSprite.spriteName = zanchangtai_;
        }

        /// <summary>
        /// Only "1" and "0" produce a tip; any other value shows nothing.
        /// </summary>
        void SuccessPrompt()
        {
            if (opType_ == "1")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_forum_praise_add_count.ToString()), true);
            }
            else if (opType_ == "0")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_forum_tread_add_count.ToString()), true);
            }
        }

        /// <summary>
        /// Every value other than "1" falls to the tread tip.
        /// </summary>
        void Prompt()
        {
            if (opType_ == "1")
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_forum_hasbeen_praise.ToString()), true);
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText(LanguageEidolonKeys.eidolon_forum_hasbeen_tread.ToString()), true);

            }
        }
    }
}
