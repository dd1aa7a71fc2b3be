/*
 * Numbers the kinds of option an effect selection can edit from 0 to 10, with one prefixed alias
 * per kind.
 */
namespace SylaTec
{
    /// <summary>
    /// Which kind of option an action effect selection edits.
    /// </summary>
    public enum ActionEffectSelectionType
    {
        Point = 0,
        Direction = 1,
        ModelDirection = 2,
        SwingTextDirection = 3,
        FlowDirection = 4,
        OpenDirection = 5,
        Strength = 6,
        ModelStrength = 7,
        Rotation = 8,
        Times = 9,
        OneByOne = 10,

        /// <summary>
        /// Each Type-prefixed name equals its plain name, so TypeRotation and Rotation are both 8
        /// and compare equal.
        /// </summary>
        TypePoint = Point,
        TypeDirection = Direction,
        TypeModelDirection = ModelDirection,
        TypeSwingTextDirection = SwingTextDirection,
        TypeFlowDirection = FlowDirection,
        TypeOpenDirection = OpenDirection,
        TypeStrength = Strength,
        TypeModelStrength = ModelStrength,
        TypeRotation = Rotation,
        TypeTimes = Times,
        TypeOneByOne = OneByOne,
    }
}
