/*
 * Shows a two-label speed tip. Create copies the template under the parent, activates it and gets
 * its controller, whose constructor has already cached both labels. Init then writes the attack
 * speed on the left and the defend speed on the right.
 */
using UnityEngine;

namespace BattleUI
{
	public class TipBattlePkController
	{
		private LSharpBehavior mBehaviour;
        private UILabel mRightLabel;
        private UILabel mLeftLabel;
        
        public TipBattlePkController(LSharpBehavior behaviour)
		{
			this.mBehaviour = behaviour;
            mRightLabel = this.mBehaviour.GetLabel("right_speed_label");
            mLeftLabel = this.mBehaviour.GetLabel("left_speed_label");
        }
		
		
		public void OnDestroy()
		{
			
		}
		
		public static TipBattlePkController Create(GameObject parent, GameObject tipObj,string attackSpeed,string defendSpeed )
		{
			GameObject upperParent = parent;
			GameObject tipGo = NGUITools.AddChild(upperParent, tipObj);
			tipGo.SetActive(true);
            TipBattlePkController comp = BaseBehavior.GetControllerObj<TipBattlePkController>(tipGo);
			comp.Init(attackSpeed,defendSpeed);
			return comp;
		}

        private void Init(string attackSpeed, string defendSpeed)
        {
            mLeftLabel.text= attackSpeed;
            mRightLabel.text = defendSpeed;
        }
		

	}
}
