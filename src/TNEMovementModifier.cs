/*
 * Lets a component attach per tile type move modifiers. Each entry defaults to the Normal tile
 * type and a zero modifier.
 */
using UnityEngine;
using System.Collections.Generic;

public class TNEMovementModifier : MonoBehaviour 
{
    [System.Serializable]
    public class MovementInfo
    {
        public TileNode.TileType tileType = TileNode.TileType.Normal;
        public int movesModifier = 0;
    }

    public List<MovementInfo> moveInfos = new List<MovementInfo>();
}
