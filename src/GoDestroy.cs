/*
 * Attaches a component that runs a supplied callback when Unity destroys its GameObject; Create
 * adds the component and registers the callback in one step.
 */
using UnityEngine;

public class GoDestroy : MonoBehaviour
{
    SystemDelegate.VoidDelegate mDestroyDel;

    public static GoDestroy Create(GameObject holder, SystemDelegate.VoidDelegate destroyDel)
    {
        GoDestroy gd = holder.AddComponent<GoDestroy>();
        gd.Init(destroyDel);
        return gd;
    }

    void Init(SystemDelegate.VoidDelegate initDel)
    {
        mDestroyDel += initDel;
    }

    public void OnDestroy()
    {
        if (mDestroyDel != null)
        {
            mDestroyDel();
        }
    }
}
