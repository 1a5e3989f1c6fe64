/*
 * Drives one checkpoint tile on the shadow island map. Create clones the tile template under a
 * parent, and Init compares the tile's checkpoint id with the manager's current id: the current
 * checkpoint shows the arrow, and passed checkpoints show the grey pedestal. LoadModel loads a
 * hero or character model asynchronously; for passed checkpoints the loaded model gets replacement
 * materials, and its particles and child animators are switched off. Clicks show a tip on passed
 * or locked checkpoints. On the current checkpoint a click starts the battle through the parent
 * controller, or first offers a sweep when the tile is checkpoint 1 and the sweep limit is above
 * 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    public class ShadowIslandMonsterController
    {
        private const short SHADOW_ISLAND_SWEEP_CODE = 28409;//扫荡协议号

        private GameObject mMonsterPedestalSpriteObj;//非灰色底座精灵
        private GameObject mMonsterPedestalSpriteGrayObj;//灰色底座精灵
        private GameObject mMonsterParentObj;//怪物父节点
        private GameObject mMonsterArrowsObj;//箭头指向
        private bool isComfirmed = true;
        private GameObject mMonsterModelObj;//怪物模型
        private UILabel  mMonsterTabLabel;

        private LSharpBehavior mBehavior;
        private int mCurCheckPointId = 0;//当前关卡ID
        private int mLv = 0;
        private ShadowIslandCheckPointConfig mCheckpointConfig;//关卡配置
        public ShadowIslandMonsterController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mMonsterPedestalSpriteObj = mBehavior.GetCtrl("monster_pedestal_sprite");
            mMonsterPedestalSpriteGrayObj = mBehavior.GetCtrl("monster_pedestal_sprite_gray");
            mMonsterParentObj = mBehavior.GetCtrl("monster_parent");
            mMonsterArrowsObj = mBehavior.GetCtrl("monster_arrows_sprite");
            mMonsterTabLabel = mBehavior.GetLabel("monster_tab_label");
            UIEventListener.Get(mBehavior.gameObject).onClick = OnClickMonster;
        }
        private ShadowIslandMainInfoController mParentC;
        public static ShadowIslandMonsterController Create(GameObject preItem, GameObject parent, ShadowIslandCheckPointConfig checkPointConfig, int lv, ShadowIslandMainInfoController parentC)
        {
            GameObject itemObj = NGUITools.AddChild(parent, preItem);
            itemObj.SetActive(true);
            ShadowIslandMonsterController c = BaseBehavior.GetControllerObj<ShadowIslandMonsterController>(itemObj);
            c.Init(checkPointConfig, lv, parentC);
            return c;
        }
        private void Init(ShadowIslandCheckPointConfig checkPointConfig, int lv, ShadowIslandMainInfoController parentC)
        {
            mCheckpointConfig = checkPointConfig;
            mParentC = parentC;
            // The current id is read only once, here, so later changes in the manager do not
            // update this tile until it is created again.
            mCurCheckPointId = ShadowIslandManager.GetInstance().GetCurCheckPointId();
            mMonsterTabLabel.text = lv.ToString();
            // With a current id of 3, tile 3 shows the arrow, tiles 1 and 2 get the grey pedestal,
            // and tiles 3 and above keep the normal pedestal.
            if (mCheckpointConfig.id == mCurCheckPointId)
            {
                mMonsterArrowsObj.SetActive(true);
            }
            else
            {
                mMonsterArrowsObj.SetActive(false);
            }
            if (mCheckpointConfig.id < mCurCheckPointId)
            {
                mMonsterPedestalSpriteObj.SetActive(false);
                mMonsterPedestalSpriteGrayObj.SetActive(true);
            }
            else
            {
                mMonsterPedestalSpriteObj.SetActive(true);
                mMonsterPedestalSpriteGrayObj.SetActive(false);
            }
        }

        public void LoadModel()
        {
            BJUtility.PurgeChildren(mMonsterParentObj, false, false);
            // Icons 1 and 2 are built with the checkpoint's equipment list; every other icon loads
            // a model without equipment.
            if (mCheckpointConfig.icon == 1 || mCheckpointConfig.icon ==2)
            {//主角模型可以换装
                mBehavior.StartCoroutine(LoadHeroModel(mCheckpointConfig.icon, mCheckpointConfig.GetEquips()));
           
            }
            else
            {
                //其它非主角模型不可以换装
                mBehavior.StartCoroutine(LoadCharactorModel(mCheckpointConfig.icon));
            }
        }
        private void OnClickMonster(GameObject go)
        {
            // Checkpoints above the current one are locked and only show a tip.
            if (mCheckpointConfig.id > mCurCheckPointId)//未开放关卡
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("shadowIsland_monster_no"), true);
                return;
            }
            if (mCheckpointConfig.id < mCurCheckPointId)//已通关关卡
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("shadowIsland_monster_yes"), true);
            }
            else
            {
                // The flag is set before the dialog opens, which keeps this prompt from being
                // shown again while the same manager instance lives.
                if (mCheckpointConfig.id == 1 && ShadowIslandManager.GetInstance().GetSweepMaxId() > 1 && !ShadowIslandManager.GetInstance().isConfirmJumped)//只在第一关操作
                {
                    ShadowIslandManager.GetInstance().isConfirmJumped = true;
                    // The dialog text receives (sweepMaxId + 1) / 2 with integer division, so 7
                    // gives 4 and 6 gives 3. The close button is hidden, leaving the Yes and No
                    // buttons.
                    TalraTo.ConfirmDlg mConfirm = TalraTo.ConfirmDlg.CreateConfirm(YesCallback, NoCallback, string.Format(LanguageManager.GetInstance().GetText("shadow_island_sweep_confirm"), (ShadowIslandManager.GetInstance().GetSweepMaxId() + 1) / 2), null, LanguageManager.GetInstance().GetText("battle_ui_confirm"), LanguageManager.GetInstance().GetText("open_dialog_btn_close"));
                    mConfirm.HideCloseBtn();
                }
                else
                {
                    // When no prompt is shown, the click goes straight to the battle path.
                    NoCallback(go);
                }

            }
        }
        /// <summary>
        /// 点击弹出确认界面后点取消
        /// </summary>
        private void NoCallback(GameObject go)
        {
            // Only the current checkpoint stores its nature index and asks the parent to start.
            if (mCheckpointConfig.id == mCurCheckPointId)//当前关卡
            {
                ShadowIslandManager.GetInstance().SetShadowIslandBattleCurIndex(mCheckpointConfig.GetNature());
                mParentC.OnClickMonsterObj();
            }
        }
        private void YesCallback(GameObject go)
        {
            // The sweep request carries no fields, and SweepOver hands the response to the manager
            // as a profile.
            SocketNetCommand mNetCmd = new SocketNetCommand(SHADOW_ISLAND_SWEEP_CODE, SweepOver);
            SocketManager.GetInstance().Send(mNetCmd);
        }
        private void SweepOver(JsonValue jsonValue)
        {
            // Syncing first means the parent's Jump sees the updated checkpoint, sweep and score
            // state.
            ShadowIslandManager.GetInstance().SyncShadowInfo(jsonValue);
            mParentC.Jump();
        }
        /// <summary>
        /// 加载主角动态模型异步方式
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadHeroModel(int id,List<int> darkEquips)
        {
            BJUtility.PurgeChildren(mMonsterParentObj, false, false);
            // The callback runs once the model is loaded under mMonsterParentObj. It removes the
            // collider, and only passed checkpoints keep a reference to the model and get greyed.
            yield return GameManager.GetInstance().StartCoroutine( CharactorFactory.GetInstance().LoadHeroAsnyc(id, darkEquips, mMonsterParentObj, new SystemDelegate.LoadGODelegate(delegate (GameObject chGo) {
                CharactorFactory.GetInstance().AdaptToUIShow(chGo, false);
                Object.Destroy(chGo.GetComponent<Collider>());
                if(mCheckpointConfig.id < mCurCheckPointId)
                {
                    
                    mMonsterModelObj = chGo;
                    FinishLoadingDragon( chGo);
                }

            })));
        }
        /// <summary>
        /// 完成
        /// </summary>
        private void FinishLoadingDragon(GameObject go)
        {
            // Replaces the model's materials in two passes, one for each shader. It then ties the
            // model's render queue to the pedestal widget with an offset of 2, so the model draws
            // in order with the UI.
            Shader shader = Shader.Find("player/player in battle");
            Material material = AssetBundleLoad.Instance.LoadObject<Material>("gary_mat_test", ".mat");
            if (material != null)
            {
                MaterialReplaceByShader.CreateMatToReplaced(go, shader, material);
            }
            Shader rimLightShader = Shader.Find("Galrotra/Rim_Light");
            Material rimLightMaterial = AssetBundleLoad.Instance.LoadObject<Material>("gary_mat_test", ".mat");
            if (rimLightMaterial != null)
            {
                MaterialReplaceByShader.CreateMatToReplaced(go, rimLightShader, rimLightMaterial);
            }
            WidgetRenderQueueModifier.AddIfNull(go, mMonsterPedestalSpriteObj.GetComponent<UIWidget>(), 2);

            // Only passed checkpoints set this reference before calling here, so this is where
            // their effects get switched off.
            if (mMonsterModelObj != null)
            {
                SetModelState();
            }
        }
        /// <summary>
        /// 加载雕像异步方式
        /// </summary>
        /// <returns></returns>
        private IEnumerator LoadCharactorModel(int id)
        {
            BJUtility.PurgeChildren(mMonsterParentObj, false, false);
            yield return GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync
                (id, mMonsterParentObj, new SystemDelegate.LoadGODelegate(delegate (GameObject chGo)
                {
                    CharactorFactory.GetInstance().AdaptToUIShow(chGo, false);
                    Object.Destroy(chGo.GetComponent<Collider>());
                    if (mCheckpointConfig.id < mCurCheckPointId)
                    {
                        mMonsterModelObj = chGo;
                        FinishLoadingDragon(chGo);
                    }
                })));
        }
        /// <summary>
        /// 设置模型状态
        /// </summary>
        public void SetModelState()
        {
            // Skips when the tile is inactive, because Unity cannot start a coroutine on an
            // inactive object.
            if (mBehavior == null || !mBehavior.gameObject.active) return;
            if (mCheckpointConfig.id < mCurCheckPointId)
            {
                mBehavior.StartCoroutine(CloseAnimator());
            }
        }
        /// <summary>
        /// 关闭控制器
        /// </summary>
        private IEnumerator CloseAnimator()
        {
            // Hides the particles and deactivates every child object that carries an animator. An
            // animator on the root model object is left alone, so the model itself stays visible.
            if (mMonsterModelObj == null) { yield break; };
            ParticleSystem[] ps = mMonsterModelObj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem p in ps)
            {
                p.gameObject.SetActive(false);
            }

            Animator[] anims = mMonsterModelObj.GetComponentsInChildren<Animator>();
            foreach (Animator anim in anims)
            {
                if (mMonsterModelObj != anim.gameObject)
                {
                    anim.gameObject.SetActive(false);
                }
            }
            // Waits three frames before the coroutine ends.
            yield return 1;
            yield return 1;
            yield return 1;
        }

    }
}
