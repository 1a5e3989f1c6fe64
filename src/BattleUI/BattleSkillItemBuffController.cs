/*
 * Shows one buff entry in a skill item. Create clones a template under a parent, names the clone
 * after the skill event's id and fills it through RefreshBuff. RefreshBuff uses the event id as
 * the sprite name and the event data's "turn" value as the displayed count.
 */
using UnityEngine;
namespace BattleUI
{
public class BattleSkillItemBuffController
{
    protected UISprite buffIcon;
    protected UILabel BuffTimece;
    protected LSharpBehavior mBeh;
    public BattleSkillItemBuffController(LSharpBehavior behavior)
    {
        mBeh = behavior;
        buffIcon = mBeh.GetSprite("battle_buff_icon");
        BuffTimece = mBeh.GetLabel("battle_buff_num");

    }
    public static BattleSkillItemBuffController Create(GameObject parent, GameObject preItem, TBSkillEvent skillEvent)
    {
        // The template is switched on only for the clone and switched off again, so the clone is
        // created active while the template stays hidden.
        preItem.SetActive(true);
        GameObject item_obj = NGUITools.AddChild(parent, preItem);
        preItem.SetActive(false);
        item_obj.SetActive(true);
        // The clone is named with the event id as text, so entries under the parent can be told
        // apart by event.
        item_obj.name = skillEvent.GetEventId().ToString();
        BattleSkillItemBuffController controller = item_obj.GetControllerObj<BattleSkillItemBuffController>();
        controller.RefreshBuff(skillEvent);
        return controller;
    }

    public void RefreshBuff(TBSkillEvent skillEvent)
    {
        // If the behaviour or its object is gone, the refresh is skipped silently and the old icon
        // and count remain.
        if (mBeh == null || mBeh.gameObject == null)
        {
            return;
        }
        buffIcon.spriteName = skillEvent.GetEventId().ToString();
        JsonValue json = skillEvent.GetData();
        // The "turn" field is read as an integer and shown as plain text; for example, 2 is shown
        // as "2".
        BuffTimece.text = json.Get("turn").GetInt().ToString();
    }

    public void OnDestroy()
    {
    }


}
}
