/*
 * Shows the battle panel's auto-complete button and wires its click to the player model's
 * auto-complete callback, which runs only if one is set at click time.
 */
using System.Collections;
using UnityEngine;
using BattleUI;

public class AutoCompleteHandler
{
    protected LSharpBehavior mBehavior;

    public AutoCompleteHandler(LSharpBehavior behaviour)
    {
        mBehavior = behaviour;
    }

    IEnumerator OnReady(int battleId)
    {
        LSharpBehavior beh = TBDPlayerModel.GetInstance().battlePanelGo.GetComponent<LSharpBehavior>();
        BattlePanelController battlePanel = BaseBehavior.GetControllerObj<BattlePanelController>(beh.gameObject);
        GameObject autoCompleteBtn = battlePanel.GetAutoCompleteBtn();
        autoCompleteBtn.SetActive(true);
        // Assigning onClick replaces any earlier handler rather than adding one, so repeated calls
        // leave a single callback wired.
        UIEventListener.Get(autoCompleteBtn).onClick = OnAutoComplete;
        yield return 0;
    }

    void OnAutoComplete(GameObject go)
    {
        if (TBDPlayerModel.GetInstance().onAutoCompleteCallback != null)
        {
            TBDPlayerModel.GetInstance().onAutoCompleteCallback();
        }
    }
}
