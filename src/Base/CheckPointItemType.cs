/*
 * Declares a checkpoint item type enumeration that defines no named members.
 */
namespace Base
{
    public enum CheckPointItemType
    {
    }
}
