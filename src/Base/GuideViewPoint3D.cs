/*
 * Places a guide focus marker over a unit in the 3D scene. It projects the unit's select-down
 * object from the 3D camera into the 2D UI camera's space. When the step has text, it also shows a
 * dialog placed relative to either the screen centre or that marker. Create instantiates the
 * prefab under the guide view and binds this controller, and StartGuide runs the base setup before
 * Guide. Clicking the focus collider selects the unit, hides the marker and advances the guide
 * through GuideView. For battle-type tasks the marker is neither positioned nor wired.
 */
using UnityEngine;
namespace Base
{
	public class GuideViewPoint3D : GuideViewPoint
	{
		
        
        public GuideViewPoint3D(LSharpBehavior beh) :  base(beh)
        {
            
        }
		
		public static GuideViewPoint3D Create()
		{
			GameObject obj = AssetBundleLoad.Instance.CreateGameObject(RES_PATH);
			NGUIUtility.SetParent(obj,GuideView.Instance.GetGameObject());
            // The behaviour is created from this class's full name given as a string, so renaming
            // or moving the class means updating this literal.
            BaseBehavior.Create(obj, "Base.GuideViewPoint3D");
            GuideViewPoint3D temp = BaseBehavior.GetControllerObj<GuideViewPoint3D>(obj);
            return temp;
		}
		
		
		public override void StartGuide(GuideStepData data)
		{
            // Guide reads the inherited mContainer and mGuideData, so the base setup runs first.
            base.StartGuide(data);
			this.Guide(data);
		}
		

		
		private void Guide(GuideStepData data)
		{
			GuideViewModel dialogParent = null;
			// The dialog exists only when the step has content. It is registered with GuideView's
			// removed list and started with the same step data.
			if (!string.IsNullOrEmpty(data.content))
			{
				dialogParent = GuideViewDialog.Create(new DialogWrapper(DialogPos.center, data.content).SetIsMask(true));
				GuideView.Instance.AddToRemovedList(dialogParent.GetGameObject());
                dialogParent.StartGuide(data);
			}
			
			var taskData = data.GetGuideTaskData();
			float x = data.x;
			float y = data.y;
			float width = data.width;
			float height = data.height;
			if (!GuideManager.IsBattleType(taskData.type))
			{
				BJDebug.Log( data.path );
				// Without a unit view manager the step logs and stops here, leaving the marker
				// unpositioned and without a click handler.
				if (UnitViewManager.GetInstance () == null) 
				{
					BJDebug.LogCR( "UnitViewManager is null!" );
					return;
				}
				mContainer.SetActive( true );
                UnitController ctrl = UnitViewManager.GetInstance().GetUnitCtrlByType(mGuideData.path);
                GameObject selectDownObj = ctrl.selectDownObj;
				// The unit's world position goes to screen pixels through the 3D camera, then back
				// to world space through the 2D camera, so the marker lands over the unit in UI
				// space. z comes from the container's parent to keep the UI depth.
				Vector3 screenPos = UIManager.GetInstance().camera3D.WorldToScreenPoint(selectDownObj.transform.position); 
                screenPos = UIManager.GetInstance().camera2D.ScreenToWorldPoint(screenPos);
                BJDebug.LogCR( "screenPos is " + screenPos );
				mContainer.transform.position =  new Vector3(screenPos.x,screenPos.y, this.mContainer.transform.parent.position.z);
				UIEventListener uiListener = UIEventListener.Get(mFocusCollider);
				// ClickStep is appended with +=, so every Guide call on the same instance adds one
				// more handler.
				uiListener.onClick += ClickStep;
				GuideView.Instance.SetArrowPos(this.mContainer.transform);
                if (dialogParent != null)
                {
                    var guideVPrender = (GuideViewDialog)dialogParent;
                    Transform dialog = guideVPrender.GetDialog();
                    // With the screen anchor, x and y offset the dialog from the screen centre in
                    // 2D world units. For example, x = 0.1 and y = -0.2 puts it 0.1 right of and
                    // 0.2 below the centre. With the arrow anchor the same offsets are taken from
                    // the marker, and any other anchor leaves the dialog where it was created.
                    if (data.anchor == AnchorType.screen)
                    {
                        Vector3 pos = UIManager.GetInstance().camera2D.ScreenToWorldPoint(new Vector3(Screen.width / 2, Screen.height / 2, 0)); 
                        dialog.position = new Vector3(pos.x + x, pos.y + y, guideVPrender.GetGameObject().transform.position.z);
                    }
                    if (data.anchor == AnchorType.arrow)
                    {
                        dialog.position = new Vector3(this.mContainer.transform.position.x + x, this.mContainer.transform.position.y + y, guideVPrender.GetGameObject().transform.position.z);
                    }
				}
			}
		}
		
		/// <summary>
		/// The unit is selected before the guide advances. The marker is hidden even when no unit
		/// view manager exists.
		/// </summary>
		private void ClickStep(GameObject go)
		{
            if (UnitViewManager.GetInstance() != null)
            {
                UnitViewManager.GetInstance().UnitSelected(UnitViewManager.GetInstance().GetUnitCtrlByType(mGuideData.path));
            }
            this.mContainer.SetActive( false );
            GuideView.Instance.OnClickStep(null);
            AudioManager.GetInstance().PlaySoundEffect("Audio/sound_effect/button1");
		}
	}
	
	
	
}
