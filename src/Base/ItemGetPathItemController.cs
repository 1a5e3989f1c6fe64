/*
 * One row in the item-source list. Create clones the inactive template under the grid and
 * activates it. Init then fills the description and the "go" button title from the step data, and
 * locks the button when the step's guide condition is not met. Clicking an unlocked button starts
 * navigation with the stored step.
 */
using UnityEngine;
using SystemDelegate;

namespace Base
{
    public class ItemGetPathItemController
    {
        private LSharpBehavior mBehavior;
        private GuildStandConfirmBtnController mGoController;
        private UILabel mDescLabel;
        private NavigationStepData mNavStepData;

        public ItemGetPathItemController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            // The "go" button wrapper routes clicks to OnGoBtnClick.
            mGoController = new GuildStandConfirmBtnController(mBehavior, "go", OnGoBtnClick, string.Empty);
            mDescLabel = mBehavior.GetLabel("itemgetpath_itemwayname_label");
        }

        public static ItemGetPathItemController Create(GameObject parent, GameObject preObj, NavigationStepData navStepData)
        {
            // A null step yields no row and a null result, which the caller ignores.
            if (navStepData == null)
                return null;

            GameObject obj = NGUITools.AddChild(parent, preObj);
            obj.SetActive(true);
            ItemGetPathItemController itemGetPathController = obj.GetControllerObj<ItemGetPathItemController>();
            itemGetPathController.Init(navStepData);
            return itemGetPathController;
        }
        
        private void Init(NavigationStepData navStepData)
        {
            mNavStepData = navStepData;
            string descKey = navStepData.pathDesc;

            // An empty or null pathDesc falls back to a shared warehouse text, so the label is
            // never left blank.
            if (string.IsNullOrEmpty(descKey))
            {
                mDescLabel.text = GuildCommonFunc.GetLanguageString(WarehouseString.GetInstance().warehouse_title_waydontdesc);
            }
            else
            {
                mDescLabel.text = GuildCommonFunc.GetLanguageString(navStepData.pathDesc);
            }
            mGoController.RefreshTitle("task_everydayTask_item_departureTo_label", true);

            // When the condition fails, the button is drawn disabled and its BoxCollider is
            // destroyed, which stops NGUI from delivering clicks to OnGoBtnClick.
            if (!GuideCondition.IsFulfil(mNavStepData.conditionConfig))
            {
                mGoController.btnObj.GetComponent<UIButton>().SetState(UIButtonColor.State.Disabled, true);
                mBehavior.Destroy(mGoController.btnObj.GetComponent<BoxCollider>());
            }
        }
        
        private void OnGoBtnClick()
        {
            NavigationDataManager.instance.StartNav(mNavStepData);
        }
    }
}
