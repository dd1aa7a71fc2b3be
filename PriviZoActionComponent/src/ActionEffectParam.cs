namespace PriviZo.ActionComponent
{
    /// <summary>
    /// The options of an effect template (ActionData.baseParam), which the editor's effect options read
    /// and write: by their type (the enums) and by their names (times, oneByOne, delayPercent).
    /// </summary>
    public class ActionEffectParam
    {
        public ActionEnterPoint enterPoint;
        public ActionRotateAxis rotateAxis;
        public BlendDirection blendDirection;
        public BlendAnchor blendAnchor;
        public ActionStrength strength;
        public ActionAxis axis;
        // How often it plays (0: on and on); for a model's one-time effects, how far it turns (0.5: half)
        public float times = 1;
        public bool oneByOne;
        // The delay between the characters' runs, as a part of one run (0 to 1)
        public float delayPercent;
    }
}
