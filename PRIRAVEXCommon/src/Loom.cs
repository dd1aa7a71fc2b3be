namespace PRIRAVEXCommon
{
    /// <summary>
    /// LordeMex.Loom under this namespace's name.
    /// </summary>
    public class Loom : LordeMex.Loom
    {
    }
}
