// Stand-in for the Camera Path animation asset: an event point of a path, sent to its target object as the
// message eventName when the camera passes percent (0..1).
using UnityEngine;

public class CameraPathEvent
{
    public GameObject target;
    public string eventName;
    public float percent;
}
