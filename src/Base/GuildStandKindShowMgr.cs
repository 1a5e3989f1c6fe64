/*
 * Guild stand kind display manager that records whether it serves the warehouse.
 */
namespace Base {
    public class GuildStandKindShowMgr {
        private bool mIsWarehouse;

        public GuildStandKindShowMgr(bool isWarehouse) {
            mIsWarehouse = isWarehouse;
        }
    }
}
