using System;
using ResClassify.Scripts.Bean.Account;
using Retrofit.Methods;
using Retrofit.Parameters;
using UniRx;

namespace ResClassify.Scripts.Api
{
    /// <summary>
    /// Account endpoints of the business service: sign-out, the user's details and the avatar.
    /// </summary>
    public interface IAccountApi
    {
        /// <summary>
        /// Ends the session of the token (DELETE /v1.0/tokens/{access_token})
        /// </summary>
        [Delete("/v1.0/tokens/{access_token}")]
        IObservable<string> Logout([Path("access_token")] string accessToken);

        /// <summary>
        /// Changes the user's details and returns them as stored (PUT /v1.0/users/{user_id})
        /// </summary>
        [Put("/v1.0/users/{user_id}")]
        IObservable<UserInfoBody> ModifyUserInfo([Path("user_id")] string userId, [Body] UserInfoBody userInfoBody);

        /// <summary>
        /// A file-service session and the folder an avatar is uploaded to (GET /v1.0/avatars/session)
        /// </summary>
        [Get("/v1.0/avatars/session")]
        IObservable<SetAvatarSessionInfo> GetCommonSession();

        /// <summary>
        /// The download address of the avatar at path (GET /v1.0/avatars/{path})
        /// </summary>
        [Get("/v1.0/avatars/{path}")]
        IObservable<string> GetAvatar([Path("path")] string path);
    }
}
