/*
 * Plays the assigned clip through AudioManager whenever this object's click listener fires.
 */
using UnityEngine;

public class ButtonSound : MonoBehaviour
{
    public AudioClip btnClip;

    void Start()
    {
        UIEventListener.Get(gameObject).onClick = OnClickBtn;
    }

    void OnClickBtn(GameObject go)
    {
        AudioManager.GetInstance().PlaySound(btnClip);
    }
}
