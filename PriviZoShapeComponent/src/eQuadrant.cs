namespace PriviZo.ShapeComponent
{
    /// <summary>
    /// Quadrants are counted anticlockwise from +x,+y; zero means none.
    /// </summary>
    public enum eQuadrant
    {
        eQuadrantNone = 0,
        eQuadrantFirst = 1,   // | --- x, y
        eQuadrantSecend = 2,  // --- -x, y | 
        eQuadrantThird = 3,  // --- -x,-y
        eQuadrantForth = 4, // | ---  x,-y
    }
}
