/*
 * Shows a popup for one artifact: its icon, one row per battle property, and buttons to close,
 * promote, unequip or swap it. A static factory builds the prefab, sets the mode and artifact uid,
 * then calls Init, which reads the artifact from EidolonManager and fills the rows. In assist mode
 * each value is scaled by the star config's assistRate; otherwise raw values are shown and the
 * assist buttons are hidden. Swap and unequip send ARTIFACT_ASSIST requests, and the shared
 * success handler writes the reply into the managers and then either redraws or closes the panel.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Base;
using UnityEngine;

namespace Base
{
	public class ArtifactSmallPanelCtr
	{
		/// <summary>
		/// Resolves each named child control once, so the prefab must contain every name used here.
		/// Both close controls end the panel through mRoot.
		/// </summary>
		public ArtifactSmallPanelCtr(LSharpBehavior behavior)
		{
			this.mBehavior = behavior;
			this.mRoot = this.mBehavior.GetComponent<UIComponent>();
			this.mCloseBg = this.mBehavior.GetCtrl("closeBg");
			this.mCloseBtn = this.mBehavior.GetCtrl("closeBtn");
			this.mTitle = this.mBehavior.GetLabel("ArtifactTitle");
			this.mPropItem = this.mBehavior.GetCtrl("detail_prop_item_obj");
			this.mPropParent = this.mBehavior.GetCtrl("detail_prop_table");
			this.mIcon = BaseBehavior.GetControllerObj<ArtifactItem>(this.mBehavior.GetCtrl("BattleWeaponItem"));
			this.mChangeBtn = this.mBehavior.GetCtrl("changeBtn");
			this.mDownBtn = this.mBehavior.GetCtrl("downBtn");
			this.mPromoteBtn = this.mBehavior.GetCtrl("promoteBtn");
			UIEventListener.Get(this.mCloseBtn).onClick = new UIEventListener.VoidDelegate(this.OnClose);
			UIEventListener.Get(this.mCloseBg).onClick = new UIEventListener.VoidDelegate(this.OnClose);
		}

		/// <summary>
		/// Assist mode needs eidolonId because a swap sends it as assistId. Init runs only after
		/// the fields are set, since it reads them.
		/// </summary>
		public static ArtifactSmallPanelCtr CreateAssistPanel(int eidolonId, string artifactUid)
		{
			GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("ArtifactSmallPanel");
			ArtifactSmallPanelCtr controllerObj = BaseBehavior.GetControllerObj<ArtifactSmallPanelCtr>(gameObject);
			controllerObj.isAssist = true;
			controllerObj.mEidolonId = eidolonId;
			controllerObj.mArtifactUid = artifactUid;
			controllerObj.Init();
			return controllerObj;
		}

		/// <summary>
		/// Display-only mode: mEidolonId stays 0, and Init hides the swap and unequip buttons.
		/// </summary>
		public static ArtifactSmallPanelCtr Create(string artifactUid)
		{
			GameObject gameObject = AssetBundleLoad.Instance.CreateGameObject("ArtifactSmallPanel");
			ArtifactSmallPanelCtr controllerObj = BaseBehavior.GetControllerObj<ArtifactSmallPanelCtr>(gameObject);
			controllerObj.isAssist = false;
			controllerObj.mArtifactUid = artifactUid;
			controllerObj.Init();
			return controllerObj;
		}

		public void Init()
		{
			// An unknown uid closes the panel at once instead of drawing it.
			ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(this.mArtifactUid);
			if (artifactInfo == null)
			{
				this.OnClose(null);
				return;
			}
			this.mIcon.InitArtifact(artifactInfo);
			// Init runs again after each successful swap, so the old rows are removed first to
			// avoid duplicates.
			BJUtility.PurgeChildren(this.mPropParent, false, false);
			if (this.isAssist)
			{
				this.mTitle.text = LanguageManager.GetInstance().GetText("assist_prop_title");
				// A missing star config is replaced by a default-constructed one, so the scaling
				// below uses that object's assistRate instead of failing.
				ArtifactStarConfig artifactStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(artifactInfo.id, artifactInfo.star);
				if (artifactStarConfig == null)
				{
					artifactStarConfig = new ArtifactStarConfig();
				}
				Dictionary<string, int> battlePropIntMap = artifactInfo.GetBattlePropIntMap();
				using (Dictionary<string, int>.Enumerator enumerator = battlePropIntMap.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, int> keyValuePair = enumerator.Current;
						GameObject propObj = NGUITools.AddChild(this.mPropParent, this.mPropItem);
						propObj.SetActive(true);
						BattlePropItem propCtrl = BaseBehavior.GetControllerObj<BattlePropItem>(propObj);
						// Integer arithmetic scales the value by assistRate per thousand and
						// truncates. For example, a value of 250 with an assistRate of 600 gives
						// 250*600/1000 = 150.
						propCtrl.Refresh(keyValuePair.Key, (keyValuePair.Value * artifactStarConfig.assistRate / 1000).ToString());
					}
				}
				// Handlers are assigned with = rather than +=, so repeated Init calls replace them
				// instead of stacking them.
				UIEventListener.Get(this.mDownBtn).onClick = new UIEventListener.VoidDelegate(this.OnDown);
				UIEventListener.Get(this.mChangeBtn).onClick = new UIEventListener.VoidDelegate(this.OnChageAssist);
			}
			else
			{
				// With the swap and unequip buttons hidden, the promote button moves to a fixed
				// position.
				this.mPromoteBtn.transform.localPosition = new Vector3(0f, -107f, 0f);
				this.mChangeBtn.SetActive(false);
				this.mDownBtn.SetActive(false);
				ArtifactStarConfig artifactStarConfig = EidolonManager.GetInstance().GetArtifactStarConfig(artifactInfo.id, artifactInfo.star);
				if (artifactStarConfig == null)
				{
					artifactStarConfig = new ArtifactStarConfig();
				}
				Dictionary<string, int> battlePropIntMap = artifactInfo.GetBattlePropIntMap();
				using (Dictionary<string, int>.Enumerator enumerator = battlePropIntMap.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, int> keyValuePair = enumerator.Current;
						GameObject propObj = NGUITools.AddChild(this.mPropParent, this.mPropItem);
						propObj.SetActive(true);
						BattlePropItem propCtrl = BaseBehavior.GetControllerObj<BattlePropItem>(propObj);
						propCtrl.Refresh(keyValuePair.Key, keyValuePair.Value.ToString());
					}
				}
			}
			// Asks the grid to lay out the rows that were just added.
			this.mPropParent.GetComponent<UIGrid>().repositionNow = true;
			UIEventListener.Get(this.mPromoteBtn).onClick = new UIEventListener.VoidDelegate(this.OnPromote);
		}

		/// <summary>
		/// Callback from the artifact picker. It stores the chosen uid so SuccessAssist can switch
		/// the panel to it, then asks the server to assign that artifact to mEidolonId.
		/// </summary>
		private void ChangeaAssistId(string uid)
		{
			this.mChangeId = uid;
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ARTIFACT_ASSIST, new SystemDelegate.NetDelegate(this.SuccessAssist), new SystemDelegate.NetDelegate(this.FailAssist));
			socketNetCommand.AddField("id", uid);
			socketNetCommand.AddField("assistId", this.mEidolonId);
			SocketManager.GetInstance().Send(socketNetCommand);
		}

		private void SuccessAssist(JsonValue json)
		{
			// A pending swap makes the newly chosen artifact the one this panel shows. An unequip
			// leaves mChangeId empty, so the uid stays the same.
			if (this.mChangeId != string.Empty)
			{
				this.mArtifactUid = this.mChangeId;
			}
			this.mChangeId = string.Empty;
			// Each object the reply carries (old and new artifact, new and old eidolon, hero) is
			// written back to its manager; keys that are absent are skipped.
			if (json.HasKey("oldArtifact"))
			{
				EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("oldArtifact"));
			}
			if (json.HasKey("artifact"))
			{
				EidolonManager.GetInstance().AddOrUpdataArtifactInfo(json.Get("artifact"));
			}
			if (json.HasKey("eidolon"))
			{
				EidolonInfo eidolonInfo = new EidolonInfo();
				eidolonInfo.Init(json.Get("eidolon"));
				EidolonManager.GetInstance().AddEidolonInfo(eidolonInfo);
			}
			if (json.HasKey("oldEidolon"))
			{
				EidolonInfo eidolonInfo2 = new EidolonInfo();
				eidolonInfo2.Init(json.Get("oldEidolon"));
				EidolonManager.GetInstance().AddEidolonInfo(eidolonInfo2);
			}
			if (json.HasKey("hero"))
			{
				HeroInfo heroInfo = new HeroInfo(json);
				HeroManager.GetInstance().HeroInfoPropChange(heroInfo);
			}
			// After an unequip the panel is about to close, so it is not redrawn.
			if (!this.isDown)
			{
				this.Init();
			}
		}

		private void FailAssist(JsonValue json)
		{
		}

		private void OnDown(GameObject go)
		{
			ArtifactInfo artifactInfo = EidolonManager.GetInstance().GetArtifactInfo(this.mArtifactUid);
			// The artifact is already assisting nothing, so there is nothing to send.
			if (artifactInfo.assistId == 0)
			{
				return;
			}
			// Sending assistId 0 detaches the artifact. The success callback sets isDown before
			// calling SuccessAssist, so no redraw happens, and then closes the panel.
			SocketNetCommand socketNetCommand = new SocketNetCommand(NetProtocol.ARTIFACT_ASSIST, delegate(JsonValue json)
			{
				this.isDown = true;
				this.SuccessAssist(json);
				this.OnClose(null);
			}, new SystemDelegate.NetDelegate(this.FailAssist));
			socketNetCommand.AddField("id", this.mArtifactUid);
			socketNetCommand.AddField("assistId", 0);
			SocketManager.GetInstance().Send(socketNetCommand);
		}

		private void OnChageAssist(GameObject go)
		{
			// Opens the artifact picker; the uid the player picks comes back through
			// ChangeaAssistId.
			ArtifactListPanelController artifactListPanelController = ArtifactListPanelController.CreateArtifact(this.mArtifactUid);
			if (artifactListPanelController != null)
			{
				artifactListPanelController.SetStringCallBack(new SystemDelegate.StringDelegate(this.ChangeaAssistId));
			}
		}

		private void OnPromote(GameObject go)
		{
			// Closes this popup before opening the promote panel for the same artifact.
			this.mRoot.End();
			ArtifactPromoteCtr.Create(this.mArtifactUid);
		}

		private void OnClose(GameObject p)
		{
			this.mRoot.End();
		}

		public UIComponent mRoot;

		public LSharpBehavior mBehavior;

		public UILabel mTitle;

		public GameObject mPropParent;

		public GameObject mPropItem;

		public ArtifactItem mIcon;

		public GameObject mChangeBtn;

		public GameObject mDownBtn;

		public GameObject mPromoteBtn;

		public GameObject mCloseBtn;

		public GameObject mCloseBg;

		public bool isAssist;

		/// <summary>
		/// Uid picked for a swap, held between the request and its reply; empty when no swap is
		/// pending.
		/// </summary>
		public string mChangeId = string.Empty;

		public string mArtifactUid;

		public int mEidolonId;

		/// <summary>
		/// Set by the unequip reply so that SuccessAssist skips Init.
		/// </summary>
		private bool isDown;
	}
}
