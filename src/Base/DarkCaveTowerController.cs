/*
 * Builds and positions one floor segment of the dark cave tower view. Create clones a prefab under
 * a parent, and Init picks the image type from the floor id: floor 0 is the top, even floors a
 * plain body, odd floors a mirrored body. InitInfo then sets the sprite and label, places the
 * segment relative to DarkCaveManager's current floor, and, through InitMole, loads the floor's
 * monster and lays out the label, shadow, button and arrow around the chosen anchor. The battle
 * button reports the floor id through the callback. The arrow's looping tween is kept in tweener_
 * so only one runs per segment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;


namespace Base
{
    /// <summary>
    /// firstImg is used for floor 0, twoImg for odd floors and threeImg for even floors above 0.
    /// </summary>
    public enum TowerImageType
    {
        firstImg = 0,
        twoImg,
        threeImg,
    }

    public class DarkCaveTowerController
    {
        /// <summary>
        /// Receives the floor id of the segment whose battle button was pressed.
        /// </summary>
        public delegate void DarkCaveTowerDelegate(int level);

        LSharpBehavior mBehavior;

        UISprite imageSprite;       // 图片精灵
        GameObject oneHeroParent;   // 第一个妖精父节点
        GameObject twoHeroParent;   // 第二个妖精父节点
        GameObject threeHeroParent; // 第三个妖精父节点
        UILabel levelLabel;         // 层级文本
        GameObject startBattleBtn;  // 开始战斗按钮
        UILabel startBattleBtnLabel;// 开始战斗按钮标签
        UISprite towerArrowSpr;     // 地宫塔箭头精灵

        int darkCaveId_;    // 地宫ID
        TowerImageType towerType_;      // 塔类型
        /// <summary>
        /// Container whose local y is cancelled out when placing floors above the current one.
        /// </summary>
        GameObject parent_; // 父节点对象
        GameObject shadowObj;// 阴影对象

        public DarkCaveTowerDelegate callback_;

        /// <summary>
        /// The arrow's looping tween; it is killed before any replacement so tweens never stack.
        /// </summary>
        Tweener tweener_;   // tween动画
        GameObject labelPos;
        /// <summary>
        /// Vertical spacing: 240 between segments, and 220 for the step to the top segment.
        /// </summary>
        float firstDis = 220f;
        float twoDis = 240f;
        //================================
        // 构造函数
        //================================
        public DarkCaveTowerController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            imageSprite = mBehavior.GetSprite("tower_sprite");
            oneHeroParent = mBehavior.GetCtrl("one_hero_pos");
            twoHeroParent = mBehavior.GetCtrl("two_hero_pos");
            threeHeroParent = mBehavior.GetCtrl("three_hero_pos");

            levelLabel = mBehavior.GetLabel("tower_level_label");
            startBattleBtn = mBehavior.GetCtrl("tower_start_battle_btn");
            startBattleBtnLabel = mBehavior.GetLabel("tower_start_battle_btn_label");

            towerArrowSpr = mBehavior.GetSprite("tower_arrow_sprite");

            shadowObj = mBehavior.GetCtrl("shadow_obj");
        }

        public GameObject GetBehavior()
        {
            return mBehavior.gameObject;
        }

        //================================
        // 创建地宫ID层 
        //================================
        public static DarkCaveTowerController Create(GameObject preObj, GameObject parent,int darkCaveId,DarkCaveTowerDelegate callback)
        {
            // The clone is parented before Init, because Init and InitTowerPos use the parent.
            GameObject towerObj = GameObject.Instantiate(preObj);
            NGUIUtility.SetParent(towerObj, parent);
            DarkCaveTowerController ctrl = BaseBehavior.GetControllerObj<DarkCaveTowerController>(towerObj);
            ctrl.Init(darkCaveId, parent,callback);
            return ctrl;
        }

        //================================
        // 初始化
        //================================
        public void Init(int darkCaveId, GameObject parent, DarkCaveTowerDelegate callback)
        {
            darkCaveId_ = darkCaveId;
            parent_ = parent;
            callback_ = callback;
            // Names the object by floor, for example "dark_cave_tower_5".
            mBehavior.gameObject.name = "dark_cave_tower_" + darkCaveId;
            startBattleBtn.gameObject.SetActive(false);
            towerArrowSpr.gameObject.SetActive(false);
            shadowObj.gameObject.SetActive(false);
            // Scale x is reset to 1 on every Init and set to -1 only for odd floors, so alternate
            // segments are mirrored. For example, floor 4 becomes threeImg unflipped and floor 5
            // becomes twoImg flipped.
            Vector3 scal = imageSprite.transform.localScale;
            scal.x = 1;
            if (darkCaveId_ == 0)
            {
                towerType_ = TowerImageType.firstImg;
            }
            else 
            {
                if (darkCaveId_ % 2 == 0)
                {
                    towerType_ = TowerImageType.threeImg;
                }
                else 
                {
                    towerType_ = TowerImageType.twoImg;
                    scal.x = -1;
                }
            }

            imageSprite.transform.localScale = scal;
            InitInfo();
            UIEventListener.Get(startBattleBtn).onClick = OnStartBattle;
        }

        //================================
        // 初始化信息
        //================================
        void InitInfo()
        {
            string bgSpriteName = string.Empty;
            switch (towerType_)
            {
                case TowerImageType.firstImg:
                    // Only the top segment uses a different sprite; twoImg and threeImg share the
                    // body sprite.
                    bgSpriteName = "bg_3_top";
                    break;
                default:
                    bgSpriteName = "bg_3_body";
                    break;
            }
            imageSprite.spriteName = bgSpriteName;
            // Resizes the sprite to the newly assigned image.
            imageSprite.MakePixelPerfect();
            // The label is the floor id followed by localized text.
            levelLabel.text = darkCaveId_ + LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_cur_level_label.ToString());
            startBattleBtnLabel.text = LanguageManager.GetInstance().GetText(DarkCaveLanguageKey.dark_cave_start_battle.ToString());

            InitTowerPos();
            InitMole();
        }

        //================================
        // 初始化塔位置
        //================================
        void InitTowerPos()
        {
            // The current floor comes from the manager, so it must be set before segments are
            // built.
            int curId = DarkCaveManager.GetInstance().GetCurFloor();
            Vector3 pos = Vector3.zero;
            Vector3 imgPos = imageSprite.transform.localPosition;
            // Horizontal offset per type: 0 for the top, 280 for odd floors, -95 for even floors.
            if (towerType_ == TowerImageType.firstImg)
            {
                pos.x = 0;
            }
            else if (towerType_ == TowerImageType.twoImg)
            {
                pos.x = 280;
            }
            else 
            {
                pos.x = -95;
            }
            // The current floor sits at y 0 and shows its battle button.
            if (darkCaveId_ == curId)
            {
                pos.y = 0;
                startBattleBtn.gameObject.SetActive(true);
            }
            else if (darkCaveId_ < curId)
            {
                if (towerType_ == TowerImageType.firstImg)
                {
                    // Lower ids are placed above the current floor. For example, with the current
                    // floor at 5, floor 3 goes to 2 × 240 = 480 and floor 0 goes to 4 × 240 + 220
                    // = 1180.
                    pos.y = (curId - darkCaveId_ - 1) * twoDis + firstDis;
                }
                else 
                {
                    pos.y = (curId - darkCaveId_) * twoDis;
                }

            }
            else
            {
                // Higher ids go below, with the parent's local y subtracted. For example, with
                // parent y -100, current 5 and floor 7, y = 100 - 480 = -380.
                pos.y = -parent_.transform.localPosition.y - (darkCaveId_ - curId) * twoDis;
            }
            mBehavior.gameObject.transform.localPosition = pos;
        }

        //================================
        // 初始化Mole
        //================================
        void InitMole()
        {
            // Clears all three anchors first, so a repeated Init does not stack models.
            BJUtility.PurgeChildren(oneHeroParent, false, false);
            BJUtility.PurgeChildren(twoHeroParent, false, false);
            BJUtility.PurgeChildren(threeHeroParent, false, false);
            levelLabel.gameObject.SetActive(true);
            // The anchor depends on the type; labelPos later parents the monster and positions the
            // label, shadow, button and arrow.
            if (towerType_ == TowerImageType.firstImg)
            {
                labelPos = oneHeroParent;
            }
            else if (towerType_ == TowerImageType.twoImg)
            {
                labelPos = twoHeroParent;
            }
            else 
            {
                labelPos = threeHeroParent;
            }
            SetMole();
            SetPosition();
            // Only the current floor shows the bouncing arrow.
            if (darkCaveId_ == DarkCaveManager.GetInstance().GetCurFloor())
            {
                ShowArrow();
            }
        }

        //================================
        // 设置Mole
        //================================
        void SetMole()
        {
            // The current and later floors get a shadow and their monster, which requires the
            // floor id to exist in the manager's table. Earlier floors hide the button, arrow,
            // label and shadow.
            if (darkCaveId_ >= DarkCaveManager.GetInstance().GetCurFloor())
            {
                shadowObj.gameObject.SetActive(true);
                if (towerType_ != TowerImageType.twoImg)
                {
                    DarkCaveInfo info = DarkCaveManager.GetInstance().GetDarkCaveInfoById(darkCaveId_);
                    mBehavior.StartCoroutine(LoadMole(labelPos, info.monsterId_));
                }
                else
                {
                    DarkCaveInfo info = DarkCaveManager.GetInstance().GetDarkCaveInfoById(darkCaveId_);
                    mBehavior.StartCoroutine(LoadMole(labelPos, info.monsterId_));
                }
            }
            else
            {
                startBattleBtn.gameObject.SetActive(false);
                towerArrowSpr.gameObject.SetActive(false);
                levelLabel.gameObject.SetActive(false);
                shadowObj.gameObject.SetActive(false);
            }
        }

        //================================
        // 设置坐标
        //================================
        void SetPosition()
        {
            // Each widget is first moved to the anchor's world position, then its local y is
            // overridden: label 10, shadow 10, button -65, arrow 300. The label, button and arrow
            // also shift z by -200.
            levelLabel.transform.position = labelPos.transform.position;
            Vector3 levelPos = levelLabel.transform.localPosition;
            levelPos.y = 10;
            levelPos.z -= 200;
            levelLabel.transform.localPosition = levelPos;

            shadowObj.transform.position = labelPos.transform.position;
            Vector3 shadowPos = shadowObj.transform.localPosition;
            shadowPos.y = 10f;
            shadowPos.z = 0f;
            shadowObj.transform.localPosition = shadowPos;
            // The shadow gets a fixed flattened scale whatever the floor.
            shadowObj.transform.localScale = new Vector3(2.6f, 0.76f, 1.1f);

            startBattleBtn.transform.position = labelPos.transform.position;
            Vector3 startPos = startBattleBtn.transform.localPosition;
            startPos.y = -65;
            startPos.z -= 200;
            startBattleBtn.transform.localPosition = startPos;

            towerArrowSpr.transform.position = labelPos.transform.position;
            Vector3 arrowPos = towerArrowSpr.transform.localPosition;
            arrowPos.y = 300;
            arrowPos.z -= 200;
            towerArrowSpr.transform.localPosition = arrowPos;
        }

        //================================
        // 获取地宫对象
        //================================
        IEnumerator LoadMole(GameObject parent, int heroId)
        {

            // A monster id with no config logs a message and stops, leaving the anchor empty.
            MonsterConfig config = MonsterManager.GetInstance().GetMonsterMapById(heroId);
            if (config == null)
            {
                Debug.Log("monster id is error ,please call cehua");
                yield break;
            }

            // The config's connected id, not the floor's monster id, is what gets loaded as a
            // model.
            int monsterId = config.GetConnectId();

            // Waits for the hero load, which sends the model to SetHeroModelObj. A second
            // character load then goes under the same anchor and gets the same UI adaptation.
            yield return CharactorFactory.GetInstance().LoadHeroAsnyc(monsterId, new List<int>(), parent, SetHeroModelObj);

            CharactorFactory.GetInstance().LoadCharactorAsync(monsterId, parent, (GameObject chGo) =>
            {
                CharactorFactory.GetInstance().AdaptToUIShow(chGo, true);
            });
        }

        //================================
        // 设置妖精模型对象
        //================================
        void SetHeroModelObj(GameObject go)
        {
            CharactorFactory.GetInstance().AdaptToUIShow(go, true);
        }

        public int GetPosY()
        {
            // Local y truncated to an int.
            return (int)mBehavior.transform.localPosition.y;
        }

        //================================
        // 战斗按钮回调
        //================================
        void OnStartBattle(GameObject go)
        {
            if (callback_ != null)
            {
                callback_(darkCaveId_);
            }
        }

        //================================
        // 隐藏战斗按钮
        //================================
        public void HideStartBattleBtn()
        {
            startBattleBtn.gameObject.SetActive(false);
            towerArrowSpr.gameObject.SetActive(false);
            // Kills the tween. On the current floor, ShowArrow then shows the arrow and starts a
            // new tween, so the arrow stays while the button is hidden.
            if (tweener_ != null)
            {
                tweener_.Kill();
                tweener_ = null;
            }
            if (darkCaveId_ == DarkCaveManager.GetInstance().GetCurFloor())
            {
                ShowArrow();
            }
        }

        //================================
        // 显示战斗按钮
        //================================
        public void ShowStartBattleBtn()
        {
            // Acts only on the current floor; SetPosition runs again to re-anchor the widgets
            // before the arrow restarts.
            if (darkCaveId_ == DarkCaveManager.GetInstance().GetCurFloor())
            {
                startBattleBtn.gameObject.SetActive(true);
                SetPosition();
                ShowArrow();
            }
        }

        //================================
        // 显示箭头
        //================================
        public void ShowArrow()
        {
            towerArrowSpr.gameObject.SetActive(true);
            // Resets the arrow to y 300 and tweens it toward 270 over 1 second, looping forever in
            // yoyo mode so it bobs between the two.
            Vector3 arrowPos = towerArrowSpr.transform.localPosition;
            arrowPos.y = 300;
            towerArrowSpr.transform.localPosition = arrowPos;
            arrowPos.y -= 30;
            if (tweener_ != null)
            {
                tweener_.Kill();
                tweener_ = null;
            }
            tweener_ = HOTween.To(towerArrowSpr.transform, 1, new TweenParms().Prop("localPosition", arrowPos)
                .Loops(-1, LoopType.Yoyo));
        }

        //================================
        // 获取Mole父节点
        //================================
        public GameObject GetMoleParent()
        {
            return labelPos;
        }

        //================================
        // 清除Mole
        //================================
        public void ClearMole()
        {
            // Removes the anchor's models and hides the shadow; the label and button are left as
            // they are.
            BJUtility.PurgeChildren(labelPos, false, false);
            shadowObj.gameObject.SetActive(false);
        }

        public void SetMoleState(bool state)
        {
            // Toggles the whole anchor, including any loaded model under it.
            labelPos.gameObject.SetActive(state);
        }
    }
}
