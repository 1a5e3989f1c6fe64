/*
 * Runs the head-icon picker panel. The constructor caches widgets, hides the table and asks the
 * server for the player's unlocked icons. Only when that reply arrives does InitIcon read the icon
 * config and build one cell per entry into the basic, social or special grid. Cells share this
 * controller's owned-icon list and selected id: a click stores the id here, and the head button
 * sends a change request that on success updates PlayerInfo and closes the panel. On failure the
 * request calls onNotify, which the cells assign.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Base
{
    public class ModifyHeadIconController 
    {
        private const string ICON_CONFIG_PATH = "GameConfigPlayerIcon";

        public GameObject headTable_;

        public GameObject basicContainer_;

        public GameObject eidolonContainer_;

        public GameObject specialContainer_;

        public GameObject specialHeadItem_;

        public GameObject headBtn_;
        public GameObject iconObj_;

        public BJLanguageTextPair headBtnText_;
        public BJLanguageTextPair basicHeadLabelText_;
        public BJLanguageTextPair eidolonHeadLabelText_;
        public BJLanguageTextPair edilonHeadGetLabelText_;
        public BJLanguageTextPair specialHeadLabelText_;
        public BJLanguageTextPair speciaHeadGetLabelText_;

        /// <summary>
        /// Selected icon id; it is 0 until a cell is clicked, and OnClickHeadBtn treats 0 as
        /// nothing selected.
        /// </summary>
        private int iconId;
        private int costNum;

        private UIComponent root_;
        private LSharpBehavior behavior_;

        /// <summary>
        /// Owned icon ids from the REQ_HEADICON_LIST reply; cells read this list and add to it
        /// after an unlock.
        /// </summary>
        private List<int> hasHeadIcon_ = new List<int>();

        public ModifyHeadIconController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
            InitStart();
        }

        public void InitStart()
        {
            root_ = behavior_.gameObject.GetComponent<UIComponent>();

            specialHeadItem_ = behavior_.GetCtrl("head_special_icon_item");

            basicContainer_ = behavior_.GetCtrl("head_basic_grid");

            eidolonContainer_ = behavior_.GetCtrl("head_eidolon_grid");

            specialContainer_ = behavior_.GetCtrl("head_specil_grid");

            headTable_ = behavior_.GetCtrl("head_wide_table");

            headBtn_ = behavior_.GetCtrl("modify_head_btn");
            headBtnText_ = behavior_.GetTextPair("modify_head_btn_label");

            basicHeadLabelText_ = behavior_.GetTextPair("basic_head_label");

            eidolonHeadLabelText_ = behavior_.GetTextPair("eidolon_head_label");

            edilonHeadGetLabelText_ = behavior_.GetTextPair("eidolon_head_get_label");

            specialHeadLabelText_ = behavior_.GetTextPair("special_head_label");

            speciaHeadGetLabelText_ = behavior_.GetTextPair("special_head_get_label");

            UIEventListener.Get(headBtn_).onClick = OnClickHeadBtn;

            iconObj_ = behavior_.GetCtrl("icon_obj");
            // Both stay hidden until the icon list arrives, so no empty grids show while the
            // request is pending.
            iconObj_.SetActive(false);
            headTable_.SetActive(false);

            // Called straight from the constructor, so the list request goes out as soon as the
            // controller is built.
            OpenAniFinish();
        }

        public void OpenAniFinish()
        {
            LoadIcon();
        }

        void RefreshText()
        {
            basicHeadLabelText_.Refresh();
            eidolonHeadLabelText_.Refresh();
            edilonHeadGetLabelText_.Refresh();
            specialHeadLabelText_.Refresh();
            speciaHeadGetLabelText_.Refresh();
            headBtnText_.Refresh();
        }

        void InitIcon()
        {
            RefreshText();
            iconObj_.SetActive(true);
            headTable_.SetActive(true);
            JsonValue config = BJUtility.LoadJsonConfig(ICON_CONFIG_PATH).Get("root");
            for (int i = 0; i < config.GetLength(); i++)
            {
                // For SPECIAL entries the "values" field is a string holding JSON, and the cost is
                // the num of its first element. costNum holds that value until the next SPECIAL
                // entry overwrites it, and it is passed only in the SPECIAL case.
                if (config.Get(i).Get("unlockType").GetInt() == (int)IconUnlockType.SPECIAL)
                {
                    JsonValue cost = JsonUtility.ToObjectFromJS(config.Get(i).Get("values").GetString());
                    costNum = cost.Get(0).Get("num").GetInt();
                }
                int iconId = config.Get(i).Get("icon").GetInt();
                // An unlockType outside these three cases creates no cell.
                switch (config.Get(i).Get("unlockType").GetInt())
                {
                    case (int)IconUnlockType.NORMAL:
                        // All three grids clone the same specialHeadItem_ template; only the
                        // parent grid and the cost differ.
                        CreateHeadItem(basicContainer_, this.specialHeadItem_, iconId, 0);
                        break;
                    case (int)IconUnlockType.SOCIAL:
                        CreateHeadItem(eidolonContainer_, this.specialHeadItem_, iconId, 0);
                        break;
                    case (int)IconUnlockType.SPECIAL:
                        CreateHeadItem(specialContainer_, this.specialHeadItem_, iconId, costNum);
                        break;
                }
            }
            // Grids and table are repositioned once, after every cell exists; the list animation
            // component is added only if the table lacks one.
            RefreshGrid();
            UIListItemAnim ani = BJUtility.AddComponentIfNull<UIListItemAnim>(headTable_);
            ani.dir = direction.upToDown;
        }

        private void CreateHeadItem(GameObject grid, GameObject headItem, int type, int num)
        {
            // Parenting the clone and resetting its localScale keeps it at template size inside
            // the grid; Init then needs the owned list, which is filled before InitIcon runs.
            GameObject icon = UnityEngine.Object.Instantiate(headItem);
            icon.transform.parent = grid.transform;
            icon.transform.localScale = Vector3.one;
            icon.SetActive(true);
            HeadIconItemController itemC = BaseBehavior.GetControllerObj<HeadIconItemController>(icon);
            itemC.Init(headItem, type, this, num);
        }

        private void LoadIcon()
        {
            SocketNetCommand command = new SocketNetCommand(SocketNetCommand.PROTOCAL.REQ_HEADICON_LIST, GetIconSuccess);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            SocketManager.GetInstance().Send(command);
        }

        void GetIconSuccess(JsonValue jsonData)
        {
            // Appends without clearing, so OnClose clears the list to keep a later fetch on this
            // instance from duplicating ids.
            for (int i = 0; i < jsonData.Get("unlockIcons").GetLength(); i++)
            {
                hasHeadIcon_.Add(jsonData.Get("unlockIcons").Get(i).GetInt());
            }
            InitIcon();
        }

        public void SetIconId(int id_)
        { 
            iconId = id_;
        }

        public int GetIconId()
        { 
            return iconId;
        }

        public List<int> GetHasHeadIcon()
        { 
            return hasHeadIcon_;
        }

        public void OnClose()
        {
            hasHeadIcon_.Clear();
            root_.End();
        }

        public void RefreshGrid()
        {
            basicContainer_.GetComponent<UIGrid>().repositionNow = true;
            eidolonContainer_.GetComponent<UIGrid>().repositionNow = true;
            specialContainer_.GetComponent<UIGrid>().repositionNow = true;
            headTable_.GetComponent<UITable>().repositionNow = true;
        }

        public void OnClickHeadBtn(GameObject go)
        {
            // A change is sent only when a cell was chosen and differs from the current icon;
            // otherwise the tip shows and the panel closes without a request.
            if (GetIconId() != 0 && PlayerInfo.GetInstance().GetIcon() != GetIconId())
            {
                ModifyHeadAndExit();
            }
            else
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("select_head"), true);
                OnClose();
            }
        }

        private void ModifyHeadAndExit()
        {
            SocketNetCommand command = new SocketNetCommand(SocketNetCommand.PROTOCAL.REQ_MODIFY_HEADICON, ModifySuccess, modifyFail);
            command.AddField("gpId", PlayerInfo.GetInstance().GetGpId());
            command.AddField("icon", GetIconId());
            SocketManager.GetInstance().Send(command);
        }

        void ModifySuccess(JsonValue jsonData)
        {
            WeakTipController.Create(LanguageManager.GetInstance().GetText("head_modify_success"), true);
            // PlayerInfo is updated only after the server accepts the change.
            PlayerInfo.GetInstance().SetIcon(GetIconId());
            OnClose();
        }

        private void modifyFail(JsonValue jsonData)
        {
            // onNotify stays null until some cell's Init assigns it.
            if (onNotify != null)
                onNotify();
        }

        public SystemDelegate.VoidDelegate onNotify;

    }
}
