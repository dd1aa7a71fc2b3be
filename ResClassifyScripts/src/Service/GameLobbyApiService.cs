/*
 * Exposes the lobby endpoints of IGameLobbyApi as a Unity component. Each method hands its
 * arguments, in declared order, to the inherited SendRequest and casts the result to the
 * interface's observable type. ResClassifyBaseService supplies IGameLobbyApi as the adapter's
 * interface type. This class replaces the base's server host with the lobby host in its own
 * SetBaseUrl. The static Instance is assigned in Awake, so it is null for callers that run before
 * this component has awakened.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ResClassify.Scripts.Api;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Lobby;
using Retrofit;
using Retrofit.Converter;
using Retrofit.Parameters;
using UniRx;
using UnityEngine;

namespace ResClassify.Scripts.Service
{
    public class GameLobbyApiService : ResClassifyBaseService<IGameLobbyApi>, IGameLobbyApi
    {
        /// <summary>
        /// Holds the component that ran Awake most recently; a second instance in the scene
        /// overwrites the first.
        /// </summary>
        public static GameLobbyApiService Instance;
        /// <summary>
        /// This field is distinct from the base class's private field of the same name, and only
        /// this class's SetBaseUrl assigns it.
        /// </summary>
        private Converter convert;

        /// <summary>
        /// This method is declared without override, so it hides the base Awake, which runs only
        /// through the explicit base.Awake call. Instance is set first. base.Awake then runs the
        /// adapter setup and calls SetBaseUrl through virtual dispatch, which reaches the override
        /// below. SetBaseUrl runs once more on the next line, and both runs pick the lobby host.
        /// </summary>
        private void Awake()
        {
            Instance = this;
            base.Awake();

            SetBaseUrl();
        }

        /// <summary>
        /// Chooses GetLobbyHost instead of the base's GetServerHost, so every request of this
        /// service targets the lobby host. It also skips the base's empty-host error log.
        /// </summary>
        protected override void SetBaseUrl()
        {
            baseUrl = ResInfoConfig.Instance.GetLobbyHost();
            convert = new DefalutConvert();
        }
        /// <summary>
        /// Passes six query values in the order playerid, text, page, size, sorts, type. The as
        /// cast yields null rather than throwing if SendRequest returns an object of another type.
        /// </summary>
        public IObservable<BaseEntry<LobbyItem>> GetLobbyListOld([Query("playerid")] int playerId, [Query("text")] string word, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts, [Query("type")] string type)
        {
            return SendRequest<BaseEntry<LobbyItem>>(playerId,word,page,size,sorts,type) as IObservable<BaseEntry<LobbyItem>>;
        }

        public IObservable<string> CollectById([Body] CollectBody collectBody)
        {
            return SendRequest<string>(collectBody) as IObservable<string>;
        }

        /// <summary>
        /// Takes the same body type and forwards it exactly as CollectById does; nothing in this
        /// method's code tells the two apart.
        /// </summary>
        public IObservable<string> CancelCollectById([Body] CollectBody collectBody)
        {
            return SendRequest<string>(collectBody) as IObservable<string>;
        }

        /// <summary>
        /// resId fills the productid path segment. playerId carries no parameter attribute but is
        /// still passed to SendRequest as the second argument.
        /// </summary>
        public IObservable<LobbyDetailItem> GetResDetails([Path("productid")] string resId, int playerId)
        {
            return SendRequest<LobbyDetailItem>(resId,playerId) as IObservable<LobbyDetailItem>;
        }

        public IObservable<LobbyScoreItem> GetResScoreInformation([Path("productid")] string resId)
        {
            return SendRequest<LobbyScoreItem>(resId) as IObservable<LobbyScoreItem>;
        }

        public IObservable<string> SetResScore([Body] SetScoreBody setScoreBody)
        {
            return SendRequest<string>(setScoreBody) as IObservable<string>;
        }

        public IObservable<LobbyTagsItem> GetGameTags([Path("productid")] string resId)
        {
            return SendRequest<LobbyTagsItem>(resId) as IObservable<LobbyTagsItem>;
        }

        public IObservable<string> SetGameTags([Body] SetTagBody setTagBody)
        {
            return SendRequest<string>(setTagBody) as IObservable<string>;
        }

        public IObservable<LobbyTagsItem> GetEduTags([Path("productid")] string resId)
        {
            return SendRequest<LobbyTagsItem>(resId) as IObservable<LobbyTagsItem>;
        }

        public IObservable<string> SetEduTags([Body] SetTagBody setTagBody)
        {
            return SendRequest<string>(setTagBody) as IObservable<string>;
        }

        /// <summary>
        /// Takes the same argument pair as GetResDetails, but here resId is a query value rather
        /// than a path segment.
        /// </summary>
        public IObservable<List<LobbyUpdateItem>> GetHistoryList([Query("productid")] string resId, int playerId)
        {
            return SendRequest<List<LobbyUpdateItem>>(resId,playerId) as IObservable<List<LobbyUpdateItem>>;
        }

        public IObservable<BaseEntry<LobbyItem>> GetCollectList([Query("playerid")] int playerId, [Query("page")] int page, [Query("size")] int size)
        {
            return SendRequest<BaseEntry<LobbyItem>>(playerId,page,size) as IObservable<BaseEntry<LobbyItem>>;
        }

        /// <summary>
        /// All three values are path segments, passed in the order product, player, version.
        /// </summary>
        public IObservable<LobbyPlayerScoreItem> GetPlayerScore([Path("productid")] string resId, [Path("playerid")] int playerId, [Path("version")] string version)
        {
            return SendRequest<LobbyPlayerScoreItem>(resId,playerId,version) as IObservable<LobbyPlayerScoreItem>;
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetPlayerRecordList([Query("playerid")] int playerId)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(playerId) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        /// <summary>
        /// Unlike GetLobbyListOld, it filters by projectid, sends the search text under the key
        /// word, and returns pages of FrontCategoryResItem.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetLobbyList([Query("projectid")] int projectId, [Query("word")] string word, [Query("page")] int page, [Query("size")] int size,
            [Query("sorts")] string sorts, [Query("type")] string type)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(projectId,word,page,size,sorts,type) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }
        //获取推荐介绍
        public IObservable<LobbyRecommandEntry> GetRecommandList([Path("productid")] string resId)
        {
            return SendRequest<LobbyRecommandEntry>(resId) as IObservable<LobbyRecommandEntry>;
        }


        /// <summary>
        /// Takes the same pair as GetResDetails, but both values are attributed query parameters.
        /// </summary>
        public IObservable<LobbyDetailItem> GetPersonalDetail([Query("productid")] string resId, [Query("playerid")] int playerId)
        {
            return SendRequest<LobbyDetailItem>(resId, playerId) as IObservable<LobbyDetailItem>;
        }

        public IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalList([Query("playerid")] int playerId, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(playerId, page, size,sorts) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        /// <summary>
        /// Arguments go out as player then product, the reverse of GetPersonalDetail's order.
        /// </summary>
        public IObservable<string> DelPersonnalProduct([Query("playerid")] int playerId, [Query("productid")] string resId)
        {
            return SendRequest<string>(playerId, resId) as IObservable<string>;
        }

        /// <summary>
        /// The body parameter has no Body attribute, unlike the other body-taking methods here, and
        /// is forwarded unchanged.
        /// </summary>
        public IObservable<string> UnshelveProduct(UnshelveBody body)
        {
            return SendRequest<string>(body) as IObservable<string>;
        }

        public IObservable<string> RenameProduct([Body] LobbyRenameBody lobbyRename)
        {
            return SendRequest<string>(lobbyRename) as IObservable<string>;
        }


        /// <summary>
        /// Uses the same query set, argument order and result type as GetPersonalList.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetTemplateList([Query("playerid")] int playerId, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts)
        {
            return SendRequest<BaseEntry<FrontCategoryResItem>>(playerId, page, size,sorts) as IObservable<BaseEntry<FrontCategoryResItem>>;
        }

        public IObservable<string> RecordProduct([Body] RecordBody lobbyRecord)
        {
            return SendRequest<string>(lobbyRecord) as IObservable<string>;
        }
    }
}
