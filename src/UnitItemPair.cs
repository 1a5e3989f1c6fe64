/*
 * Serializable FactoryItemPair that adds integer width and height fields.
 */
using System;
using UnityEngine;

[System.Serializable]
public class UnitItemPair : FactoryItemPair
{
    public int width;
    public int height;
}
