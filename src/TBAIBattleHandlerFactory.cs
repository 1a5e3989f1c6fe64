/*
 * Builds a TBAIHandler for a battle from one lazily created shared instance. The handler gets a
 * TBAINormalStrategy for the attacking team and another for the defending team; the battle type
 * argument does not change what is built.
 */
using UnityEngine;




public class TBAIBattleHandlerFactory
{
    protected TBAIBattleHandlerFactory()
    {
    }

    public static TBAIBattleHandlerFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new TBAIBattleHandlerFactory();
        }

        return instance_;
    }

    public TBAIHandler Create(TBLogicBattle battle, TBBattleType battleType)
    {
        TBAINormalStrategy attackStrategy = new TBAINormalStrategy(battle, true);
        TBAIStrategy defendStrategy = new TBAINormalStrategy(battle, false);
        return new TBAIHandler(battle, attackStrategy, defendStrategy);
    }

    protected static TBAIBattleHandlerFactory instance_ = null;
}
