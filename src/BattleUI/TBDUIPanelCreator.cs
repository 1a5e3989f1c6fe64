namespace BattleUI
{
    /// <summary>
    /// TBD - TurnBasedDungeon. 回合制地下城.
    /// </summary>
    public class TBDUIPanelCreator
    {
        /// <summary>
        /// Only creates the battle panel; the behaviour argument is not used.
        /// </summary>
        public TBDUIPanelCreator(LSharpBehavior beh)
        {
            BattlePanelController.Create();
        }
    }
}
