/*
 * Swaps a renderer to mDeadMat when the boss_dead event fires, subscribing in Awake and
 * unsubscribing in OnDestroy so a destroyed component no longer receives the event.
 */
using UnityEngine;

/// <summary>
/// 监听BOSS死亡，把场景中的角色切换为黑白材质
/// </summary>
public class CharactorChangeDeadMaterial : MonoBehaviour
{
    public Renderer mRenderer;
    public Material mNormalMat;
    public Material mDeadMat;
    private void Awake()
    {
        EventNotificationCenter.GetInstance().AddListener("boss_dead", BossDead);
    }
    private void OnDestroy()
    {
        EventNotificationCenter.GetInstance().RemoveListener("boss_dead", BossDead);
    }
    private void ResetMat()
    {
        if (mRenderer != null && mNormalMat != null)
        {
            mRenderer.material = mNormalMat;
        }
    }
    public void BossDead()
    {
        // If either field is unassigned, the event does nothing.
        if (mRenderer != null && mDeadMat != null)
        {
            mRenderer.material = mDeadMat;
        }
    }
}
