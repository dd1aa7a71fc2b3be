// Stand-in for the Camera Path animation asset: the field-of-view keys of a path, switched on or off as a whole.
public class CameraPathFOVList
{
    public bool listEnabled;
}
