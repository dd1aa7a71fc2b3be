using RallaTor.Scripts.Data;

namespace RallaTor.Scripts.Model
{
    /// <summary>
    /// Account login of the login panel: name and password, visitor, refresh token and the
    /// third-party pages, with the events that tell how it went.
    /// </summary>
    public interface ILogin
    {
        LoginSuccessEvent OnLoginSuccessEvent { get; set; }

        LoginFailedEvent OnLoginFailedEvent { get; set; }

        void Login(string userName, string password, OrganizationConfig org);

        void SetVisitorAccount(string username, string password, OrganizationConfig org);

        void VisitorLogin();

        void RefreshLogin(string username, string refreshToken);

        void Logout();

        string ThirdPartyUrl(PriviZo.Network.Login.LoginModule.ThirdPlatformType type);
    }
}
