namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Where an entering action starts: near the camera or far from it.
    /// </summary>
    public enum ActionEnterPoint
    {
        PointNear,
        PointFar,
    }
}
