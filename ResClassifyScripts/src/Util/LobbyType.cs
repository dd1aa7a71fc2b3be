/*
 * Int-backed lobby display kinds; None is the zero default.
 */
namespace ResClassify.Scripts.Util
{
    /// <summary>
    /// lobby显示类型
    /// </summary>
    public enum LobbyType : int
    {
        None = 0,
        NormalLobby = 1,
        GameLobby = 2
    }
}
