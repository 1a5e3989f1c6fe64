/*
 * Represents a clickable NPC that starts navigation to data.jumpId once the player is within
 * distance map units of it.
 */
using UnityEngine;


public class InterludeNpcController : InterludeCharacterController
{
    public InterludeNpcData data;
    public float distance = 100;


    public override void ClickFunc()
    {
        Vector2 mypos = InterludeManager.Instance.GetMyCharacterMapPos();

        // Example: with the player at (0,0), the NPC at (300,0) and distance 100, the player walks
        // to (200,0), and OpenJumpPanel runs on arrival.
        Vector2 dis = mapPos - mypos;
        if (dis.magnitude < distance)
        {
            InterludeManager.Instance.MyCharacterLookAt(this);
            OpenJumpPanel();
            return;
        }

        InterludeManager.Instance.MoveMyCharacterTo(mypos + dis.normalized * (dis.magnitude - distance), OpenJumpPanel, false);

    }

    public virtual void OpenJumpPanel()
    {
        // Navigation starts only when the topmost UI component is a base panel. StartStaticNav is
        // called by reflection with jumpId as its single int argument.
        if (UIManager.GetInstance().PeakUIComponent().isBasePanel)
        {
            RefEnv.Instance.CallStatic("Base.NavigationDataManager", "StartStaticNav", new System.Type[] { typeof(int) }, new object[] { data.jumpId });
        }
    }

}
