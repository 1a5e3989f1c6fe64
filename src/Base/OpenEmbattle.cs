/*
 * Opens the player's own lineup panel with type 0 and team buttons, then destroys its own host
 * object.
 */
using UnityEngine;

namespace Base
{
    public class OpenEmbattle
    {
        private LSharpBehavior mBehavior;

        public OpenEmbattle(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            mBehavior.gameObject.name = "OpenEmbattle";
            mBehavior.Clear();

            OwnEmbattleUIController.Create(0, true);
            GameObject.Destroy(mBehavior.gameObject);
        }
    }
}
