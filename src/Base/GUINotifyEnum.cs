/*
 * GUI notification kinds; the single member has value 0.
 */
namespace Base
{
    public enum GUINotifyEnum
    {
        GUI_TIP_SHOM
    }
}
