namespace PriviZo.ActionComponent
{
    /// <summary>
    /// One animation of a page: the item it plays on, its template, how it starts, its speed and
    /// its sound.
    /// </summary>
    public class ActionData
    {
        public string itemId = string.Empty;
        public string actionTemplateId = string.Empty;
        public ActionStartType startType;
        public ActionSpeedType speedType;
        public ActionSoundType soundType;
        public string soundId = string.Empty;
        public string soundPath = string.Empty;
    }
}
