/// <summary>
/// Thirteen statistic event kinds, Register at 0 through ExitGame at 12.
/// </summary>
public enum StatType
{
    Register,
    LoginServer,
    LoginGame,
    CreateRole,
    RoleLevelUp,
    VipLevelUp,
    StartStoryBattle,
    EndStoryBattle,
    TutorialCompletion,
    PayConfirm,
    GameReady,
    LogoutGame,
    ExitGame,
}
