// Stand-in for the Camera Path animation asset: an event point of a path, sent to its target object.
using UnityEngine;

public class CameraPathEvent
{
    public GameObject target;
}
