/*
 * Drives the guild creation panel. Create loads the panel prefab and gets the controller, whose
 * constructor binds labels, the name input and the create button. Create then calls Init, which
 * fills texts from the language and guild config and builds one selectable icon item for each
 * sprite in the logo atlas. Icon clicks store the chosen id in curCheckIconId.
 * OnCreateGuildBtnDown checks the name and the count of item 1002, then sends the name and id to
 * the server. The reply goes to OnCreateGuild, which swaps to the main guild panel, or to
 * OnCreateGuildFail, which maps the status code to a tip.
 */
using UnityEngine;

namespace Base
{
    public class GuildCreatePanelController
    {
        private const string GUI_PATH = "GuildCreatePanel";
        private LSharpBehavior mBehavior;
        private UIComponent mRoot;
        private GameObject mGameObject;
        /// <summary>
        /// Icon id sent as "logo". It starts at 1, so an atlas sprite named "1" is pre-selected in
        /// Init, and afterwards it changes only through OnClickItem.
        /// </summary>
        private int curCheckIconId = 1;

        BJLanguageTextPair guildNameLabel;
        BJLanguageTextPair guildCreateLabel;
        BJLanguageTextPair guildCostLabel;

        UIInput input;
        UILabel guildCostNumLabel;

        UILabel mCreateGuildTitle;
        UILabel mLogoTitleLabel;
        UILabel mGuildTitleCost;


        GameObject iconPreItem;
        UIGrid container;
        GuildIconItemController curCheckIconItem;
        GameObject mCreateBtn;

        public GuildCreatePanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            guildCreateLabel = mBehavior.GetTextPair("create_guild_label");
            guildNameLabel = mBehavior.GetTextPair("guild_input_name_tip");
            guildCostLabel = mBehavior.GetTextPair("guild_title_cost");
            guildCostNumLabel = mBehavior.GetLabel("guild_cost_num_label");
            input = mBehavior.GetUIInput("guild_nameinput_input");
            iconPreItem = mBehavior.GetCtrl("guild_logo_item");
            container = mBehavior.GetCtrl("guild_logo_item_grid").GetComponent<UIGrid>();
            mCreateBtn = mBehavior.GetCtrl("guild_create_btn");
            // Its UISprite's atlas supplies the list of available guild logos read in Init.
            mGameObject = mBehavior.GetCtrl("guild_item_logo_icon");

            mCreateGuildTitle = mBehavior.GetLabel("create_guild_title");
            mLogoTitleLabel = mBehavior.GetLabel("logo_title_label");
            mGuildTitleCost = mBehavior.GetLabel("guild_title_cost");

            // Re-applies the global character limit to the name field on every edit.
            EventDelegate.Add(input.onChange, SetCharacterLimit);
            UIEventListener.Get(mCreateBtn).onClick = OnCreateGuildBtnDown;
        }
        /// <summary>
        /// The constructor runs inside GetControllerObj and only binds references, so Init must run
        /// afterwards to fill the texts and build the icon grid.
        /// </summary>
        public static GuildCreatePanelController Create()
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            GuildCreatePanelController gpc = BaseBehavior.GetControllerObj<GuildCreatePanelController>(go);
            gpc.Init();
            return gpc;
        }

        void SetCharacterLimit()
        {
            GlobalConfig.GetInstance().SetCharacterLimit(input);
        }

        private void Init()
        {
            mCreateGuildTitle.text = LanguageManager.GetInstance().GetText("create_guild_title");
            mLogoTitleLabel.text = LanguageManager.GetInstance().GetText("logo_title_label");
            mGuildTitleCost.text = LanguageManager.GetInstance().GetText("eidolon_rune_cost_label");
            guildCostNumLabel.text = GuildManager.GetInstance().GetGuildConfig().guildCreateCostNum.ToString();
            // Fills the name hint's two placeholders with the configured minimum and maximum name
            // lengths.
            guildNameLabel.Refresh(GuildManager.GetInstance().GetGuildConfig().guildNameMinLength.ToString(), GuildManager.GetInstance().GetGuildConfig().guildNameMaxLength.ToString());
            guildCreateLabel.Refresh();
            // Hides the template; the visible icons are copies made from it in the loop below.
            iconPreItem.SetActive(false);

            UISprite s = mGameObject.GetComponent<UISprite>();
            BetterList<string> bl = s.atlas.GetListOfSprites();
            string[] array = bl.ToArray();

            // Every sprite name in the atlas must parse as an integer icon id, since int.Parse
            // throws on any other name. For example, sprites "1", "2" and "3" give three items,
            // and "1" starts selected.
            for (int i = 0; i < array.Length; i++)
            {
                GuildIconItemController item = GuildIconItemController.Create(container.gameObject, iconPreItem, int.Parse(array[i]));
                if (curCheckIconId == int.Parse(array[i]))
                {
                    item.SetStartSelectToggle();
                }
                item.SetClickCallBack(OnClickItem);
            }
        }

        /// <summary>
        /// Click callback for the icon items. It resolves the item's controller and records its
        /// iconId; a null object or a missing controller leaves the selection unchanged.
        /// </summary>
        protected void OnClickItem(GameObject obj)
        {
            if (obj != null)
            {
                GuildIconItemController item = BaseBehavior.GetControllerObj<GuildIconItemController>(obj);
                if (item != null)
                {
                    curCheckIconId = item.iconId;
                }
            }
        }

        private void OnCreateGuildBtnDown(GameObject go)
        {
            //check name;
            int curLength = CheckStringAndGetLength(input.value);
            // -1 means the name contains '#' or a space. The length itself is not compared with
            // the configured bounds here, so a wrong length surfaces only as the server's
            // GUILD_NAME_LENGTH_NOT_FIT reply.
            if (curLength == -1)
            {
                //toShow can't input;
                WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_guild_name_format_error), true);
                return;
            }
            // An empty name passes the character scan with length 0, so it is rejected here with
            // the length tip.
            if (input.value == string.Empty)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText(GuildLanguageString.GetInstance().tip_name_length_not_fit), true);
                return;
            }
            int costNum = GuildManager.GetInstance().GetGuildConfig().guildCreateCostNum;
            // Compares the configured creation cost with the knapsack count of item 1002. For
            // example, a cost of 500 against 300 held opens the not-enough dialog and sends
            // nothing.
            int currentNum = KnapsackManager.GetInstance().GetItem(1002).GetNum();
            if (costNum > currentNum)
            {
                TalraTo.ConfirmDlg.CreateInfo(LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackNotEnoughTip(1002, true)));
                return;
            }

            // Sends the typed name, the selected logo id and the localized default notice as the
            // description. The reply is routed to OnCreateGuild or OnCreateGuildFail.
            GuildNetCommand netCmd = new GuildNetCommand(mBehavior, (short)GuildNetCommand.MsgId.SET_CREATE_GUILD, OnCreateGuild, OnCreateGuildFail);
            NetCommand cmd = netCmd.GetCommand();
            cmd.AddField("name", input.value); ;
            cmd.AddField("logo", curCheckIconId);
            cmd.AddField("des", LanguageManager.GetInstance().GetText("guild_default_notice_text"));
            netCmd.SendCommand();
        }

        /// <summary>
        /// Applies the currency changes in the reply and stores the new guild info. It then closes
        /// all guild panels tracked by GuildUIManager, opens the main guild panel and ends this
        /// panel.
        /// </summary>
        private void OnCreateGuild(JsonValue json)
        {
            RewardManager.GetInstance().ProcessCurrency(json, true, false);
            GuildManager.GetInstance().OnGetGuildInfoSuccess(json);
            GuildUIManager.GetInstance().DestoryAllPanel();
            GuildMainPanelController.Create();
            mRoot.End();
        }

        private void OnCreateGuildFail(JsonValue json)
        {
            int errorId = json.Get("sc").GetInt();
            // The generic failure text stays unless "sc" matches one of the specific codes below.
            string text = GuildLanguageString.GetInstance().tip_create_guild_fail;
            if (errorId == NetStatusCode.GUILD_NAME_HAVE_RISKWORD)   //名字是非法敏感词组成的
            {
                text = GuildLanguageString.GetInstance().tip_guild_name_contain_sensitive_word;
            }
            else if (errorId == NetStatusCode.GUILD_DESC_HAVE_RISKWORD)  //描述是非法敏感词组成的
            {
                text = GuildLanguageString.GetInstance().tip_guild_desc_contain_sensitive_word;
            }
            else if (errorId == NetStatusCode.GUILD_ALREADY_JOIN_OTHER_GUILD) //已经存在公会，不能重复创建
            {
                text = GuildLanguageString.GetInstance().tip_you_already_join_guild;
            }
            else if (errorId == NetStatusCode.GUILD_NAME_EXIST)  //名字重复
            {
                text = GuildLanguageString.GetInstance().tip_guild_name_repeat;
            }
            else if (errorId == NetStatusCode.GUILD_NAME_LENGTH_NOT_FIT)// 名字字符数不对
            {
                text = GuildLanguageString.GetInstance().tip_name_length_not_fit;
            }

            WeakTipController.Create(LanguageManager.GetInstance().GetText(text), true);
        }

        /// <summary>
        /// Returns -1 at the first '#' or space; otherwise it returns the number of UTF-16 chars,
        /// which is 0 for an empty string.
        /// </summary>
        private int CheckStringAndGetLength(string value)
        {
            char[] chars = value.ToCharArray();
            for (int i = 0; i < chars.Length; ++i)
            {
                if (chars[i] == '#' || chars[i] == ' ')
                {
                    return -1;
                }
            }
            return chars.Length;
        }

        private bool IsChineseCharactor(char c)
        {
            if (c <= '\x9fbb' && c >= '\x4e00')
            {
                return true;
            }
            return false;
        }
    }
}
