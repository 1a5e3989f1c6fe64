/*
 * Runs the role creation screen: one selectable icon per hero config, the chosen hero's model,
 * description and starting fashions, and the profile creation request. mCurChoseRoleId starts at 1
 * and is changed only by RefreshRoleInfo, which the icons call through their refresh delegate.
 * OnCreate checks the role and the name before OnProfileCreated sends them. On success the main
 * scene loads. If the server reports that the player already exists, a dialog leads to a login,
 * and a reply saying the player exists is handled as a creation success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
namespace Base
{
    public class ProfileCreateController
    {
        private const string HERO_CONFIG = "GameConfigHero";
        LSharpBehavior mBehavior;

        const string GUI_PATH = "ProfileCreatePanel";

        UIComponent mRoot;
        UIInput nameUIInput;
        private UIGrid choseContainer;
        private UILabel choseRoleTitle;
        private GameObject preRoleIconItem;
        private UILabel createRoleText;
        private UILabel roleDescTitle;
        private UILabel roleDesc;
        private GameObject modelParent;
        private GameObject closeBtn;
        private GameObject randomBtn;
        private GameObject createRoleBtn;

        /// <summary>
        /// Role on show, sent as both icon and heroId. OnCreate rejects 0.
        /// </summary>
        private int mCurChoseRoleId = 1;
        /// <summary>
        /// Filled by ShowLight with renderers, and never cleared in this class.
        /// </summary>
        private List<Renderer> shaderList = new List<Renderer>();
        /// <summary>
        /// Looks up every control by name and then calls Init, so the controller is ready as soon
        /// as it is constructed.
        /// </summary>
        public ProfileCreateController(LSharpBehavior behaviour)
        {
            mBehavior = behaviour;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            nameUIInput = mBehavior.GetUIInput("name_input");

            choseContainer = mBehavior.GetGrid("role_grid");
            choseRoleTitle = mBehavior.GetLabel("role_chose_label");
            preRoleIconItem = mBehavior.GetCtrl("role_job_icon_item");
            createRoleText = mBehavior.GetLabel("create_role_btn_label");
            roleDescTitle = mBehavior.GetLabel("role_introduce_title");
            roleDesc = mBehavior.GetLabel("role_introduce_desc");
            modelParent = mBehavior.GetCtrl("model_parent");
            closeBtn = mBehavior.GetCtrl("close_btn");
            randomBtn = mBehavior.GetCtrl("random_btn");
            createRoleBtn = mBehavior.GetCtrl("create_role_btn");
            Init();
        }

        /// <summary>
        /// Instantiates the panel prefab and returns the controller that
        /// BaseBehavior.GetControllerObj gives for it.
        /// </summary>
        public static ProfileCreateController Create()
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            ProfileCreateController ctrl = BaseBehavior.GetControllerObj<ProfileCreateController>(panelObj);
            return ctrl;
        }

        /// <summary>
        /// Hides the icon template before LoadHeroConfig clones it. Then shows role 1, wires the
        /// buttons, and registers OnResume under this object's instance id.
        /// </summary>
        public void Init()
        {
            UIManager.GetInstance().currentZ_ = -2000;
            nameUIInput.label.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_nick_name.ToString());
            preRoleIconItem.SetActive(false);
            RefreshText();
            LoadHeroConfig();
            RefreshRoleInfo(mCurChoseRoleId);
            UIEventListener.Get(closeBtn).onClick = OnClose;
            UIEventListener.Get(randomBtn).onClick = OnClickRandomName;
            UIEventListener.Get(createRoleBtn).onClick = OnCreate;
            mRoot.AddEventListener("OnResume", OnResume, mBehavior.gameObject.GetInstanceID().ToString());

            StatManager.GetInstance().OnSDKEvent("enter_create_user");
        }

        /// <summary>
        /// Re-enables the box collider on every icon in the grid, skipping children that have none.
        /// </summary>
        void OnResume(GameObject go)
        {
            for (int i = 0; i < choseContainer.transform.childCount; i++)
            {
                BoxCollider boxCol = choseContainer.transform.GetChild(i).GetComponent<BoxCollider>();
                if (boxCol)
                {
                    boxCol.enabled = true;
                }
            }
        }

        void OnClickRandomName(GameObject go)
        {
            nameUIInput.value = LanguageManager.GetInstance().GetRandomName();
        }

        public void RefreshText()
        {
            choseRoleTitle.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_role_chose.ToString());
            createRoleText.text = LanguageManager.GetInstance().GetText("create_create_role");
            roleDescTitle.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.title_role_desc.ToString());
        }

        /// <summary>
        /// Clones the template once per hero map entry, and each item calls RefreshRoleInfo with
        /// its id when clicked. Reposition runs after all items are added.
        /// </summary>
        private void LoadHeroConfig()
        {
            foreach (KeyValuePair<int, HeroConfig> pair in HeroManager.GetInstance().GetHeroMap())
            {
                GameObject item = NGUITools.AddChild(choseContainer.gameObject, preRoleIconItem);
                item.SetActive(true); 
                RoleChangeItemController itemC = BaseBehavior.GetControllerObj<RoleChangeItemController>(item);
                itemC.Init(pair.Key);
                itemC.SetRefreshDel(RefreshRoleInfo);
            }
            choseContainer.Reposition();
        }

        /// <summary>
        /// Rebuilds the model for roleId. Role 1 gets a parent scale of 270 and every other id gets
        /// 260. The config list is read on every call: entries with charactorId 1 or 2 add their
        /// fashions to that role's list, and other ids are skipped. Any role other than 1 and 2
        /// therefore loads with no fashions.
        /// </summary>
        public void RefreshRoleInfo(int roleId)
        {
            if (roleId == 1)
            {
                modelParent.transform.localScale = new Vector3(270, 270, 270);
            }
            else
            {
                modelParent.transform.localScale = new Vector3(260, 260, 260);
            }
            JsonValue jsonlv = GlobalConfig.GetInstance().GetCreateCharaterEquipsSuitId();

            List<int> zhanshiList = new List<int>();
            List<int> ccList = new List<int>();

            for (int i = 0; i < jsonlv.GetLength(); i++)
            {
                if (jsonlv.Get(i).Get("charactorId").GetInt() == 1)
                {
                    JsonValue fashions = jsonlv.Get(i).Get("fashions");
                    for (int j = 0; j < fashions.GetLength(); j++)
                    {
                        BJDebug.LogCG("---------------------" + fashions.Get(j).GetInt());
                        zhanshiList.Add(fashions.Get(j).GetInt());
                    }
                }
                else if (jsonlv.Get(i).Get("charactorId").GetInt() == 2)
                {
                    JsonValue fashions = jsonlv.Get(i).Get("fashions");
                    for (int k = 0; k < fashions.GetLength(); k++)
                    {
                        BJDebug.LogCG("---------------------" + fashions.Get(k).GetInt());
                        ccList.Add(fashions.Get(k).GetInt());
                    }
                }
            }
            // Stored here, so clicking any icon changes the role that OnCreate will send.
            mCurChoseRoleId = roleId;
            string descLan = HeroManager.GetInstance().GetHeroConfigById(roleId).GetDesc();
            roleDesc.text = LanguageManager.GetInstance().GetText(descLan);
            // Removes the previous model so only one hero sits under modelParent.
            BJUtility.PurgeChildren(modelParent, false, false);
            List<int> fashionList = new List<int>();
            if (mCurChoseRoleId == 1)
            {
                fashionList = zhanshiList;
            }
            else if (mCurChoseRoleId == 2)
            {
                fashionList = ccList;
            }

            GameObject heroObj = CharactorFactory.GetInstance().LoadHero(mCurChoseRoleId, fashionList, modelParent).gameObject;
            // Plays the victory animation, then swaps in the profile material with the player in
            // battle shader.
            CharactorFactory.GetInstance().AdaptToUIShowOnlyAnim(heroObj, true, TBBattleAnimTrigger.victory);
            Shader shader = Shader.Find("player/player in battle");
            Material material = AssetBundleLoad.Instance.LoadObject<Material>("new_profile_charactor", ".mat");
            MaterialReplaceByShader.CreateMatToReplaced(heroObj, shader, material);
            // Role 2 is tilted 5 degrees about x after it loads.
            if (roleId == 2)
            {
                heroObj.transform.localRotation = Quaternion.Euler(5, 0, 0);
            }
        }

        /// <summary>
        /// Checks, in order, that a role is chosen, the name is not empty, and the name has no '#'.
        /// Each failure shows a tip and sends nothing.
        /// </summary>
        void OnCreate(GameObject go)
        {
            if (mCurChoseRoleId == 0)
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("net_unknow_error"), true);
                return;
            }

            if (!string.IsNullOrEmpty(nameUIInput.value))
            {
                int nameLength = CheckStringAndGetLength(nameUIInput.value);
                if (nameLength == -1)
                {
                    BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("player_name_format_tip"), true);
                    return;
                }
                else
                {
                    OnProfileCreated();
                }
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(String.Format(LanguageManager.GetInstance().GetText("nick_name_null")), true);
            }

        }

        /// <summary>
        /// Builds the creation request from the session's login data, the escaped name and the
        /// chosen role. On the Indonesia UC platform, UnAddChannel is called and the channel field
        /// is set to Indonesia_uc instead.
        /// </summary>
        public void OnProfileCreated()
        {
            SocketNetCommand cmd = new SocketNetCommand(
                NetProtocol.ON_PROFILE_CREATED, OnCreatedSuccess, OnCreatedFail);
            cmd.AddField("name", GetEscapeName(nameUIInput.value));
            cmd.UnAddGID();
            cmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
            cmd.AddField("accountType", SessionManager.GetInstance().GetAccountType());
            cmd.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
            cmd.AddField("icon", mCurChoseRoleId);
            cmd.AddField("heroId", mCurChoseRoleId);
            if (PlatformMetaData.Instance.isIndonesiaUC)
            {
                cmd.UnAddChannel();
                cmd.AddField("channel", "Indonesia_uc");
            }
            SocketManager.GetInstance().Send(cmd);
        }

        /// <summary>
        /// Clears the guide flags and records createdAt in both the session and the player info. It
        /// then broadcasts the profile, logs the stats and loads the main scene. LoginOver also
        /// calls this, so the login reply must carry createdAt and gameProfile too.
        /// </summary>
        public void OnCreatedSuccess(JsonValue json)
        {
            GuideManager.Instance.isJumpGuideBattle = false;
            GuideManager.Instance.SetIsGuiding(false);
            SessionManager.GetInstance().SetCreateTime(json.Get("createdAt").GetLong());
            PlayerInfo.GetInstance().SetCreateTime(json.Get("createdAt").GetLong());
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("fetch_player_info", json.Get("gameProfile"));
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("Activity_Manager_First_pay", json);
            EventNotificationCenter.GetInstance().Broadcast<JsonValue>("main_task_value_update", json.Get("gameProfile"));
            StatManager.GetInstance().OnStat(StatType.LoginServer, null);
            StatManager.GetInstance().OnStat(StatType.LoginGame, null);
            StatManager.GetInstance().OnStat(StatType.CreateRole, null);
            MainScene main = new MainScene(true);
            main.Init();
            HTSceneManager.GetInstance().LoadScene(main);
            SessionManager.GetInstance().SendCreateRoleToServer();
            StatManager.GetInstance().OnStat(StatType.RoleLevelUp, null);
        }

        /// <summary>
        /// An existing player gets a dialog whose confirm logs in instead. Any other status shows
        /// the text under global_error_ plus the status code, for example global_error_5 for code
        /// 5.
        /// </summary>
        public void OnCreatedFail(JsonValue json)
        {
            if (json.Get("sc").GetInt() == NetStatusCode.CREATE_PLAYER_EXISTS)
            {
                BasicWidgetFactory.GetInstance().CreateInfoDlg(OnConfirmDlg, LanguageManager.GetInstance().GetText("have_registered_successfully"));
            }
            else
            {
                BasicWidgetFactory.GetInstance().CreateWeakTip(LanguageManager.GetInstance().GetText("global_error_" + json.Get("sc").GetString()), true);
            }
        }

        /// <summary>
        /// Logs in with the same account type, login id and server that the creation request used.
        /// </summary>
        void OnConfirmDlg(GameObject go)
        {
            SocketNetCommand loginCmd = new SocketNetCommand(NetProtocol.ON_LOGIN, LoginOver);
            loginCmd.UnAddGID();
            loginCmd.AddField("accountType", SessionManager.GetInstance().GetAccountType()); 
            loginCmd.AddField("loginId", SessionManager.GetInstance().GetLoginId());
            loginCmd.AddField("areaId", SessionManager.GetInstance().GetCurrentServerId());
            loginCmd.AddField("isUpdateMac", 1);
            SocketManager.GetInstance().Send(loginCmd);
        }

        /// <summary>
        /// Only an exist value of 1 continues into the main scene. Any other value leaves the
        /// screen as it is.
        /// </summary>
        void LoginOver(JsonValue jsonData)
        {
            int exist = jsonData.Get("exist").GetInt();
            if (exist == 1)
            {
                OnCreatedSuccess(jsonData);
            }
        }

        private string GetEscapeName(string name)
        {
            return BJUtility.EscapeSpecialString(name);
        }

        void OnClose(GameObject go)
        {
            mRoot.End();
        }

        /// <summary>
        /// Returns -1 if the name contains '#', otherwise its length in chars. OnCreate only tests
        /// for -1.
        /// </summary>
        private int CheckStringAndGetLength(string value)
        {
            char[] arr = value.ToCharArray();
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] == '#')
                {
                    return -1;
                }
            }
            return arr.Length;
        }

        /// <summary>
        /// True for a char code from 19968 to 40891 inclusive.
        /// </summary>
        private bool IsChineseCharactor(char c)
        {
            if ((c <= 40891) && (c >= 19968))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks only names of 7 or more chars. Chars with codes 19968 to 40891 weigh 2 and all
        /// others weigh 1. The value is cut at the last char that keeps the running total within
        /// characterLimit. For example, with a limit of 12 and seven weight-2 chars, the seventh
        /// char brings the total to 14, so the value becomes the first six. A name that never
        /// exceeds the limit is left unchanged.
        /// </summary>
        public void SetCharacterLimit()
        {
            int nameCount = 0;
            string reValue = string.Empty;
            if (nameUIInput.value.Length >= 7)
            {
                foreach (char value in nameUIInput.value)
                {
                    if ((value <= 40891) && (value >= 19968))
                    {
                        nameCount += 2;
                    }
                    else
                    {
                        nameCount += 1;
                    }
                    if (nameCount <= nameUIInput.characterLimit)
                        reValue += value;
                    else
                    {
                        nameUIInput.value = reValue;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Walks obj and all its descendants depth first, adding each renderer found to shaderList.
        /// </summary>
        private void ShowLight(Transform obj)
        {
            if (obj.GetComponent<Renderer>() != null)
            {
                shaderList.Add(obj.GetComponent<Renderer>());
            }
            for (int i = 0; i < obj.childCount; i++)
            {
                ShowLight(obj.GetChild(i));
            }
        }
    }
}
