/*
 * Creates one icon in a round entry. It clones the icon template and refreshes the clone's
 * KnapsackIconView with the team item id.
 */
using UnityEngine;

namespace BattleUI
{
    public class GrappleBattleEndItemItemController
    {
        private LSharpBehavior behavior_;

        public GrappleBattleEndItemItemController(LSharpBehavior behavior)
        {
            behavior_ = behavior;
        }

        public static GrappleBattleEndItemItemController Create(GameObject preObj, GameObject parent, string teamItemId, JsonValue list)
        {
            GameObject go = NGUITools.AddChild(parent, preObj);
            go.SetActive(true);
            GrappleBattleEndItemItemController controller = BaseBehavior.GetControllerObj<GrappleBattleEndItemItemController>(go);
            controller.Init(teamItemId, list);
            return controller;
        }

        private void Init(string teamItemId, JsonValue list)
        {
            // int.Parse throws a FormatException if the id string is not numeric; the caller has
            // already skipped "0" entries.
            behavior_.gameObject.GetComponent<KnapsackIconView>().Refresh(int.Parse(teamItemId), false);
        }
    }
}
