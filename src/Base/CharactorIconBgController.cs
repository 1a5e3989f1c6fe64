/*
 * Sets a character icon's background sprite from the character's nature. Create loads the
 * background prefab under a parent. Init looks up the nature in the eidolon or dragon config and
 * sets the sprite named after it. RefreshSizeAndDepth copies the icon's size and places the
 * background one depth below the icon.
 */
using System;
using Base;
using UnityEngine;

/// <summary>
/// 主要用于添加头像背景
/// 主要实现利用脚本将不同种属的头像背景切换
/// </summary>

namespace Base
{
    public class CharactorIconBgController
    {
        private const string BG_PATH = "CharactorIconBg";
        private const string NATURE_SPRITE = "{0}_bg";
        private UISprite mBg;
        
        private LSharpBehavior mBehavior;

        public CharactorIconBgController(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
        }

        private void InitModel()
        {
            mBg = mBehavior.GetComponent<UISprite>();
        }

        public static CharactorIconBgController Create(GameObject parent)
        {
            GameObject bgObj = AssetBundleLoad.Instance.CreateGameObject(BG_PATH);
            NGUIUtility.SetParentToIdentity(bgObj, parent);

            CharactorIconBgController controllerComp = BaseBehavior.GetControllerObj<CharactorIconBgController>(bgObj);

            return controllerComp;
        }

        public void Init(int itemId)
        {

            // Ids that are neither eidolon nor dragon, or that have no config, keep the sprite
            // unchanged.
            if (GlobalConfig.GetInstance().IsEidolonById(itemId))
            {
                EidolonConfig config = EidolonManager.GetInstance().GetEidolonConfig(itemId);
                if (config != null)
                {
                    //精灵属性
                    ShowBgByNature(config.GetNature());
                }
            }

            // This check runs after the eidolon one, so an id that passes both ends with the
            // dragon's nature.
            if (GlobalConfig.GetInstance().IsDragonById(itemId))
            {
                DragonConfig config = DragonManager.GetInstance().GetConfigById(itemId);
                if (config != null)
                {
                    ShowBgByNature(config.GetNature());
                }
            }
        }

        private void ShowBgByNature(int nature)
        {
            // The sprite name is the NatureType name plus "_bg". An undefined nature value gives a
            // null name and so the sprite "_bg".
            string natureString = Enum.GetName(typeof(NatureType), nature);
            string spriteName = string.Format(NATURE_SPRITE, natureString);

            mBg.spriteName = spriteName;
        }

        //实现根据icon改变
        public void RefreshSizeAndDepth(UISprite charactorIcon)
        {
            // Drawing one depth below the icon keeps the background behind it.
            mBg.depth = charactorIcon.depth - 1;
            mBg.width = charactorIcon.width;
            mBg.height = charactorIcon.height;
        }
    }
}
