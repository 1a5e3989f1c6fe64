/*
 * Plays a death sound as soon as the object awakes: the assigned deathClip if set, otherwise the
 * common death effect loaded by path.
 */
using UnityEngine;

public class PlayerModelSound : MonoBehaviour
{
    //死亡声音
    private const string common_death_clip = "Audio/soundEffect/common_death";
    //死亡声音
    public AudioClip deathClip;
    void Awake()
    {
        this.PlayDieClip();
    }
    
    //播放声音
    public void PlayDieClip()
    {
        if (deathClip == null)
        {
            AudioManager.GetInstance().PlaySoundEffect(common_death_clip);
            return;
        }
        AudioManager.GetInstance().PlaySound(deathClip);
    }
    
}
