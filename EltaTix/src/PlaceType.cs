namespace EltaTix {
    /// <summary>
    /// How a display template sets a page: facing forward, or tilted left, right or up
    /// ("Forward", "LeftTilt", "RightTilt", "UpTilt" in the template's settings).
    /// </summary>
    public enum PlaceType {
        forward,
        left,
        right,
        up,
    }
}
