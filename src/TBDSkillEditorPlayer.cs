/*
 * Drives the skill editor scene: the constructor builds the battle context from the model's JSON
 * and listens for editor cast events. Each cast is played through DoReceiveImpl unless an effect
 * is pausing, extra events go straight to their target view, and OnDestory removes the listener.
 */
using UnityEngine;

public class TBDSkillEditorPlayer : TBDBasePlayer
{
    public  TBDSkillEditorPlayer(TBDPlayerModel model) : base(model)
    {
        JsonValue json = model_.GetBattleJson();
        EventNotificationCenter.GetInstance().AddListener<TBSkillEvent>("event_skilleditor_cast_skill", OnCastSkill);
        StartBattle(json);
    }

    private void StartBattle(JsonValue json)
    {
        TBBattleContext.GetInstance().Create(json);
    }

    public void DoReceive(TBSkillEvent tbEvent)
    {
        if (tbEvent.IsExtraEvent())
        {
            string extraEvent = tbEvent.GetExtraKey();
            TBDViewAgent viewAgent = model_.GetViewAgent(tbEvent.GetTarget());
            viewAgent.DoExtraPlay(tbEvent);
            return;
        }

        Debug.Log("build DoReceiveImpl ");
        model_.StartCoroutine(DoReceiveImpl(tbEvent));
    }


    public override void OnDestory()
    {
        Debug.Log("destory");
        // Removes the same listener added in the constructor, so a destroyed player no longer gets
        // casts.
        EventNotificationCenter.GetInstance().RemoveListener<TBSkillEvent>("event_skilleditor_cast_skill", OnCastSkill);
    }

    void OnCastSkill(TBSkillEvent skillEvent)
    {
        // Casts that arrive while an effect is pausing are dropped, not queued.
        if (!isEffectPause_)
        {
            Debug.Log("build DoReceiveImpl ");
            model_.StartCoroutine(DoReceiveImpl(skillEvent));
        }
    }
}
