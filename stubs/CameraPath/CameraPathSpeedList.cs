// Stand-in for the Camera Path animation asset: the speed keys of a path, switched on or off as a whole.
public class CameraPathSpeedList
{
    public bool listEnabled;
}
