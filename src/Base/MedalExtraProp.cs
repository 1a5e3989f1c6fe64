/*
 * Block listing a medal's extra props. Create loads the "MedalExtraProp" prefab under a parent and
 * returns its controller. The constructor finds the title, grid and row prefab, and sets the
 * localized title. Init clears the grid, adds one MedalExtraPropItem per extra config, and asks
 * the grid to reposition.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Base
{
    public class MedalExtraProp
    {
        const string GUI_PATH = "MedalExtraProp";
        LSharpBehavior mBehavior;

        string medalId;

        UILabel medalExtraTitle;

        GameObject prefab;
        GameObject grid;

        public MedalExtraProp(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            medalExtraTitle = mBehavior.GetLabel("medal_extra_title");
            grid = mBehavior.GetCtrl("medal_extra_prop_grid");
            prefab = mBehavior.GetCtrl("medal_extra_prop_item");

            medalExtraTitle.text = LanguageManager.GetInstance().GetText(MedalLanguageKey.medal_extra_prop_title.ToString());
        }
        public static MedalExtraProp Create(GameObject parent)
        {
            GameObject gameObj = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            NGUIUtility.SetParent(gameObj, parent);
            MedalExtraProp ctrl = BaseBehavior.GetControllerObj<MedalExtraProp>(gameObj);
            return ctrl;
        }
        public void Init(string equipId)
        {
            medalId = equipId;
            // The medal must exist; a null result throws on the next line.
            MedalInfo medalInfo = MedalManager.GetInstance().GetMedalInfoById(medalId);
            Dictionary<int, MedalExtraConfig> extraMap = medalInfo.GetMedalExtraConfig();
            // Clearing first means that a repeated Init replaces the rows instead of adding to
            // them.
            BJUtility.ClearChild(grid);
            foreach (MedalExtraConfig config in extraMap.Values)
            {
                MedalExtraPropItem.Create(grid, prefab, config, medalInfo);
            }
            grid.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}
