/*
 * Builds one button in a list of improvement shortcuts. Create clones a prefab under a parent,
 * names it, gets its controller and calls Refresh with a type from 0 to 3. Refresh picks the title
 * key and the icon and, when the item is open, makes the button clickable. A click hides the
 * camera node, stores that type's panel path as the reduction navigation path and returns to the
 * previous scene.
 */
using UnityEngine;

namespace BattleUI
{
    public class ImproveItemController
    {
        protected const string mLvTipKey = "player_level_label";
        protected LSharpBehavior mBehavior;
        protected GameObject mGameObject;
        protected UILabel mTitle;
        
        protected int mType;
        protected bool mIsOpen;
        protected UISprite mIcon;
        
        /// <summary>
        /// Indexed by mType in Refresh, so type must be 0 to 3. For example, type 2 uses
        /// hero_improve_title.
        /// </summary>
        protected string[] mTitles= new string[] {"suit_improve_title","embattle_change_title","hero_improve_title","eidolon_upgrade_title"};

        public ImproveItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mGameObject = mBehavior.gameObject;
            mTitle = mBehavior.GetLabel("title");
            mIcon = mBehavior.GetCtrl("improve_btn_item").GetComponent<UISprite>();
        }

        public static ImproveItemController Create(GameObject parentObj,GameObject preObj,int type,bool isOpen = true)
        {
            GameObject controller = NGUITools.AddChild(parentObj, preObj);
            // Every clone gets this same name.
            controller.name = "improve_btn_item";
            controller.SetActive(true);
            ImproveItemController panel = BaseBehavior.GetControllerObj<ImproveItemController>(controller);
            panel.Refresh(type,isOpen);
            return panel;
        }

        protected void Refresh(int type,bool isOpen)
        {
            mType = type;
            mIsOpen = isOpen;
            mTitle.text = LanguageManager.GetInstance().GetText(mTitles[mType]);
            switch (mType)
            {
                case 0: // 锻造
                    mIcon.spriteName = "zdjs_icon_qianghua";
                    break;
                case 1: // 布阵
                    mIcon.spriteName = "zdjs_icon_buzhen";
                    break;
                case 2: // 英雄
                    mIcon.spriteName = "zdjs_icon_yingxiong";
                    break;
                case 3: // 精灵
                    mIcon.spriteName = "zdjs_icon_jingling";
                    break;
                default:
                    break;
            }
            // A closed item keeps its title and icon but gets no click handler.
            if (mIsOpen)
            {
                UIEventListener.Get(mGameObject).onClick = OnGotoImprove;
            }
        }

        protected void OnGotoImprove(GameObject obj)
        {
            CameraManager.GetInstance().cameraNode.SetActive(false);
            JsonValue jsonPath = GetImprovePath();
            ReductionManager.GetInstance().SetReductNaviPath(jsonPath);
            BaseBattleSceneHandler.BackPreScene();
        }

        public JsonValue GetImprovePath()
        {
            // The path is an array with one entry. Types 0 to 3 map to the cases below, and any
            // other type gives an empty array.
            JsonValue json = JsonValue.Array();
            switch (mType)
            {
                case 0: // 锻造
                    json.Add("EquipmentTrainingPanel");
                    break;
                case 3: // 精灵
                    json.Add("EidolonPromotePanel");
                    break;
                case 1: // 布阵
                    json.Add("LineupPanel");
                    break;
                case 2: // 龙域
                    json.Add("DragonPanel");
                    break;
            }
            return json;
        }
    }
}
