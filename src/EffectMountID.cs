/*
 * Serializable effect mount points: zero means no key, then root, head, body, both hands and two
 * bullet slots.
 */
using UnityEngine;

[System.Serializable]
public enum EffectMountID
{
    null_key = 0,
    root = 1,
    head = 2, 
    body = 3, 
    leftHand = 4, 
    rightHand = 5,
    bullet1 = 6,
    bullet2 = 7,
}
