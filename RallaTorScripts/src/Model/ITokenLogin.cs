namespace RallaTor.Scripts.Model
{
    /// <summary>
    /// Login with a signed token handed over by another program, and the account server it asks.
    /// </summary>
    public interface ITokenLogin
    {
        LoginSuccessEvent OnLoginSuccessEvent { get; set; }

        LoginFailedEvent OnLoginFailedEvent { get; set; }

        void TokenLogin(string token);

        void TokenClone(string token, string method);

        string GetUcHost();

        void SetUCHost(PriviZo.Network.Login.LoginModule.UCHostVersion hostVer, PriviZo.Network.Login.LoginModule.UCHostEnvironment env);
    }
}
