/*
 * Editor gizmo that draws two blue six-spoke hex markers, one at the origin and one a unit along
 * x.
 */
using UnityEngine;

public class hextest : MonoBehaviour
{
    void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;

        DrawHex(Vector3.zero);
        DrawHex(new Vector3(1, 0, 0));
    }

    void DrawHex(Vector3 pos)
    {
        // a is half a unit and b a quarter; c is sqrt(3)/2, about 0.866, and d is half of c, about
        // 0.433.
        float a = 0.5f;
        float b = 0.25f;
        float c = Mathf.Sqrt(3) / 2.0f;
        float d = c / 2.0f;

        // Six spokes from pos, 60 degrees apart and each 0.5 long: for (0.433, 0.25), the length
        // is sqrt(0.1875 + 0.0625) = 0.5.
        Gizmos.DrawLine(pos,pos+new Vector3(0,0,a));
        Gizmos.DrawLine(pos,pos+new Vector3(0,0,-a));
        Gizmos.DrawLine(pos,pos+new Vector3(d,0,b));
        Gizmos.DrawLine(pos,pos+new Vector3(d,0,-b));
        Gizmos.DrawLine(pos,pos+new Vector3(-d,0,b));
        Gizmos.DrawLine(pos,pos+new Vector3(-d,0,-b));
    }
}
