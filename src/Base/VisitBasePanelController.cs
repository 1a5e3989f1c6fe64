/*
 * Drives the panel shown while visiting another player. It binds widgets by name from an
 * LSharpBehavior, fills icon, name, level and experience from VisitManager's visit info, and wires
 * four buttons. Experience shows as a percent and a slider value unless the visited hero is at the
 * global max level; in that case IsMaxLv writes the max-level text and fills the slider. The
 * buttons open two panels from asset bundles, request the target's lineup from the server, or load
 * the main scene.
 */
using UnityEngine;

namespace Base
{
    public class VisitBasePanelController 
    {
        public UISprite visitIconSprite;
        public UILabel visitNameLabel;
        public UILabel visitLvLabel;
        public UILabel visitExpLabel;
        public UISlider visitExpSlider;
        public GameObject visitBottomUI;
        public GameObject visitBottomContainer;
        public GameObject visitMessageBoardObj;
        public GameObject visitRoleObj;
        public GameObject visitEmbattleObj;
        public GameObject visitTPObj;
        VisitInfo visitInfo;
        LSharpBehavior behavior_;

        public VisitBasePanelController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            // Lookups run inside the constructor, so the behavior's hierarchy must already contain
            // every named widget.
            InitStart();
        }

        public void InitStart()
        {
            visitIconSprite = behavior_.GetSprite("Visit_icon_Sprite");
            visitNameLabel = behavior_.GetLabel("Visit_name_Lab");
            visitLvLabel = behavior_.GetLabel("Visit_lv_Lab");
            visitMessageBoardObj = behavior_.GetCtrl("Visit_MessageBoard_Obj");
            visitRoleObj = behavior_.GetCtrl("Visit_Role_Obj");
            visitEmbattleObj = behavior_.GetCtrl("Visit_Embattle_Obj");
            visitTPObj = behavior_.GetCtrl("Visit_TP_Obj");
            visitExpSlider = behavior_.GetSlider("Visit_Exp_Slider");
            visitExpLabel = behavior_.GetLabel("main_exp_slider_label");
            ShowPlayerInfo();
            ShowNavIcon();
        }

        void ShowPlayerInfo()
        {
            // The visit info is read once here and kept for IsMaxLv and GetExpPercent; later
            // changes in VisitManager are not picked up.
            visitInfo = VisitManager.GetInstance().GetVisitInfo();
            visitIconSprite.spriteName = visitInfo.GetIcon().ToString();
            visitNameLabel.text = visitInfo.GetName().ToString();
            visitLvLabel.text = "Lv" + visitInfo.GetVisitHeroInfo().GetLevel().ToString();
            ShowExp();
        }

        void ShowExp()
        {
            if (IsMaxLv())
            {
                return;
            }
            // Two decimals in the current culture: a fraction of 0.4567 shows as 45.67%.
            visitExpLabel.text = (GetExpPercent() * 100).ToString("N2") + "%";
            visitExpSlider.value = GetExpPercent();
        }

        /// <summary>
        /// Besides answering, it writes the max-level text and fills the slider whenever it returns
        /// true.
        /// </summary>
        public bool IsMaxLv()
        {
            if (visitInfo.GetVisitHeroInfo().GetLevel() >= GlobalConfig.GetInstance().GetHeroMaxLv())
            {
                visitExpLabel.text = LanguageManager.GetInstance().GetText("level_has_max_label");
                visitExpSlider.value = 1;
                return true;
            }
            return false;
        }

        public float GetExpPercent()
        {
            // HeroManager turns the visited hero's exp and level into the fraction used by the
            // label and the slider.
            return HeroManager.GetInstance().GetExpPercent(visitInfo.GetVisitHeroInfo().GetExp(), visitInfo.GetVisitHeroInfo().GetLevel());
        }

        void ShowNavIcon()
        {
            // Assigning onClick replaces any earlier click handler on each object instead of
            // adding to it.
            UIEventListener.Get(visitMessageBoardObj).onClick = OnShowMessageBoard;
            UIEventListener.Get(visitRoleObj).onClick = OnShowRole;
            UIEventListener.Get(visitEmbattleObj).onClick = OnShowEmbattle;
            UIEventListener.Get(visitTPObj).onClick = OnTP;
        }

        public void OnShowMessageBoard(GameObject go)
        {
           // Only creates the panel; the returned object is not kept.
           GameObject messageBoard = AssetBundleLoad.Instance.CreateGameObject("message_baoad_panel");
        }

        public void OnShowRole(GameObject go)
        {
            GameObject messageBoard = AssetBundleLoad.Instance.CreateGameObject("VisitRole_Panel");
        }

        public void OnShowEmbattle(GameObject go)//阵容界面
        {
            SocketNetCommand command = new SocketNetCommand(NetProtocol.ON_GET_TARGET_EMBATTLEINFO_REQUEST, OnGetInfoSuccess);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("targetGpId", VisitManager.GetInstance().GetTarGetGpId());
            // Asks for the target's team stored under the arenaDefendTeam key, sending both player
            // ids; the reply goes to OnGetInfoSuccess.
            command.AddField("teamKey", "arenaDefendTeam");
            SocketManager.GetInstance().Send(command);
        }

        void OnGetInfoSuccess(JsonValue jsonData)
        {
            EmbattleManager.GetInstance().ShowEmbattleFromJson(jsonData);
           
        }

        public void OnTP(GameObject go)
        {
            // Leaves the visit by building and initializing a MainScene before handing it to the
            // scene manager.
            MainScene mainScene = new MainScene();
            mainScene.Init();
            HTSceneManager.GetInstance().LoadScene(mainScene); 
        }

        
    }
}
