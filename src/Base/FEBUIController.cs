/*
 * Shows a read-only view of a target team's lineup. Create instantiates the prefab, attaches this
 * controller by type name and passes the target JSON to HandlerEmBattleData. That method fills the
 * slot ids, enemy entries, equipment data and team power. The constructor caches the controls and
 * starts NextFrame. After one frame NextFrame refreshes the labels, and after another it runs
 * InitEmBattle. InitEmBattle builds one icon per enemy, shows the power and builds the 3D team
 * with role handling turned off. The frame waits mean the JSON is stored before anything reads it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class FEBUIController : BaseEmbattle
    {
        protected const string GUI_PATH = "FEBattleUIPanel";
        protected const string PRE_EMBATTLE_ICON = "embattle_icon";
        protected const string ICON_CONTAINER = "container";
        protected const string SCROLL_VEIW = "scrollview";
        protected string[] tips = new string[] { "embattle_tip2" };

        protected const string NATURE_CONTAINER = "eidolon_nature_grid";
        protected const string NATURE_ITEM = "eidolon_nature_item";

        protected LSharpBehavior mBehavior;
        protected UIComponent mRoot;

        protected GameObject mPreRoleItem;
        protected GameObject mPre3DTeamItem;
        protected GameObject mNatureRestrainPos;

        protected UILabel battleVal;

        protected BJLanguageTextPair[] embattleLabs;

        protected NatureRestrainController mNatureRestrainController;

        protected int teamPower;
        protected JsonValue equipData;

        protected FEidolonInfo[] allFEidolonInfo;

        public FEBUIController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();

            mPreRoleItem = mBehavior.GetCtrl(PRE_EMBATTLE_ICON);

            // Two label pairs, title and power caption, which InitData refreshes.
            embattleLabs = new BJLanguageTextPair[2];
            embattleLabs[0] = mBehavior.GetTextPair("stand_title_label");
            embattleLabs[0].key = EmbattleLanguageString.GetInstance().embattle_title;
            embattleLabs[1] = mBehavior.GetTextPair("embattle_prname_label");
            embattleLabs[1].key = EmbattleLanguageString.GetInstance().fighting_capacity;
            battleVal = mBehavior.GetLabel("embattle_val_label");

            mPre3DTeamItem = mBehavior.GetCtrl("embattle_obj");
            mNatureRestrainPos = mBehavior.GetCtrl("embattle_naturerestainpos_go");

            // Fills the containers declared in BaseEmbattle, which RefreshIcons uses to lay out
            // the icons.
            natureItemParent = mBehavior.GetCtrl(NATURE_CONTAINER);
            natureItem = mBehavior.GetCtrl(NATURE_ITEM);

            iconContainer = mBehavior.GetGrid(ICON_CONTAINER);
            scrollView = mBehavior.GetCtrl(SCROLL_VEIW).GetComponent<UIScrollView>();
            GameObject closeCtrl = mBehavior.GetCtrl("stand_close");
            UIEventListener.Get(closeCtrl).onClick = OnClose;

            mNatureRestrainController = NatureRestrainController.Create(mNatureRestrainPos);

            // The first yield pushes InitData and InitEmBattle past this frame, so they run after
            // Create has called HandlerEmBattleData.
            mBehavior.StartCoroutine(NextFrame());
        }

        public static FEBUIController Create(JsonValue targetData)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            go.name = GUI_PATH;
            BaseBehavior.Create(go, "Base.FEBUIController");
            FEBUIController controller = BaseBehavior.GetControllerObj<FEBUIController>(go);
            controller.HandlerEmBattleData(targetData);
            return controller;
        }

        public void HandlerEmBattleData(JsonValue json)
        {
            JsonValue jsonEmbattle = json.Get("targetTeam");
            int len = jsonEmbattle.GetLength();
            // Slot ids are kept in JSON order and later passed to the 3D team refresh.
            mRetEmbattles = new int[len];
            for (int i = 0; i < len; ++i)
            {
                mRetEmbattles[i] = jsonEmbattle.Get(i).GetInt();
            }

            JsonValue enemyData = json.Get("enemyInfo");
            if (enemyData != null)
            {
                len = enemyData.GetLength();
                if (len > 0)
                {
                    allFEidolonInfo = new FEidolonInfo[len];
                    for (int i = 0; i < len; ++i)
                    {
                        allFEidolonInfo[i] = new FEidolonInfo(enemyData.Get(i));
                        // When several enemies carry equipment, the last non-null one wins; only a
                        // single equipData reaches the 3D view.
                        if (!allFEidolonInfo[i].equipData.IsNull())
                            equipData = allFEidolonInfo[i].equipData;
                    }
                }
            }

            // The server-reported power; RefreshFihgtCapacityInfo shows it when it is positive.
            teamPower = json.Get("targetInfo").Get("battleCombat").GetInt();
        }

        protected override void InitData()
        {
            for (int i = 0; i < embattleLabs.Length; ++i)
            {
                embattleLabs[i].Refresh();
            }
        }

        protected override void RefreshIcons()
        {
            iconContainer.Reposition();
            scrollView.ResetPosition();
        }

        private IEnumerator NextFrame()
        {
            yield return 0;
            InitData();
            yield return 0;
            mBehavior.StartCoroutine(InitEmBattle());
        }
        
        protected virtual IEnumerator InitEmBattle()
        {
            InitAllEidolonList();
            yield return 0;
            RefreshFihgtCapacityInfo(teamPower);
            yield return mBehavior.StartCoroutine(NextAnim());
        }

        protected void InitAllEidolonList()
        {
            // A missing enemy list gives zero icons, but RefreshIcons still runs.
            int count = allFEidolonInfo == null ? 0 : allFEidolonInfo.Length;
            mAllIconCtrls = new EmbattleIconCtrl[count];
            for (int i = 0; i < count; ++i)
            {
                FEidolonInfo feiInfo = allFEidolonInfo[i];
                int charactorId = feiInfo.charactorId;
                mAllIconCtrls[i] = EmbattleIconCtrl.Create(mPreRoleItem, iconContainer.gameObject, charactorId, 
                    feiInfo.level, feiInfo.star, feiInfo.level, i);
                // Builds a sort name. With max level 100, level 85, max star 6, star 4, nature 2
                // and id 1001, the name is "0150221001". Ascending names therefore put higher
                // level first, then higher star.
                mAllIconCtrls[i].SetName(string.Format("{0:000}{1:00}{2}{3}", GlobalConfig.GetInstance().GetEidolonMaxLevel() - feiInfo.level, 
                    GlobalConfig.GetInstance().GetEidolonMaxStar() - feiInfo.star, feiInfo.nature, charactorId));
                SetIconState(mAllIconCtrls[i], true);
            }

            RefreshIcons();
        }

        public void RefreshFihgtCapacityInfo(int power = -1)
        {
            // A zero or negative power falls back to GetSelfTeamPower.
            power = power > 0 ? power : GetSelfTeamPower();
            teamPower = power;
            battleVal.text = power.ToString();
        }

        protected IEnumerator NextAnim()
        {
            int renderQueue = mRoot.GetPanel().drawCalls[0].renderQueue;
            mHandler3DCtrl = Embattle3DController.Create(mPre3DTeamItem);
            mHandler3DCtrl.InitHeroEquip(equipData);
            mHandler3DCtrl.SetCanHandlerRole(false);
            // Waits until the 3D team is built before recording the UI.
            yield return mBehavior.StartCoroutine(mHandler3DCtrl.RefreshTeam(mRetEmbattles));
            mBehavior.RecordUI(mBehavior.transform, true);
        }

        protected void OnClose(GameObject go)
        {
            mRoot.End();
        }

        protected void SetIconState(BaseEmbattleIconCtrl ctrl, bool isUp)
        {
            EmbattleIconCtrl iconCtrl = ctrl as EmbattleIconCtrl;
            // The first character of the icon name becomes a state flag: '0' for up, '1' for down.
            char state = isUp ? '0' : '1';
            string iconName = ctrl.GetName();
            // Substring(1) throws if the name is empty.
            iconName = string.Format("{0}{1}", state, iconName.Substring(1));
            iconCtrl.SetName(iconName);
            iconCtrl.SetIconState(isUp);
        }

        protected class FEidolonInfo
        {
            public int charactorId;
            public int star;
            public int level;
            public int nature;
            public JsonValue equipData;

            public FEidolonInfo(JsonValue data)
            {
                charactorId = data.Get("charactorId").GetInt();
                star = data.Get("star").GetInt();
                level = data.Get("level").GetInt();
                nature = data.Get("nature").GetInt();
                // Kept as a raw node; HandlerEmBattleData checks IsNull before using it.
                equipData = data.Get("equipmentIds");
            }
        }
    }
}
