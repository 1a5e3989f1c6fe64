/*
 * Opens the player's own lineup panel: Create instantiates the inherited GUI_PATH prefab, attaches
 * this controller by type name and stores the lineup type.
 */
using UnityEngine;

namespace Base
{
    public class OwnEmbattleUIController : EmbattleUIController
    {
        public OwnEmbattleUIController(LSharpBehavior behavior) : base(behavior){}

        public static OwnEmbattleUIController Create(int embattleType, bool isShowTeamBtnList = true)
        {
            GameObject go = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            go.name = "EmbattleUIPanel";
            BaseBehavior.Create(go, "Base.OwnEmbattleUIController");
            OwnEmbattleUIController controller = BaseBehavior.GetControllerObj<OwnEmbattleUIController>(go);
            controller.mEmbattleType = embattleType;
            return controller;
        }
    }
}
