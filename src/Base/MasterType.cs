/*
 * Enum of master types with two members, valued 0 and 1.
 */
namespace Base
{
    public enum MasterType
    {
        Instensive,
        pithy,
    }
}
