/*
 * Shows one drop entry on a hero story panel: an item icon, star text when the hero has equipment
 * of that type, and an item detail panel on click. Create clones the prefab and Init refreshes it
 * and wires the click; the difficulty controller also calls Refresh directly when it reuses a
 * pooled entry. The icon view is created on the first real refresh and reused after that.
 */
using UnityEngine;

namespace Base
{
    public class HeroStoryDropItemController
    {
        LSharpBehavior mBehavior;
        GameObject mKnowFlag;
        UISprite mUnknowFlag;
        KnapsackIconView mIconView;
        int mStar;
        int mItemId;
        UILabel mStarLabel;

        public HeroStoryDropItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mUnknowFlag = mBehavior.GetSprite("herostroy_dropitembg_sprite");
            mKnowFlag = mBehavior.GetCtrl("herostory_nodropitembg_sprite");

            mStarLabel = mBehavior.GetLabel("starLabel");
        }

        public static HeroStoryDropItemController Create(GameObject preItem, GameObject parent, int type, int num){
            GameObject childGo = NGUITools.AddChild(parent, preItem);
            childGo.SetActive(true);
            HeroStoryDropItemController controller = childGo.GetControllerObj<HeroStoryDropItemController>();
            controller.Init(type, num);
            return controller;
        }

        void Init(int type, int num, bool isUnknow = false)
        {
			Refresh(type, num);
            UIEventListener.Get(mBehavior.gameObject).onClick = OnShowDropDetail;
        }

        public void Refresh(int type, int num){
			//同一个物品不刷新
			if (mItemId == type)
			{
				return;
			}
			// Both flag backgrounds are hidden on every refresh that gets past the same-item
			// check.
			mStar = 0;
			mItemId = type;
			mUnknowFlag.gameObject.SetActive(false);
			mKnowFlag.SetActive(false);
			if (mIconView != null)
			{
				// A reused icon may have been hidden, so it is shown again before refreshing.
				mIconView.icon_.gameObject.SetActive(true);
			}
			HeroBagTypeMappingConfig mConfig = null;
            if (HeroManager.GetInstance().GetHeroBagTypeMappingMap().ContainsKey(mItemId))
            {
                mConfig = HeroManager.GetInstance().GetHeroBagTypeMappingMap()[mItemId];
            }

			// Stars appear only when the hero has equipment of this type, e.g. a 3-star piece
			// gives BJUtility.CreateStar(3, "xx|").
			if (HeroManager.GetInstance().GetEquipmentByType(mItemId) != null)
			{
			mStar = HeroManager.GetInstance().GetEquipmentByType(mItemId).GetStar();
			mStarLabel.text = BJUtility.CreateStar(mStar, "xx|");
			mStarLabel.gameObject.SetActive(true);
			}
			else
			{
				mStarLabel.gameObject.SetActive(false);
			}

            int bagType = 0;
            // Types missing from the mapping table are used as bag types directly; mapped types
            // are turned into a bag type for the hero's character id.
            if (mConfig == null)
            {
                bagType = mItemId;
            }
            else
            {
                int charactorId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
                bagType = mConfig.GetHeroBagTypeByHeroId(charactorId);
            }

            // The icon view is created once and reused afterwards, refreshed with bagType.
            if (mIconView != null)
			{
				mIconView.Refresh(bagType);
			}
			else
			{
            mIconView = KnapsackManager.GetInstance().CreateIconBgView(bagType, mBehavior.gameObject);
			}
			// Keeps the icon 4 depth levels above the flag sprite and at 155 by 155 after every
			// refresh.
			mIconView.SetDepth(mKnowFlag.GetComponent<UISprite>().depth + 4);
			mIconView.RefreshSize(155, 155);
        }

        public GameObject gameObject
        {
            get {  return mBehavior.gameObject; }
        }

        public void OnShowDropDetail(GameObject obj)
        {
             // The detail panel uses the raw drop type, not the mapped bag type, and opens only
             // when Create returns an item.
             KnapsackItem item = KnapsackItem.Create(mItemId,0,0);
             if(item != null)
             {
                 ItemDetailInfoPanelController.Create(item, mBehavior.gameObject, new Vector3(-400, -120, 0));
             }
        }
    }
}
