/*
 * Create loads the popup prefab, gets its controller and hands it the reward list. Init clones the
 * template item once per reward under the parent grid, then hides the template and repositions the
 * grid. The exit button ends the panel's UIComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Sweep result popup of a trials card: one icon per reward item.
    /// </summary>
    public class EidolonTrialsSweepController
    {
        private const string PANEL_NAME = "EidolonTrialsSweepPanel";

        private LSharpBehavior mBehavior;
        private GameObject mItemParent;
        private GameObject mItemPrefab;

        public EidolonTrialsSweepController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mItemParent = mBehavior.GetCtrl("reward_item_parent");
            mItemPrefab = mBehavior.GetCtrl("reward_item");
            UIEventListener.Get(mBehavior.GetCtrl("exit_btn")).onClick = OnExit;
        }

        public static EidolonTrialsSweepController Create(List<KnapsackItem> items)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(PANEL_NAME);
            EidolonTrialsSweepController controller = BaseBehavior.GetControllerObj<EidolonTrialsSweepController>(obj);
            controller.Init(items);
            return controller;
        }

        private void Init(List<KnapsackItem> items)
        {
            for (int i = 0; i < items.Count; i++)
            {
                KnapsackItemController.Create(mItemPrefab, mItemParent, items[i]);
            }
            // The template is hidden after cloning so only the reward copies remain visible; an
            // empty list leaves the grid with no icons.
            mItemPrefab.SetActive(false);
            // Reposition lays out the newly added children in the grid.
            mItemParent.GetComponent<UIGrid>().Reposition();
        }

        private void OnExit(GameObject go)
        {
            mBehavior.GetComponent<UIComponent>().End();
        }
    }
}
