/*
 * Builds one player entry on the rob map. A static Create call clones a template under a parent,
 * fetches its controller and hands it a RobInfo and the owning RobController. Init stores both and
 * redraws the name, the icon and a relation badge from that info. A click on the entry opens a
 * detail panel for that player.
 */
using Newtonsoft.Json;
using UnityEngine;
using SystemDelegate;

namespace Base
{
	public class RobItemController
	{
		private const int ROB_TYPE = 4;

		private LSharpBehavior mBehavior;
		private RobController mRob;

		private RobInfo mRobInfo;

		private UISprite mRobMapItemPlayerIcon;
		private UILabel mRobMapItemDownLabel;
		private UILabel mRobMapItemUpLabel;
		private GameObject mRobMapItemUp;

		private KnapsackIconView view_;

		/// <summary>
		/// Looks up the icon sprite, the two labels and the badge object by control name, then
		/// makes the whole entry clickable.
		/// </summary>
		public RobItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRobMapItemPlayerIcon = mBehavior.GetSprite("rob_map_item_player_icon");
			view_ = mRobMapItemPlayerIcon.GetComponent<KnapsackIconView>();
			mRobMapItemDownLabel = mBehavior.GetLabel("rob_map_item_down_label");
			mRobMapItemUpLabel = mBehavior.GetLabel("rob_map_item_up_label");
			mRobMapItemUp = mBehavior.GetCtrl("rob_map_item_up");

			UIEventListener.Get(mBehavior.gameObject).onClick = OnShowPlayer;
		}

		/// <summary>
		/// Order matters: the clone is activated before its controller is fetched, and Init runs
		/// last, so the caller gets back an entry that has already been drawn.
		/// </summary>
		public static RobItemController Create(GameObject parent, GameObject preItem, RobInfo info, RobController rob)
		{
			GameObject obj = NGUITools.AddChild(parent, preItem);
			obj.SetActive(true);
			RobItemController objCtrl = BaseBehavior.GetControllerObj<RobItemController>(obj);
			objCtrl.Init(info, rob);

			return objCtrl;
		}

		public void Init(RobInfo info, RobController rob)
		{
			mRobInfo = info;
			mRob = rob;
			Refresh();
		}

		/// <summary>
		/// The player's own convoy takes its name and icon from PlayerInfo and always gets badge
		/// code 3. Any other convoy takes them from its RobInfo, and its badge comes from the
		/// relationship code.
		/// </summary>
		private void Refresh()
		{
			if (mRobInfo.GetIsMyGpId())
			{
				mRobMapItemDownLabel.text = PlayerInfo.GetInstance().GetName();
				mRobMapItemUp.SetActive(true);
				SetMapItemUp(3);
                view_.Refresh(PlayerInfo.GetInstance().GetIcon(), 1, true);
			}
			else
			{
				mRobMapItemDownLabel.text = mRobInfo.GetName();
				view_.Refresh(mRobInfo.GetIcon(), 1, true);
				// The badge is hidden first, so a relationship code outside 0–3 leaves it hidden,
				// because SetMapItemUp does nothing for such codes.
				mRobMapItemUp.SetActive(false);
				SetMapItemUp(mRobInfo.GetRelationship());
			}
		}

		/// <summary>
		/// Codes 1 to 3 show the badge with their own sprite and localized label, and 0 hides it.
		/// Any other code leaves the badge as it was.
		/// </summary>
		private void SetMapItemUp(int relation)
		{
			if (relation == 0)
			{
				mRobMapItemUp.SetActive(false);
			}
			else if (relation == 1)
			{
				//chouren
				mRobMapItemUp.SetActive(true);
				mRobMapItemUp.GetComponent<UISprite>().spriteName = "di_chouren";
				mRobMapItemUpLabel.text = LanguageManager.GetInstance().GetText("rob_map_item_up_chouren_label");
			}
			else if (relation == 2)
			{
				//friend
				mRobMapItemUp.SetActive(true);
				mRobMapItemUp.GetComponent<UISprite>().spriteName = "di_haoyou";
				mRobMapItemUpLabel.text = LanguageManager.GetInstance().GetText("rob_map_item_up_haoyou_label");
			}
			else if (relation == 3)
			{
				//self
				mRobMapItemUp.SetActive(true);
				mRobMapItemUp.GetComponent<UISprite>().spriteName = "di_ziji";
				mRobMapItemUpLabel.text = LanguageManager.GetInstance().GetText("rob_map_item_up_ziji_label");
			}
		}

		private void OnShowPlayer(GameObject go)
		{

			BJDebug.Log("===OnShowPlayer: " + mRobInfo.GetName());

			// Clicking your own entry only logs. Any other entry opens the RobInfoController panel
			// for that convoy.
			if (mRobInfo.GetIsMyGpId())
			{
			}
			else
			{
				RobInfoController.Create(mRobInfo);
			}

		}
	}
}
