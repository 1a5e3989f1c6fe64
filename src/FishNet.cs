/*
 * A net spawned where a bullet lands. Create instantiates the prefab, and Init places it under the
 * manager's tool holder at the bullet, scales it, plays its sound and starts Control. While it
 * lives, OnTriggerEnter records each fish it touches. Control waits a few frames, has each fish
 * not yet caught compute its catch against this net, then asks the manager to regenerate its check
 * value and save. Finally it waits for the net animation to end and destroys the net.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 渔网
/// </summary>
public class FishNet : MonoBehaviour
{
    public Animation netAnim;
    public AudioClip netAudioClip;

    FishCannonConfig fishCannonConfig_;

    /// <summary>
    /// Keyed by the fish's GameObject, so a fish whose several colliders all hit the net is stored
    /// only once.
    /// </summary>
    Dictionary<GameObject, Fish> fishMap_ = new Dictionary<GameObject, Fish>(GameObjectComparer.Default);
    FishBullet fishBullet_;
    bool isCatch_ = false;

    public static FishNet Create(GameObject preFishNet, FishBullet bulletObj)
    {
        GameObject fishNetObj = Instantiate(preFishNet);
        FishNet fishNetObject = fishNetObj.GetComponent <FishNet> ();
		fishNetObject.Init(bulletObj); 
        return fishNetObject; 
    }

    void Init(FishBullet fishBullet)
    {
        this.fishBullet_ = fishBullet;
        this.fishCannonConfig_ = FishManager.GetInstance().GetFishCannonConfig();

        // The scale is computed from the prefab's own scale and re-applied after reparenting. With
        // a prefab scale of 1 and netScale_ 1.5, the local scale under the holder becomes 1.5.
        Vector3 localScale = transform.localScale * fishCannonConfig_.netScale_;
        transform.parent = FishManager.GetInstance().GetToolHolder();
        transform.localScale = localScale;
        transform.position = fishBullet_.transform.position;
        transform.localEulerAngles = new Vector3(0f, 0f, 0f);
        
        AudioManager.GetInstance().PlaySound(netAudioClip);

        StartCoroutine(Control());
    }
        

    public void OnTriggerEnter(Collider collision)
    {
        GameObject tmpObj = null;
            
        if(collision.gameObject.CompareTag("fish"))
        {
            tmpObj = collision.gameObject;
        }
        else if(collision.transform.parent != null && collision.transform.parent.gameObject.CompareTag("fish"))
        {
            tmpObj = collision.transform.parent.gameObject;
        }
        if(tmpObj != null)
        {
            Fish fish = tmpObj.GetComponent<Fish>();
            fishMap_[tmpObj] = fish;
		}
    }

    public IEnumerator Control()
    {
        // In a Unity coroutine, yielding a plain number waits one frame, which gives trigger
        // events time to arrive.
        yield return 2;

        isCatch_ = true;

        // If nothing has been hit yet, it waits two more frames before computing catches.
        if(fishMap_.Count == 0)
        {
            yield return 0;
            yield return 0;
        }

        ComputeNetFish();

        FishManager.GetInstance().GenCheckValue();
        FishManager.GetInstance().Save();
        
        // The net is kept alive until its animation clip stops playing, and the check runs every
        // two frames.
        while(netAnim.IsPlaying(netAnim.clip.name))
        {
            yield return 0;
            yield return 0;
        }

        Destroy(gameObject);
    }

    public float GetNetPro()
    {
        return fishCannonConfig_.caughtRate_;
    }
        

    void ComputeNetFish()
    {
        foreach(var fish in fishMap_.Values)
        {
            // A fish that is already caught, for example by another net, is not tried again.
            if(fish.IsCaught())
            {
                continue;
            }
            fish.ComputeCatch(this);
        }
    }
}
