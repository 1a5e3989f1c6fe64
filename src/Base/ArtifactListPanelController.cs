/*
 * Builds the pop-up list of roles or artifacts to choose from and reports the choice back through
 * a callback. Create(int) lists the hero plus eidolons for picking an assist target. The two
 * CreateArtifact overloads list artifacts: one filters out the current and lined-up artifacts, the
 * other takes a prepared list and switches rows to replace mode. A UIMultiEndlessList fills rows
 * through OnInitItem or OnInitArtifactItem per index. A row's choice closes the panel with a scale
 * tween and then invokes the stored delegate.
 */
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween;
using System.Collections.Generic;

namespace Base
{
    public class ArtifactListPanelController
    {
        private const string PANEL_NAME = "ArtifactListPanel";
        private LSharpBehavior mBehavior;

        //Change jewelry
        private bool isChangeLineup;

        private GameObject mExitBg;
        private UILabel mTitle;
        private UILabel mTipLab;
        private GameObject mArtifactItem;
        /// <summary>
        /// Role being given an assist; the values 0 and the hero's character id change how the list
        /// is built and indexed.
        /// </summary>
        private int mAssistId;

        //Step or change a hero's ID
        private SystemDelegate.IntDelegate mCallBack;
        //Step or change a jewelry unique id.
        private SystemDelegate.StringDelegate mStringCallBack;
        private List<EidolonInfo> list;
        private UIMultiEndlessList uIMultiEndlessList;
        /// <summary>
        /// Lets the closing tween start only once; later exit requests are ignored.
        /// </summary>
        private bool isFirstEnd = true;
        private List<ArtifactInfo> artifactInfos = new List<ArtifactInfo>();

        public ArtifactListPanelController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // The guide is held back while the panel builds; InitModel and the completion of the
            // opening tween mark it ready again.
            GuidePause.SetReady(mBehavior.gameObject, false);
            InitModel();
        }

        public static ArtifactListPanelController Create(int roldId)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            ArtifactListPanelController controller = BaseBehavior.GetControllerObj<ArtifactListPanelController>(panelObj);
            controller.Init(roldId);
            return controller;
        }

        /// <summary>
        /// Removes the artifact given by artifactUid and the lined-up artifact from the manager's
        /// list. If nothing remains, a tip is shown and null is returned without creating the
        /// panel, so callers must check for null.
        /// </summary>
        public static ArtifactListPanelController CreateArtifact(string artifactUid)
        {
            List<ArtifactInfo> artifactInfos = EidolonManager.GetInstance().GetAllArtifactInfoList();
            ArtifactInfo curInfo = EidolonManager.GetInstance().GetArtifactInfo(artifactUid);
            if (curInfo != null)
            {
                artifactInfos.Remove(curInfo);
            }

            curInfo = EidolonManager.GetInstance().GetArtifactInfo(EmbattleManager.GetInstance().lineupArtifact);
            if (curInfo != null)
            {
                artifactInfos.Remove(curInfo);
            }
			
			if (artifactInfos.Count <= 0)
            {
                WeakTipController.Create(LanguageManager.GetInstance().GetText("none_artifact_can_assist"), true);
                return null;
            }

            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            ArtifactListPanelController controller = BaseBehavior.GetControllerObj<ArtifactListPanelController>(panelObj);
            controller.artifactInfos = artifactInfos;
            controller.InitArtifact();
            return controller;
        }

        /// <summary>
        /// The list is used as given; isChangeLineup makes each row show the replace label.
        /// </summary>
        public static ArtifactListPanelController CreateArtifact(List<ArtifactInfo> artifactInfos)
        {
            GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            ArtifactListPanelController controller = BaseBehavior.GetControllerObj<ArtifactListPanelController>(panelObj);
            controller.isChangeLineup = true;
            controller.artifactInfos = artifactInfos;
            controller.InitArtifact();
            return controller;
        }
        private void InitArtifact()
        {
            uIMultiEndlessList = new UIMultiEndlessList(mBehavior, 2, "artifact");
            uIMultiEndlessList.Init(OnInitArtifactItem, artifactInfos.Count, mArtifactItem);
        }

        /// <summary>
        /// realIndex indexes artifactInfos directly. Each row gets ChangeArtifact, so a pick closes
        /// this panel and forwards the uid.
        /// </summary>
        private void OnInitArtifactItem(GameObject itemObj, int realIndex)
        {
            ArtifactListItemController controller = BaseBehavior.GetControllerObj<ArtifactListItemController>(itemObj);
            controller.isLineup = isChangeLineup;
            controller.InitArtifact(artifactInfos[realIndex]);
            controller.SetStringCallBack(ChangeArtifact);
        }

        private void InitModel()
        {
            mExitBg = mBehavior.GetCtrl("exit_bg");
            UIEventListener.Get(mExitBg).onClick = OnExit;

            mTitle = mBehavior.GetLabel("title_lab");
            mTipLab = mBehavior.GetLabel("tip_lab");
            mArtifactItem = mBehavior.GetCtrl("Artifact_item_go");

            mTipLab.text = LanguageManager.GetInstance().GetText(string.Empty);
            EnterPanel(true);

            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        private void SetGuildPause()
        {
            GuidePause.SetReady(mBehavior.gameObject, true);
        }

        /// <summary>
        /// Opening scales the panel from zero height to full in 0.1 s and marks the guide ready
        /// when done. Closing shrinks it in 0.15 s and ends the UIComponent when done.
        /// </summary>
        private void EnterPanel(bool isEnter)
        {
            GameObject panelObj = mBehavior.gameObject;
            if (isEnter)
            {
                panelObj.transform.localScale = new Vector3(1, 0, 1);

                TweenParms parms = new TweenParms().Prop("localScale", new Vector3(1, 1, 1));
                parms.OnComplete(this.SetGuildPause);
                HOTween.To(panelObj.transform, 0.1f, parms);
            } else if (isFirstEnd == true)
            {
                isFirstEnd = false;
                panelObj.transform.localScale = new Vector3(1, 1, 1);
                TweenParms parms = new TweenParms().Prop("localScale", new Vector3(1, 0, 1));
                parms.OnComplete(mBehavior.GetComponent<UIComponent>().End);
                HOTween.To(panelObj.transform, 0.15f, parms);
            }
        }
        /// <summary>
		/// Hero band is selected, and the ID is passed.
		/// </summary>
		/// <param name="roldId">Role identity.</param>
        private void Init(int roldId)
        {   
            GridItem(roldId);
        }

		/// <summary>
		/// Create a band of heroes here.
		/// </summary>
		/// <param name="roldId">Role identity.</param>
        private void GridItem(int roldId)
        {

            // When mAssistId is a role other than the hero, that eidolon is removed from the list.
            mAssistId = roldId;
            uIMultiEndlessList = new UIMultiEndlessList(mBehavior, 2, "artifact");
            list = new List<EidolonInfo>(EidolonManager.GetInstance().GetEidolonInfoMap().Values);
            if (mAssistId != 0 && mAssistId != HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                list.Remove(EidolonManager.GetInstance().GetEidolonInfoMapByEidolonID(mAssistId));
            }
            EidolonInfo info = null;
            // Bubble sort: a pair is swapped when the left role has an assist artifact and the
            // right has none, or when both match and the left has lower battle combat. Roles
            // without an assist artifact come first, then those with one, each group in descending
            // battle combat. Example: A (assisted, 500), B (none, 300), C (none, 800) ends as C,
            // B, A.
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < list.Count - 1 - i; j++)
                {
                    bool power = EidolonManager.GetInstance().GetAssistArtifactUid(list[j].GetEidolonID()) != string.Empty;
                    bool before = EidolonManager.GetInstance().GetAssistArtifactUid(list[j + 1].GetEidolonID()) != string.Empty;
                    if (power == true && before == false)
                    {
                        info = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = info;
                        info = null;
                    } else if (power == false && before == true)
                    {
                        continue;
                    }
                    else if (power == before && list[j].GetBattleCombat() < list[j + 1].GetBattleCombat())
                    {
                        info = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = info;
                        info = null;
                    }
                }
            }
            // One extra slot holds the hero at index 0, unless mAssistId is the hero's own id, in
            // which case the hero is not listed.
            if (mAssistId != 0)
            {
                if (mAssistId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
                {
                    uIMultiEndlessList.Init(OnInitItem, list.Count, mArtifactItem);
                }
                else
                {
                    uIMultiEndlessList.Init(OnInitItem, list.Count + 1, mArtifactItem);
                }
            }
            else
            {
                uIMultiEndlessList.Init(OnInitItem, list.Count + 1, mArtifactItem);
            }
        }

		/// <summary>
		/// Creates the list of band of prefabs.
		/// </summary>
		/// <param name="itemObj">Item object.</param>
		/// <param name="realIndex">Real index.</param>
        public void OnInitItem(GameObject itemObj, int realIndex)
        {
            ArtifactListItemController controller = BaseBehavior.GetControllerObj<ArtifactListItemController>(itemObj);
            // Mirrors the count in GridItem: with the hero prepended, index 0 is the hero and
            // index n maps to list[n - 1].
            if (mAssistId != HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                if (realIndex == 0)
                {
                    controller.Init(HeroManager.GetInstance().GetHeroInfo().GetCharactorId());
                } else
                {
                    controller.Init(list[realIndex - 1].GetEidolonID());
                }
            } else
            {
                controller.Init(list[realIndex].GetEidolonID());

            }
            controller.SetCallBack(ChangeId);
        }

        private void OnExit(GameObject go)
        {
            EnterPanel(false);
            BJDebug.Log("xxxxxx");
        }

        /// <summary>
        /// Closes first, then forwards the role id to the callback set by SetCallBack.
        /// </summary>
        public void ChangeId(int id)
        {
            OnExit(null);
            if (mCallBack != null)
            {
                mCallBack(id);
            }
        }

        /// <summary>
        /// Closes first, then passes the uid to the delegate set by SetStringCallBack.
        /// </summary>
        public void ChangeArtifact(string id)
        {
            OnExit(null);

            if (mStringCallBack != null)
            {
                mStringCallBack(id);
            }
        }

        public void SetCallBack(SystemDelegate.IntDelegate callBack)
        {
            mCallBack = callBack;
        }

        public void SetStringCallBack(SystemDelegate.StringDelegate callBack)
        {
            mStringCallBack = callBack;
        }
    }
}
