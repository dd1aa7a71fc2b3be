namespace EltaTix
{
    /// <summary>
    /// A category of transitions, from ThirdPlugins/Transition/TransitionGroup.ini (keyed there by
    /// the tag its effects carry).
    /// </summary>
    public class TransitionGroup
    {
        /// <summary>
        /// The tag of the category's effects, also its language key.
        /// </summary>
        public string GroupLanguageKey;

        /// <summary>
        /// The name the category's toggle shows.
        /// </summary>
        public string GroupName;
    }
}
