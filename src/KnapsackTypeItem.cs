/*
 * A serializable pair of an integer id and a text description.
 */
using System;

[Serializable]
public class KnapsackTypeItem
{
    public int id;
    public string desc;

}
