/*
 * Shows one possible drop in a list: the item's icon, a text read from the row's "num" field, and
 * a detail popup when clicked. The constructor binds the widgets and the click handler; Create
 * instantiates the prefab and passes the JSON row to Init.
 */
using UnityEngine;

namespace Base
{
	public class BossPVEStoryItemController {

		private LSharpBehavior mBehavior;

		private UILabel mRandTipLabel;

		private UISprite mDropItemBgSprite;

		public KnapsackIconView mIconView;

		private int mItemId;

		public BossPVEStoryItemController(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			mRandTipLabel = mBehavior.GetLabel("randtip_label");
			mDropItemBgSprite = mBehavior.GetSprite("dropitembg_sprite");

			UIEventListener.Get(mBehavior.gameObject).onClick = OnShowDropDetail;
		}


		public static BossPVEStoryItemController Create(GameObject preItem, GameObject parent, JsonValue json)
		{
			GameObject go = NGUITools.AddChild(parent, preItem);
			go.SetActive(true);
			
			// The controller comes from the new object's behaviour, so its constructor has already
			// bound the widgets that Init uses.
			BossPVEStoryItemController c = BaseBehavior.GetControllerObj<BossPVEStoryItemController>(go);
			c.Init(json);
			return c;
		}

		private void Init(JsonValue json)
		{
			// The row's "type" field is the item id, used both for the icon and for the detail
			// popup.
			mItemId = json.Get("type").GetInt();
			mRandTipLabel.text = json.Get("num").GetString();
			// The background sprite is hidden but its depth is still read below to place the icon.
			mDropItemBgSprite.gameObject.SetActive(false);
			mIconView = KnapsackManager.GetInstance().CreateIconBgView(json.Get("type").GetInt(),mBehavior.gameObject,false,false);
			// Drawing the icon four depth steps above the background keeps it in front of the
			// sprites around that depth.
			mIconView.SetDepth(mDropItemBgSprite.GetComponent<UISprite>().depth + 4);
			mIconView.RefreshSize(155,155);

		}

		public void OnShowDropDetail(GameObject obj)
		{
			// The detail popup opens only when an item can be built from the stored id.
			KnapsackItem item = KnapsackItem.Create(mItemId,0,0);
			if (item != null)
			{
				ItemDetailInfoPanelController.Create(item,mBehavior.gameObject,new Vector3(-400,-120,0));
			}
		}
		


	}
}
