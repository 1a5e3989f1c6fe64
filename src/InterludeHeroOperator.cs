/*
 * Binds the Q key to the hero's attack through the base class key table. Create attaches the
 * operator and sets its target, and Start falls back to the InterludeHeroController on the same
 * object if no target was set.
 */
using UnityEngine;

public class InterludeHeroOperator : InterludeCharacterOperator
{
    protected InterludeHeroController mObj;

    public static T Create<T>(InterludeHeroController ctrl) where T : InterludeHeroOperator
    {
        var t = ctrl.gameObject.AddComponent<T>();
        t.mObj = ctrl;
        return t;
    }

    void Start()
    {
        if (mObj == null)
        {
            mObj = gameObject.GetComponent<InterludeHeroController>();
        }

        keyOperateDic[KeyCode.Q] = DoQOperator;
    }

    void DoQOperator()
    {
        mObj.DoAttack();
    }
}
