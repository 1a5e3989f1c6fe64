/*
 * Six placement options valued zero to five: four corners, then an up and a down arrow.
 */
using UnityEngine;

public enum ArrowPos
{
    left_up = 0,
    right_up ,
    left_down ,
    right_down,
    up_arrow,
    down_arrow,
}
