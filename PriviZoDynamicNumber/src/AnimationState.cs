namespace PriviZo.DynamicNumber
{
    public enum AnimationState
    {
        Play,
        Pause,
        Stop
    }
}
