/*
 * Builds the Shadow Island UI pieces. These are a formation icon with hp and anger bars and alive,
 * dead and placed states; an overhead info panel that follows a 3D object each frame; ranking rows
 * filled from JSON; per-level chests; checkpoint settings parsed from JSON; checkpoint buttons
 * that swap between color and gray atlases; selectable frame items; and a lazily created holder of
 * language keys. Most controllers share one construction path: a static Create copies a prefab,
 * BaseBehavior.GetControllerObj returns the controller whose constructor has already looked up its
 * child widgets by name, and only then does Init or Refresh fill in data. Chest state comes from
 * ShadowIslandManager, and clicks are passed upward through callbacks or the parent controller.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;






namespace Base
{
    /// <summary>
    /// Formation icon for one unit. The constructor caches widgets, Refresh writes the unit's data,
    /// and the state methods switch overlays, tint and dragging through the base class's
    /// SetCanDrag.
    /// </summary>
    public  class SIEmbattleIconCtrl : BaseEmbattleIconCtrl
    {
        /// <summary>
        /// Looks up every widget by child name. The dead mask and both state tips start hidden, so
        /// a fresh icon shows as alive and not placed until a state method runs.
        /// </summary>
        public SIEmbattleIconCtrl(LSharpBehavior behavior) : base(behavior)
        {
            _behavior    = behavior;
            _gameObject  = _behavior.gameObject;
            _lvLabel     = _behavior.GetLabel("level_label");
            _starLabel   = _behavior.GetLabel("star_label");
            _iconSprite  = _behavior.GetSprite("icon_sprite");
            // The icon view sits on the same object as the icon sprite, so the atlas swaps in
            // SetDead and SetResurgence change that sprite.
            _iconVeiw    = _iconSprite.GetComponent<KnapsackIconView>();
            _hpSlider    = _behavior.GetCtrl("hp_slider").GetComponent<UISlider>();
            _angerSlider = _behavior.GetSlider("anger_slider");
            _deadMask    = _behavior.GetSprite("dead_mask");
            _deadMask.gameObject.SetActive(false);
            _stateDeadTip = _behavior.GetCtrl("dead_label");
            _stateUpTip   = _behavior.GetCtrl("up_label");
            _stateDeadTip.gameObject.SetActive(false);
            _stateUpTip.gameObject.SetActive(false);
            InitCallback();
        }

        /// <summary>
        /// The controller's constructor has already run inside GetControllerObj, so Refresh can use
        /// the cached widgets. realIndex is stored as the icon's index, and anger defaults to 0.3
        /// when omitted.
        /// </summary>
        public static SIEmbattleIconCtrl Create(GameObject preItem, GameObject parent, int unitId, int level, int star, int nature, float percent, int realIndex, float anger = 0.3f)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<SIEmbattleIconCtrl>(go);
            ctrl.Refresh(unitId, level, star, nature, percent, realIndex, anger);
            return ctrl;
        }

        public void RefreshNature(int nature)
        {
            _nature = nature;
        }

        /// <summary>
        /// Stores the ids before touching widgets, because SetDead later reloads the icon by
        /// _unitId. Each widget is written only when it was found, and percent and anger go
        /// straight to slider values; for example, percent 0.75 shows a three-quarter hp bar.
        /// </summary>
        public void Refresh(int unitId, int level, int starNum, int nature, float percent, int realIndx = -1, float anger = 0.3f)
        {
            _unitId       = unitId;
            _nature       = nature;
            _level        = level ;
           _realIndx     = realIndx;

            if (_lvLabel != null) {
                _lvLabel.text = level.ToString();
            }

            if (_starLabel != null) {
                _starLabel.text = BJUtility.CreateQualityStarMini(starNum);
            }

            // The nature value is only stored; the nature sprite, when present, is hidden instead
            // of being filled.
            if (_natureSprite != null) {
                _natureSprite.gameObject.SetActive(false);
            }

            if (_iconVeiw != null) {
                _iconVeiw.Refresh(unitId, false);
            }

            if (_hpSlider != null) {
                _hpSlider.value = percent;
            }

            if (_angerSlider != null) {
                _angerSlider.value = anger;
            }
        }

        /// <summary>
        /// Needs a prior Refresh so _unitId names the right unit for the gray atlas. Hides both
        /// bars, shows the dead tip and mask, clears the placed tip and turns dragging off.
        /// </summary>
        public void SetDead()
        {
            _hpSlider.gameObject.SetActive(false);
            // The anger slider is tested before use, while the hp slider is used directly, so the
            // hp slider must exist for this call.
            if (_angerSlider)
            {
                _angerSlider.gameObject.SetActive(false);
            }
            _stateDeadTip.gameObject.SetActive(true);
            _iconVeiw.RefreshAtlas(_unitId, EIDOLON_GRAY_ATLAS);
            _stateUpTip.gameObject.SetActive(false);
            _deadMask.gameObject.SetActive(true);
            SetCanDrag(false);
        }

        /// <summary>
        /// Marks the unit as already placed: shows the up tip, fades the icon to about 53% alpha
        /// and disables dragging.
        /// </summary>
        public void SetInEmbattle()
        {
            _stateDeadTip.gameObject.SetActive(false);
            _stateUpTip.gameObject.SetActive(true);
            _iconSprite.color = new Color(1.0f, 1.0f, 1.0f, 0.5294118f);
            SetCanDrag(false);
        }

        /// <summary>
        /// Reverses SetInEmbattle by hiding both tips, restoring full alpha and enabling dragging.
        /// The dead mask and the icon atlas are left as they are.
        /// </summary>
        public void SetNoInEmbattle()
        {
            _stateDeadTip.gameObject.SetActive(false);
            _stateUpTip.gameObject.SetActive(false);
            _iconSprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            SetCanDrag(true);
        }

        /// <summary>
        /// Shows the hp bar again at full and reloads the icon from the colored atlas. The anger
        /// bar, the tips, the dead mask and dragging are not changed here.
        /// </summary>
        public void SetResurgence()
        {
            _hpSlider.gameObject.SetActive(true);
            if (_hpSlider != null) {
                _hpSlider.value = 1.0f;
            }
            if (_iconVeiw != null) {
                _iconVeiw.RefreshAtlas(_unitId, "player_icons_atlas");
            }
         }

        /// <summary>
        /// Reads the slider itself, so the result is the last percent given to Refresh, or 1 after
        /// SetResurgence.
        /// </summary>
        public float GetHpPercent()
        {
            return _hpSlider.value;
        }

        public float GetMpPercent()
        {
            return _angerSlider.value;
        }

        public int GetLevel()
        {
           return _level;
        }
        public override string GetIconName()
        {
            return _iconSprite.spriteName;
        }
        protected const string DEAD_TIP      = "shadowisland_die_label";
        protected const string IN_EMBATTLE_TIP = "embattle_title_already_in_embattle";

        protected LSharpBehavior _behavior;


        protected UILabel        _lvLabel;
        protected UILabel        _starLabel;
        protected UISprite       _natureSprite;  
        protected UISprite       _selectSign;

        protected UISprite       _iconSprite;  
        protected KnapsackIconView   _iconVeiw;

        protected UISlider       _hpSlider;
        protected UISlider       _angerSlider;

        protected UISprite       _deadMask;
        protected GameObject     _stateUpTip;
        protected GameObject     _stateDeadTip;
        protected int            _level;
        /// <summary>
        /// Gray atlas name used by SetDead; SetResurgence switches back with the colored atlas name
        /// written inline.
        /// </summary>
        private const string EIDOLON_GRAY_ATLAS = "player_icons_gray_atlas";
    }

    
    /// <summary>
    /// Overhead panel showing hp, anger, nature and level for a 3D model. It is either kept over a
    /// followed object by a per-frame coroutine or parented to an object through AttachObj.
    /// </summary>
    public class SIModelInfoController
    {
        /// <summary>
        /// AttachObj picks one of these local scales by its us flag: 0.005 when true, 0.007
        /// otherwise.
        /// </summary>
        public Vector3 usScale = new Vector3(0.005f, 0.005f, 0.005f);
        public Vector3 otherScale = new Vector3(0.007f, 0.007f, 0.007f);

        /// <summary>
        /// Starts DoUpdate at once, before Create sets mCamera and mHead. This works because the
        /// coroutine yields one frame before it reads them. The panel is moved to the GUI layer
        /// recursively, and the billboard starts out facing the current UI camera.
        /// </summary>
        public SIModelInfoController(LSharpBehavior behavior)
        {
            _behavior       = behavior;
            _gameObject     = _behavior.gameObject;

            _hpSlider       = _behavior.GetSlider("blood");
            _angerSlider    = _behavior.GetSlider("anger");

            _natureSprite   = _behavior.GetSprite("nature_icon");
            _levelLabel     = _behavior.GetLabel("level_num");

            _billBoard = _gameObject.GetComponent<BillBoard>();
            _behavior.StartCoroutine(DoUpdate());
            _billBoard.targetCamera = UICamera.currentCamera;
            BJUtility.ChangeLayer(_gameObject, "GUI", true);
        }

        /// <summary>
        /// Instantiates the prefab and then reparents it under the shared panel parent. mCamera
        /// must be assigned before WorldToUI is called, because the projection reads it. mHead is
        /// the world object to follow, and mHpObj is the panel itself.
        /// </summary>
        public static SIModelInfoController Create(GameObject preItem, GameObject parent, Camera camera, bool us)
        {
            GameObject go = GameObject.Instantiate(preItem);
            go.SetActive(true);
            var ctrl         = BaseBehavior.GetControllerObj<SIModelInfoController>(go);
            FindObjBJUtility.SetObjParent(go, FindObjBJUtility.panelParent);
            ctrl.mCamera = camera;
            go.transform.position = ctrl.WorldToUI(parent.transform.position);
            ctrl.mHpObj = go;
            ctrl.mHead  = parent;
            return ctrl;
        }

        /// <summary>
        /// Runs once per frame. While the followed object exists, it re-projects that object's
        /// position onto the panel. Once the object is destroyed, Unity's null comparison succeeds
        /// and the panel's own object is destroyed.
        /// </summary>
        private System.Collections.IEnumerator DoUpdate()
        {
            while (true)
            {
                yield return 0;
                if (mHead != null)
                {
                    mHpObj.transform.position = WorldToUI(mHead.transform.position);
                }
                else
                {
                    GameObject.Destroy(_gameObject);
                }
            }
        }
        /// <summary>
        /// Projects the world point to screen pixels with the game camera, then unprojects those
        /// pixels with the UI camera. z is set to 0 so the result lies on the UI plane; for
        /// example, a head drawn at pixel (400, 300) maps to the UI point under that same pixel.
        /// </summary>
        public Vector3 WorldToUI(Vector3 point)
        {
            Vector3 screenPoint = mCamera.WorldToScreenPoint(point);
            Vector3 uiWorldPoint = UICamera.currentCamera.ScreenToWorldPoint(screenPoint);
            Vector3 uiPoint = uiWorldPoint;
            uiPoint.z = 0;
            return uiPoint;
        }
        /// <summary>
        /// Sprite names follow NATURE_FORMAT, so nature 3 selects "nature_3".
        /// </summary>
        public void RefreshNature(int nature)
        {
            _natureSprite.spriteName = string.Format(NATURE_FORMAT, nature);
        }

        /// <summary>
        /// percent goes straight to the hp slider. An anger value of exactly 0 hides the anger bar,
        /// and any other value is written to it. The nature sprite and the level label are
        /// refreshed on every call.
        /// </summary>
        public void Refresh(float percent, int nature, int level,float anger = 0)
        {
            _hpSlider.value = percent;
            if (_angerSlider != null)
            {
                if (anger != 0)
                    _angerSlider.value = anger;
                else
                    _angerSlider.gameObject.SetActive(false);
            }
            _natureSprite.spriteName = string.Format(NATURE_FORMAT, nature);
            
            _levelLabel.text = level.ToString();
        }
        /// <summary>
        /// Parents the panel to obj with zero local position and rotation, applies the scale for
        /// the us flag and takes obj's layer. The billboard is then pointed at the given camera.
        /// </summary>
        public void AttachObj(GameObject obj, Camera camera,bool us)
        {
            obj.gameObject.SetActive(true);
            Transform thisTransform = _gameObject.transform;
            thisTransform.parent    = obj.transform;
            thisTransform.localRotation = Quaternion.identity;
            thisTransform.localPosition = Vector3.zero;
            thisTransform.localScale    = us ? usScale : otherScale;

            NGUITools.SetLayer(_gameObject, obj.layer);
            if (_billBoard != null) {
                _billBoard.targetCamera = camera;
            }
        }
        protected const string NATURE_FORMAT    = "nature_{0}";

        protected LSharpBehavior _behavior;

        protected UISlider       _hpSlider;
        protected UISlider       _angerSlider;

        protected UISprite       _natureSprite;
        protected UILabel        _levelLabel;
        protected GameObject     _gameObject;
        protected BillBoard      _billBoard;

        protected GameObject mHead;
        protected GameObject mHpObj;
        protected Camera mCamera;
        public Camera camera;
    }
    
    /// <summary>
    /// One row of the Shadow Island ranking list, built from a single JSON entry.
    /// </summary>
    public class ShadowIsLandRankItemController
    {
        public ShadowIsLandRankItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModol();
        }

        /// <summary>
        /// Unlike the other Create methods, this one does not call SetActive(true) on the copied
        /// item.
        /// </summary>
        public static ShadowIsLandRankItemController Create(GameObject parent, GameObject item, JsonValue json)
        {
            GameObject go = NGUITools.AddChild(parent, item);
            var ctrl = BaseBehavior.GetControllerObj<ShadowIsLandRankItemController>(go);
            ctrl.Init(json);
            return ctrl;
        }

        /// <summary>
        /// Hides the three medal objects and both sex icons and clears both rank labels. Init then
        /// only needs to turn on what applies to its entry.
        /// </summary>
        private void InitModol()
        {
            mRankIconThree = new GameObject[3];
            mRankIconThree[0] = mBehavior.GetCtrl("message_item_rank_NO1");
            mRankIconThree[1] = mBehavior.GetCtrl("message_item_rank_NO2");
            mRankIconThree[2] = mBehavior.GetCtrl("message_item_rank_NO3");
            mRankValLab = mBehavior.GetLabel("message_item_rank_lab");
            mRankValLab1 = mBehavior.GetLabel("message_item_rank_lab1");

            mRankIconThree[0].SetActive(false);
            mRankIconThree[1].SetActive(false);
            mRankIconThree[2].SetActive(false);
            mRankValLab.text = String.Empty;
            mRankValLab1.text = String.Empty;

            mNameValLab = mBehavior.GetLabel("message_item_name_lab");
            mScoreValLab = mBehavior.GetLabel("message_item_score_val_lab");
            mScoreLab = mBehavior.GetLabel("message_item_score_lab");
            mScoreLab.text = LanguageManager.GetInstance().GetText("shadow_island_oppent_score_lab");
            mSexBoyIcon = mBehavior.GetCtrl("message_item_Sex_boy");
            mSexGirlIcon = mBehavior.GetCtrl("message_item_Sex_girl");
            mSexBoyIcon.SetActive(false);
            mSexGirlIcon.SetActive(false);
        }


        /// <summary>
        /// Reads the keys siRank, name, siScore and heroId; siScore is read as a string. heroId 1
        /// shows the boy icon, and any other value shows the girl icon.
        /// </summary>
        private void Init(JsonValue json)
        {
            int rank = json.Get("siRank").GetInt();
            SetRankIcon(rank);
            mNameValLab.text  = json.Get("name").GetString();
            mScoreValLab.text = json.Get("siScore").GetString();
            if (json.Get("heroId").GetInt() == 1)
            {
                mSexBoyIcon.SetActive(true);
            }
            else
            {
                mSexGirlIcon.SetActive(true);
            }
        }



        /// <summary>
        /// Ranks 1 to 3 turn on a medal at index rank - 1; for example, rank 2 shows
        /// message_item_rank_NO2. Ranks above 3 write the number into both labels, so rank 7 shows
        /// "7". Zero or negative ranks leave the row with no rank shown.
        /// </summary>
        private void SetRankIcon(int rank)
        {
            if (rank <= 0)  return ;
            else if (rank <= 3)
            {
                mRankIconThree[rank - 1].SetActive(true);
            }
            else 
            {
                mRankValLab.text  = rank.ToString();
                mRankValLab1.text = rank.ToString();
            }
        }

        private LSharpBehavior mBehavior;
        /// <summary>
        /// Medal objects for ranks 1, 2 and 3, indexed by rank - 1.
        /// </summary>
        private GameObject[] mRankIconThree;
        private UILabel mRankValLab;
        private UILabel mRankValLab1;

        private UILabel mNameValLab;

        private UILabel mScoreValLab;

        private UILabel mScoreLab;

        private GameObject mSexBoyIcon;
        private GameObject mSexGirlIcon;
    }

  
    /// <summary>
    /// Chest shown for one checkpoint level. It works out whether the chest is opened or claimable
    /// and reports clicks to the main info controller.
    /// </summary>
    public class ShadowIslandBoxController
    {
        /// <summary>
        /// Effect asset names. Ordinary chests load only the first one; special chests load all
        /// four.
        /// </summary>
        public const string ORDINARY_EFFECT_PATH       = "xldb_baoxiang_effect";
        public const string SPECIAL_EFFECT_PATH        = "xldb_baoxiang_effect_2";
        public const string SPECIAL_THREE_EFFECT_PATH  = "xldb_baoxiang_effect_3";
        public const string SPECIAL_FOUR_EFFECT_PATH   = "xldb_baoxiang_effect_4";

        /// <summary>
        /// The click handler goes on the item's root object, so a click anywhere on the chest
        /// triggers OnClickBox.
        /// </summary>
        public ShadowIslandBoxController(LSharpBehavior behavior)
        {
            mBehavior                   = behavior;
            mBoxPedestalSpriteObj       = mBehavior.GetCtrl("box_pedestal_sprite");
            mBoxPedestalSpriteGrayObj   = mBehavior.GetCtrl("box_pedestal_sprite_gray");
            mOrdinaryOpenBoxSpriteObj   = mBehavior.GetCtrl("ordinary_open_box_sprite");
            mOrdinaryCloseBoxSpriteObj  = mBehavior.GetCtrl("ordinary_close_box_sprite");
            mSpecialOpenBoxSpriteObj    = mBehavior.GetCtrl("special_open_box_sprite");
            mSpecialCloseBoxSpriteObj   = mBehavior.GetCtrl("special_close_box_sprite");

            mEffectParent = mBehavior.GetCtrl("effect_parent");
            mOrdinaryBoxObj = mBehavior.GetCtrl("OrdinaryBox");
            mSpecialBoxObj = mBehavior.GetCtrl("SpecialBox");


            UIEventListener.Get(mBehavior.gameObject).onClick = OnClickBox;
        }

        /// <summary>
        /// lv is the chest's level and is compared with the manager's current checkpoint id to
        /// decide claimability and effects.
        /// </summary>
        public static ShadowIslandBoxController Create(GameObject preItem, GameObject parent, ShadowIslandCheckPointConfig checkPointConfig, ShadowIslandMainInfoController parentC, int lv)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<ShadowIslandBoxController>(go);
            ctrl.Init(checkPointConfig, parentC, lv);

            return ctrl;
        }

        /// <summary>
        /// A chest the manager reports as opened gets the gray pedestal, the open sprite and no
        /// claim. Otherwise it gets the colored pedestal and the closed sprite, and is claimable
        /// only when lv is below the current checkpoint id; for example, lv 3 with current id 5 is
        /// claimable, while lv 5 is not.
        /// </summary>
        private void Init(ShadowIslandCheckPointConfig checkPointConfig, ShadowIslandMainInfoController parentC,  int lv)
        {
            mParentC         = parentC;
            mCheckpointConfig = checkPointConfig;
            mLv = lv;
            if (ShadowIslandManager.GetInstance().IsOpenBox(mCheckpointConfig.id)) {
                mBoxPedestalSpriteObj.SetActive(false);
                mBoxPedestalSpriteGrayObj.SetActive(true);
                SetIconState(true);
                mIsCanGetChest = false;
            }else {
                mBoxPedestalSpriteObj.SetActive(true);
                mBoxPedestalSpriteGrayObj.SetActive(false);
                SetIconState(false);
                if (mLv < ShadowIslandManager.GetInstance().GetCurCheckPointId()) {
                    mIsCanGetChest = true;
                }else {
                    mIsCanGetChest = false;
                }
            }
        }


        /// <summary>
        /// Passes claimability, level and reward info to the parent controller, which decides the
        /// response. The reward info is null when the config had no rewardInfo.
        /// </summary>
        private void OnClickBox(GameObject go)
        {
            mParentC.OnClickBoxObj(mIsCanGetChest, mLv, mCheckpointConfig.GetRewardInfo());

        }


        public bool GetIsCanGetChest()
        {
            return mIsCanGetChest;
        }

        /// <summary>
        /// Config icon 101 selects the ordinary chest, and any other icon id selects the special
        /// chest. Only closed chests call AddEffect, on their closed sprite.
        /// </summary>
        public void SetIconState(bool isOpen)
        {
            if (mCheckpointConfig.icon == mOrdinaryBoxId)
            {
                mOrdinaryBoxObj.SetActive(true);
                mSpecialBoxObj.SetActive(false);

                if (isOpen) {
                    mOrdinaryOpenBoxSpriteObj.SetActive(true);
                    mOrdinaryCloseBoxSpriteObj.SetActive(false);
                } else {
                    mOrdinaryOpenBoxSpriteObj.SetActive(false);
                    mOrdinaryCloseBoxSpriteObj.SetActive(true);
                    AddEffect(mOrdinaryCloseBoxSpriteObj.gameObject);
                }
            }
            else
            {
                mOrdinaryBoxObj.SetActive(false);
                mSpecialBoxObj.SetActive(true);
                if (isOpen)
                {
                    mSpecialOpenBoxSpriteObj.SetActive(true);
                    mSpecialCloseBoxSpriteObj.SetActive(false);
                }
                else
                {
                    mSpecialOpenBoxSpriteObj.SetActive(false);
                    mSpecialCloseBoxSpriteObj.SetActive(true);
                    AddEffect(mSpecialCloseBoxSpriteObj.gameObject);
                }
            }
        }

        /// <summary>
        /// Uses the same lv-below-current-id rule as claimability. A passed level attaches glow
        /// effects under effectParent, and any other level clears that parent's children. The
        /// special chest adds two extra effects with render-queue offsets -2 and 1 against the
        /// closed special sprite. The main effect gets offset 3 against the pedestal.
        /// </summary>
        private void AddEffect(GameObject effectParent)
        {
            if (mLv < ShadowIslandManager.GetInstance().GetCurCheckPointId())
            {
                GameObject effect;
                if (mCheckpointConfig.icon == mOrdinaryBoxId)
                {
                    effect = AssetBundleLoad.Instance.CreateGameObject(ORDINARY_EFFECT_PATH);
                }
                else
                {
                    effect = AssetBundleLoad.Instance.CreateGameObject(SPECIAL_EFFECT_PATH);
                    var effect3 = AssetBundleLoad.Instance.CreateGameObject(SPECIAL_THREE_EFFECT_PATH);
                    var effect4 = AssetBundleLoad.Instance.CreateGameObject(SPECIAL_FOUR_EFFECT_PATH);
                    NGUIUtility.SetParent(effect3, effectParent);
                    WidgetRenderQueueModifier.AddIfNull(effect3, mSpecialCloseBoxSpriteObj.gameObject.GetComponent<UIWidget>(),-2);
                    NGUIUtility.SetParent(effect4, effectParent);
                    WidgetRenderQueueModifier.AddIfNull(effect4, mSpecialCloseBoxSpriteObj.gameObject.GetComponent<UIWidget>(),1);
                }
                NGUIUtility.SetParent(effect, effectParent);
                WidgetRenderQueueModifier.AddIfNull(effect, mBoxPedestalSpriteObj.gameObject.GetComponent<UIWidget>(),3);
            }
            else
            {
                BJUtility.ClearChild(effectParent);
            }
        }



        private GameObject mBoxPedestalSpriteObj;
        private GameObject mBoxPedestalSpriteGrayObj;
        private GameObject mOrdinaryOpenBoxSpriteObj;
        private GameObject mOrdinaryCloseBoxSpriteObj;
        private GameObject mSpecialOpenBoxSpriteObj;
        private GameObject mSpecialCloseBoxSpriteObj;

        private GameObject mOrdinaryBoxObj;
        private GameObject mSpecialBoxObj;

        private GameObject mEffectParent;

        private LSharpBehavior mBehavior;
        private ShadowIslandCheckPointConfig mCheckpointConfig;
        /// <summary>
        /// Config icon value that SetIconState and AddEffect compare against to choose the ordinary
        /// chest.
        /// </summary>
        private const int mOrdinaryBoxId               = 101;
        private const int mSpecialBoxId                = 102;

        private ShadowIslandMainInfoController mParentC;
        private int mLv;
        private CheckPointItemState mState;
        private bool mIsCanGetChest;
    }

    /// <summary>
    /// Settings for one checkpoint, parsed from a JSON object and read by the chest and checkpoint
    /// controllers.
    /// </summary>
    public class ShadowIslandCheckPointConfig
    {

        /// <summary>
        /// id, type, icon, enemyBattleCombat, enemyName and enemyInfo are read without checks.
        /// rewardInfo, equipments and dragonId are read only when present. A missing dragonId
        /// leaves 0, and a missing rewardInfo leaves both reward fields null.
        /// </summary>
        public ShadowIslandCheckPointConfig(JsonValue jsonValue)
        {
            mId = jsonValue.Get("id").GetInt();
            mType = jsonValue.Get("type").GetInt();
            mIcon = jsonValue.Get("icon").GetInt();
            mEnemyBattleCombat = jsonValue.Get("enemyBattleCombat").GetInt();

            if (!jsonValue.Get("rewardInfo").IsNull())
            {
                mRewardInfoJv = jsonValue.Get("rewardInfo");
                mRewardInfo = new RewardInfo(jsonValue);
            }
            if (!jsonValue.Get("equipments").IsNull())
            {
                // Equipment ids are appended in JSON order to the list that the field initializer
                // creates for each new config.
                for (int i = 0; i < jsonValue.Get("equipments").GetLength(); i++)
                {
                    mEquips.Add(jsonValue.Get("equipments").Get(i).GetInt());
                }
            }
            if (!jsonValue.Get("dragonId").IsNull())
            {
                mDragonId = jsonValue.Get("dragonId").GetInt();
            }
            mName = jsonValue.Get("enemyName").GetString();
            mEnemyInfo = jsonValue.Get("enemyInfo");
        }
        

        public int id
        {
            get { return mId; }
            set { mId = value; }
        }
        public int enemyBattleCombat
        {
            get { return mEnemyBattleCombat; }
            set { mEnemyBattleCombat = value; }
        }
        public int type
        {
            get { return mType; }
            set { mType = value; }
        }
        public int icon
        {
            get { return mIcon; }
            set { mIcon = value; }
        }
        public string name
        {
            get { return mName; }
            set { mName = value; }
        }
        public JsonValue enemyInfo
        {
            get { return mEnemyInfo; }
            set { mEnemyInfo = value; }
        }
        public JsonValue rewardInfoJv
        {
            get { return mRewardInfoJv; }
            set { mRewardInfoJv = value; }
        }
        /// <summary>
        /// Icons 1 and 2 take their nature from the dragon config, or 0 when no dragonId was given.
        /// Any other icon value is used as an eidolon config id; for example, icon 2 with dragonId
        /// 0 returns 0.
        /// </summary>
        public int GetNature()
        {
            if (mIcon == 1 || mIcon == 2)
            {
                if (mDragonId == 0)
                {
                    return 0;
                }
                else
                {
                    return DragonManager.GetInstance().GetConfigById(mDragonId).GetNature();
                }
            }
            else
            {
                return EidolonManager.GetInstance().GetEidolonConfig(mIcon).GetNature();
            }
        }
        /// <summary>
        /// Returns null when the JSON had no rewardInfo.
        /// </summary>
        public RewardInfo GetRewardInfo()
        {
            if (mRewardInfo != null)
            {
                return mRewardInfo;
            }
            return null;
        }
        /// <summary>
        /// Returns the stored list itself, so a caller's changes also change this config.
        /// </summary>
        public List<int> GetEquips()
        {
            return mEquips;
        }
        private int mId;
        private int mType;
        private int mIcon;
        private int mDragonId;
        private RewardInfo mRewardInfo;
        private List<int> mEquips = new List<int>();
        private string mName;
        private int mEnemyBattleCombat;
        private JsonValue mEnemyInfo;
        private JsonValue mRewardInfoJv;
    }

    /// <summary>
    /// Clickable checkpoint button. Its icon and name background switch between color and gray
    /// atlases as checkpointItemState changes.
    /// </summary>
    public class ShadowIslandCheckPointItemController
    {
        /// <summary>
        /// Applied after MakePixelPerfect, stretching the icon 1.3 wide and 1.4 high.
        /// </summary>
        readonly Vector3 mIconScale = new Vector3(1.3f, 1.4f, 1f);

        /// <summary>
        /// Takes the color main and second-part atlases from the two icon sprites, and the gray
        /// counterparts from two further sprites. Later state changes swap between these four.
        /// </summary>
        public ShadowIslandCheckPointItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mCheckpointNamelabel = mBehavior.GetLabel("shadowisland_checkpointname_label");
            mCheckpointIcon = mBehavior.GetSprite("shadowisland_iconbtn_btn");
            mNameBg = mBehavior.GetSprite("shadowisland_namebg_sprite");
            mColorAtlas     = mCheckpointIcon.atlas;
            mColorPart2Atlas = mBehavior.GetSprite("shadowisland_iconbtnpart2_btn").atlas;

            mGrayAtlas      = mBehavior.GetSprite("shadowisland_icongragatlas_atlas").atlas;
            mGrayPart2Atlas = mBehavior.GetSprite("shadowisland_icongragatlaspart2_atlas").atlas;
        }

        public static ShadowIslandCheckPointItemController Create(GameObject preItem, GameObject parent, ShadowIslandCheckPointConfig checkPointConfig, GameObject labelPos = null)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<ShadowIslandCheckPointItemController>(go);
            ctrl.Init(checkPointConfig, labelPos);

            return ctrl;
        }

        /// <summary>
        /// Refresh runs before the click handler is attached, so the type and state are set before
        /// any click.
        /// </summary>
        private void Init(ShadowIslandCheckPointConfig checkPointConfig, GameObject labelPos)
        {
            Refresh(checkPointConfig, labelPos);
            UIEventListener.Get(mCheckpointIcon.gameObject).onClick = OnClick;

        }

        /// <summary>
        /// The config's 1-based type is mapped to the enum by subtracting 1, so type 1 gives the
        /// enum's first value. The config name is used both as a language key for the label and as
        /// the icon's sprite name. Each call resets the state to CLOSE.
        /// </summary>
        public void Refresh(ShadowIslandCheckPointConfig checkPointConfig, GameObject labelPos)
        {
            mLabelPos         = labelPos;
            mCheckpointConfig = checkPointConfig;
            mCheckPointType   = (CheckPointItemType)(checkPointConfig.type - 1);
            mCheckpointNamelabel.text = GuildCommonFunc.GetLanguageString(mCheckpointConfig.name);
            mCheckpointIcon.spriteName = mCheckpointConfig.name;
            mCheckpointIcon.MakePixelPerfect();
            mCheckpointIcon.transform.localScale = mIconScale;
            if (labelPos != null)
            {
                // Copies labelPos's local position onto the label's parent. The placement only
                // lines up when both objects share a coordinate space.
                mCheckpointNamelabel.transform.parent.localPosition = labelPos.transform.localPosition;
            }
            checkPointItemState = CheckPointItemState.CLOSE;
        }



        /// <summary>
        /// Reports the button's type and current state to the listener, and does nothing when no
        /// listener is set.
        /// </summary>
        private void OnClick(GameObject go)
        {
            if (actOnClick != null)
            {
                actOnClick(mCheckPointType, checkPointItemState);
            }
        }

        /// <summary>
        /// The setter does nothing when the same state is assigned again. NEXT_CLOSED and CLOSE
        /// apply gray atlases, and CAN_OPEN applies colored ones. Other states only update the
        /// stored value.
        /// </summary>
        public CheckPointItemState checkPointItemState
        {
            get { return mCheckPointState; }
            set
            {
                if (mCheckPointState != value)
                {
                    mCheckPointState = value;
                    switch (mCheckPointState)
                    {
                        case CheckPointItemState.NEXT_CLOSED:
                            {
                                OnCantOperation();
                                break;
                            }
                        case CheckPointItemState.CLOSE:
                            {
                                OnCantOperation();
                                break;
                            }
                        case CheckPointItemState.CAN_OPEN:
                            {
                                // A sprite name missing from the main color atlas is taken to live
                                // in the second-part atlas. OnCantOperation uses the same test, so
                                // color and gray choices stay paired.
                                if (!mColorAtlas.GetListOfSprites().Contains(mCheckpointIcon.spriteName)) {
                                    mCheckpointIcon.atlas = mColorPart2Atlas;
                                } else {
                                    mCheckpointIcon.atlas = mColorAtlas;
                                }

                                // The name background always uses the main atlas of the current
                                // color set.
                                mNameBg.atlas = mColorAtlas;

                                break;
                            }
                    }
                }
            }
        }

        private void OnCantOperation()
        {
            if (!mColorAtlas.GetListOfSprites().Contains(mCheckpointIcon.spriteName)) {
                mCheckpointIcon.atlas = mGrayPart2Atlas;
            } else {
                mCheckpointIcon.atlas = mGrayAtlas;
            }
            mNameBg.atlas = mGrayAtlas;
        }



        private LSharpBehavior mBehavior;
        private UILabel mCheckpointNamelabel;
        private UISprite mCheckpointIcon;
        private UISprite mNameBg;

        private UIAtlas mGrayAtlas;
        private UIAtlas mGrayPart2Atlas;
        private UIAtlas mColorAtlas;
        private UIAtlas mColorPart2Atlas;
        private CheckPointItemType mCheckPointType;
        private CheckPointItemState mCheckPointState;
        private GameObject mLabelPos;

        private int mId;
        private ShadowIslandCheckPointConfig mCheckpointConfig;

        /// <summary>
        /// Must be set by the owner; OnClick skips the call while it is null.
        /// </summary>
        public Action<CheckPointItemType, CheckPointItemState> actOnClick;

    }


    /// <summary>
    /// Selectable frame item. It shows a finger marker when checked and reports clicks to its
    /// owner.
    /// </summary>
    public class ShadowIslandFrameItemController
    {
        public Action<ShadowIslandFrameItemController> actOnClick;

        public ShadowIslandFrameItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mFingerObj = mBehavior.GetCtrl("shadowisland_frameitemfinger_sprite");

        }

        /// <summary>
        /// Init resets actOnClick to null, so a listener must be attached after Create returns.
        /// </summary>
        public static ShadowIslandFrameItemController Create(GameObject preItem, GameObject parent)
        {
            GameObject go = NGUITools.AddChild(parent, preItem);
            go.SetActive(true);
            var ctrl = BaseBehavior.GetControllerObj<ShadowIslandFrameItemController>(go);
            ctrl.Init();

            return ctrl;
        }

        public void Start()
        {
            
        }

        private void Init()
        {
            actOnClick = null;
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClick;
        }

        public GameObject gameObject
        {
            get
            {
                return mBehavior.gameObject;
            }
        }
        /// <summary>
        /// Changes the finger marker only when its active state differs from isCheck.
        /// </summary>
        public void SetCheck(bool isCheck)
        {
            if (mFingerObj.activeSelf == isCheck)
            {
                return;
            }
            mFingerObj.SetActive(isCheck);
        }
        private void OnClick(GameObject go)
        {
            if(actOnClick != null)
            {
                actOnClick(this);
            }
        }
        private LSharpBehavior mBehavior;


        private GameObject mFingerObj;
    }



    /// <summary>
    /// Holds language lookup keys as read-only strings in one lazily created instance.
    /// </summary>
    public class ShadowIslandLanguageString
    {
        public readonly string player_lv_label = "player_level_label";
        public readonly string manager_title_label = "guild_manage_title";
        public readonly string enter_title = "enter_title";
        public readonly string exit_title = "exit_title";
        public readonly string get_reward_ui_title = "shadowisland_get_reward";
        public readonly string sure = "dialog_button_enter";
        public readonly string vs_ui_info_title = "shadowisland_vsinfo_title";
        public readonly string fightpower = "fighting_capacity";
        public readonly string go_fight = "shadowisland_fight_title";

        public readonly string down_to_rolelist = "shadowisland_down";

        public readonly string die_title = "shadowisland_die_label";
        

        public readonly string shadowisland_cp_opened = "shadowisland_cp_opened";
        public readonly string shadowisland_cp_close = "shadowisland_cp_close";

        public readonly string shadowisland_reset_nums = "shadowisland_reset_nums";
        public readonly string shadowisland_reset_title = "explore_reset";



        public readonly string shadowisland_tip_not_reset_times = "shadowisland_tip_not_reset_times";
        public readonly string shadowisland_tip_not_self_inembattle = "shadowisland_tip_not_self_inembattle";

        public readonly string shadowisland_tip_getInfo_fail = "shadowisland_tip_getInfo_fail";
        public readonly string shadowisland_tip_reset_fail = "shadowisland_tip_reset_fail";
        public  readonly string begin_fight_fail        = "begin_fight_fail";
        public  readonly string title_get_reward_fail   = "title_get_reward_fail";
        public  readonly string shadowlsland_shadowboxes = "shadowlsland_shadowboxes";

//          关卡名字
        public readonly string checkpoint_spookytown = "checkpoint_spookytown";
        public readonly string checkpoint_forestmist = "checkpoint_forestmist";
        public readonly string checkpoint_creepycave = "checkpoint_creepycave";
        public readonly string checkpoint_cursedcemetery = "checkpoint_cursedcemetery";
        public readonly string checkpoint_brokenangel = "checkpoint_brokenangel";
        public readonly string checkpoint_desertedtemple = "checkpoint_desertedtemple";
        public readonly string checkpoint_bloodaltar = "checkpoint_bloodaltar";
        public readonly string checkpoint_blackpatientvolcano = "checkpoint_blackpatientvolcano";
        public readonly string checkpoint_darkcastle = "checkpoint_darkcastle";
        public readonly string checkpoint_shadowsprings = "checkpoint_shadowsprings";
        public readonly string checkpoint_dragonstatue = "checkpoint_dragonstatue";
        public readonly string checkpoint_darkcity = "checkpoint_darkcity";


        static private ShadowIslandLanguageString instance_ = null;

        private ShadowIslandLanguageString()
        {
        }

        /// <summary>
        /// Creates the instance on first call and returns the same one until Discard runs.
        /// </summary>
        static public ShadowIslandLanguageString GetInstance()
        {
            if (instance_ == null)
            {
                instance_ = new ShadowIslandLanguageString();
            }
            return instance_;
        }
        /// <summary>
        /// Drops the shared instance, so the next GetInstance builds a new one.
        /// </summary>
        public void Discard()
        {
            instance_ = null;
        }

    }
}
