/*
 * Draws a chip or rune icon from four stacked sprites: background, stone, texture and border.
 * Create either uses a given object or loads the prefab, optionally reparents it, attaches this
 * controller by name and caches the sprites in InitStart, which must happen before either refresh.
 * Refresh sets chip sprite names and sizes the border to a reference sprite, scaling the others by
 * the same ratio. RefreshRune sets rune sprite names and optionally restores their atlas sizes.
 */
using UnityEngine;

namespace Base
{
    public class RuneChipControl
    {
        public LSharpBehavior mBehavior;

        // 资源路径
        const string PATH = "RuneChipItem";

        //底框
        public UISprite mBg;
        //魂石
        private UISprite mStone;
        //纹理
        private UISprite mTexture;
        //道具边框
        private UISprite mChipBorder;

        /// <summary>
        /// Base depth used for stacking. The layers are drawn at consecutive depths above it.
        /// </summary>
        private int mIconDepth;

        public RuneChipControl(LSharpBehavior behavior)
        {
            mBehavior = behavior;                    
        }

        #region ************** 初始化 ***************
        void InitStart()
        {
            mBg         = mBehavior.GetSprite("bg");
            mStone      = mBehavior.GetSprite("stone");
            mTexture    = mBehavior.GetSprite("texture");
            mChipBorder = mBehavior.GetSprite("chip_border");
        }

        public static RuneChipControl Create(GameObject parent, GameObject preObj = null)
        {
            GameObject chipObj = null;
            //直接传入预制件
            if (preObj != null)
            {
                chipObj = preObj;
            }
            else
            {
                // 加载
                chipObj = AssetBundleLoad.Instance.CreateGameObject(PATH);
            }

            if (parent != null)
            {
                NGUIUtility.SetParent(chipObj, parent);
            }

            // Binds this class by its full name so that GetControllerObj can return it.
            BaseBehavior.Create(chipObj, "Base.RuneChipControl");

            RuneChipControl ctrlObj = BaseBehavior.GetControllerObj<RuneChipControl>(chipObj);
            // Sprites are looked up here rather than in the constructor, so they exist only for
            // objects made through Create.
            ctrlObj.InitStart();

            return ctrlObj;
        }       

        /// <summary>
        /// Layers are stacked bg, stone, texture, border at depth+1 through depth+4. For example,
        /// depth 10 gives 11, 12, 13 and 14.
        /// </summary>
        public void Refresh(int depth, RuneItemInfo info, UISprite sprite)
        {
            mIconDepth = depth;           

            string stoneName = info.GetStoneName();
            string bgName = "js_suipian_bg";
            string textureName = info.GetTextureName();
            string itembgName = info.GetItemBgName();

            mBg.spriteName = bgName;
            mStone.spriteName = stoneName;
            mTexture.spriteName = textureName;
            mChipBorder.spriteName = itembgName;

            //设置深度
            mBg.depth = mIconDepth + 1;
            mStone.depth = mBg.depth + 1;
            mTexture.depth = mStone.depth + 1;
            mChipBorder.depth = mTexture.depth + 1;
             
            //定位
            SnapAllSpriteBysprite(sprite.localSize.x, sprite.localSize.y);
        }

        void SnapAllSpriteBysprite(float width, float height)
        {
            SnapSpriteBySprite(mChipBorder, width, height);
            //计算大小比例
            float scale = width / mChipBorder.GetAtlasSprite().width;
            SnapSprite(mBg, scale);
            SnapSprite(mStone, scale);
            SnapSprite(mTexture, scale);                
        }

        /// <summary>
        /// Sizes are truncated to int, and each side is written only when it differs.
        /// </summary>
        void SnapSpriteBySprite(UISprite targetSprite, float width, float height)
        {
            if (targetSprite.width != width)
            {
                targetSprite.width = (int)width;
            }
            if (targetSprite.height != height)
            {
                targetSprite.height = (int)height;
            }
        }


        public void RefreshRune(int depth, RuneItemInfo info, bool snapIcon = false)
        {
            // Adds one more than Refresh does, so depth 10 puts bg at 12 and the border at 15.
            mIconDepth = depth + 1;

            string tempName     = "fuwen_bg";
            string runeName     = info.GetStoneName();
            string runeTexture  = info.GetTextureName();
            string itemName     = "fuwen_gaoguang";

            mBg.spriteName      = tempName;
            mStone.spriteName   = runeName;
            mTexture.spriteName = runeTexture;
            mChipBorder.spriteName = itemName;

            //设置深度
            mBg.depth = mIconDepth + 1;
            mStone.depth = mBg.depth + 1;
            mTexture.depth = mStone.depth + 1;
            mChipBorder.depth = mTexture.depth + 1;

            // Without snapIcon, the sprites keep their current sizes.
            if (snapIcon)
            {
                SnapAllSprite();
            }
        }

        void SnapAllSprite()
        {
            SnapSprite(mBg, 1);
            SnapSprite(mStone, 1);
            SnapSprite(mTexture, 1);
            SnapSprite(mChipBorder, 1);
        }

        void SnapSprite(UISprite sprite, float size = 1)
        {
            // Size is the atlas size times the factor, truncated. For example, 75 × 0.8 gives 60.
            sprite.width = (int)(sprite.GetAtlasSprite().width * size);
            sprite.height = (int)(sprite.GetAtlasSprite().height * size);
        }

        #endregion




    }
}
