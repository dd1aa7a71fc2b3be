namespace ND3DPPTCommon
{
    /// <summary>
    /// LordeMex.Loom under this namespace's name.
    /// </summary>
    public class Loom : LordeMex.Loom
    {
    }
}
