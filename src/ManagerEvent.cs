/// <summary>
/// Holds string constants that name manager-level events: a manager finishing setup, all managers
/// being ready, the first-pay activity, navigation data and tip setup. Being const, their values
/// are compiled into callers.
/// </summary>
public class ManagerEvent {
    //Manager Event
    //Manager 初始化完成
    public const string GUIDE_MANAGER_INIT = "Guide_Manager_Init";
    public const string ACTIVITY_MANAGER_FIRST_PAY = "Activity_Manager_First_pay";
    public const string MANAGER_ALL_INIT_COMPLETE = "Manager_All_Init_Complete";

    /*
     * 导航数据变化,在导航manager中发出，在导航ui中监听该事件刷新状态
     */
    public const string NAVIGATION_DATA_MANAGER_EVENT = "NavigationDataEvent";

    public const string NAVIGATION_DATA_EVENT = "NavigationDataStoryEnoughEvent";

    /*
     * Tip 管理器初始化完成事件
     */
    public const string MANAGER_TIP_EVENT = "Manager_Tip_Event";
}
