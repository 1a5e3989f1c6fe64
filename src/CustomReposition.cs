/*
 * Places active children in a grid from the top-right, moving left by cellWidth per column and
 * down by cellHeight per row, with count columns per row. count must be above zero.
 */
using UnityEngine;
public class CustomReposition : MonoBehaviour {
    public float cellWidth = 0;
    public float cellHeight = 0;
    public int count;

    public void MyRepositionFuncTopRight()
    {
        int index = 0;
        foreach (Transform t in transform) {
            if (!t.gameObject.activeSelf) continue;
            Vector3 v = t.localPosition;
            v.x = (index % count) * -1 * cellWidth;
            v.y = index / count * -1 * cellHeight;
            t.localPosition = v;
            index++;
        }
    }

}
