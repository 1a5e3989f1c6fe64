/// <summary>
/// Bundles camera tuning values into one struct: distance and vertical limits, zoom, rotation and
/// drag speeds, damping times, and twist, pinch, drag and tap thresholds. Only the two
/// simultaneous-touch counts are integers.
/// </summary>
public struct CameraMoveParam
{
    public float minDistance;
    public float maxDistance;
    public float yMinLimit;
    public float yMaxLimit;
    public float zoomSpeed;
    public float pinchZoomSensitivity;
    public float xSpeed;
    public float dampSmoothTimeForRotation;
    public float dampSmoothTimeForZoom;
    public float dragSpeed;
    public float twistMinDot;
    public float twistMinRotation;
    public float pinchMinDot;
    public float pinchMinDistance;
    public float dragMoveTolerance;
    public int dragMaxSimultaneous;
    public float tapMoveTolerance;
    public float tapMaxDuration;
    public int tapMaxSimultaneous;
}
