namespace EltaTix
{
    /// <summary>
    /// How often the user picked a transition, as saved in the search and hot records.
    /// </summary>
    public class TransitionUser
    {
        public int effectId;
        public int searchedCount;
    }
}
