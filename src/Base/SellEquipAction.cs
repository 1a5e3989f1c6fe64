/*
 * Sends one sell request for a set of hero equipment ids. When the server answers, it applies the
 * returned currency through RewardManager and invokes the caller's refresh delegate, if one was
 * given.
 */
namespace Base
{
    public class SellEquipAction
    {
        private SystemDelegate.VoidDelegate mRefreshEquipsDel;
        private JsonValue mIds;
        public SellEquipAction( JsonValue ids , SystemDelegate.VoidDelegate refreshDel )
        {
            mIds = ids;
            mRefreshEquipsDel = refreshDel;
        }

        public void OnSellEquipment()
        {
            SocketNetCommand netCommand = new SocketNetCommand( NetProtocol.SELL_WAREHOUSE_ORDINARY_ITEM ,  SellEquipmentSucceed );
            // The ids value is sent as given; the callers build it as a JSON array.
            netCommand.AddField( "isHeroEquipment" , 1 );
            netCommand.AddField( "ids" , mIds );
            SocketManager.GetInstance().Send( netCommand );
        }

        public void SellEquipmentSucceed( JsonValue json )
        {
            RewardManager.GetInstance().ProcessCurrency( json , true ,false );
            if ( mRefreshEquipsDel != null )
            {
                mRefreshEquipsDel();
            }
        }
    }
}
