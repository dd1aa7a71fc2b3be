using System;
using System.Collections.Generic;
using Retrofit.Methods;
using Retrofit.Parameters;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Lobby;
using UniRx;

namespace ResClassify.Scripts.Api
{
    /// <summary>
    /// 教育游戏大厅Api
    /// </summary>
    public interface IGameLobbyApi
    {
        /// <summary>
        /// 获取大厅数据(GET /api/product/search)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/search")]
        IObservable<BaseEntry<LobbyItem>> GetLobbyListOld([Query("playerid")] int playerId, [Query("text")] string word,[Query("page")] int page,
            [Query("size")] int size, [Query("sorts")] string sorts, [Query("type")] string type);

        /// <summary>
        /// 获取大厅数据(GET /api/product/search)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/search")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetLobbyList([Query("projectid")] int projectId, [Query("word")] string word, [Query("page")] int page,
            [Query("size")] int size, [Query("sorts")] string sorts, [Query("type")] string type);

        /// <summary>
        /// 获取大厅数据(GET /api/product/detail/{productid})
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/detail/{productid}")]
        IObservable<LobbyDetailItem> GetResDetails([Path("productid")] string resId, [Query("playerid")] int playerId);

        /// <summary>
        /// 收藏资源(POST /api/product/collect)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/collect")]
        IObservable<string> CollectById([Body]CollectBody collectBody);
        
        /// <summary>
        /// 取消收藏(POST /api/product/cancelcollect)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/cancelcollect")]
        IObservable<string> CancelCollectById([Body] CollectBody collectBody);

        /// <summary>
        /// 获取资源评分(GET /api/product/score/{productid})
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/score/{productid}")]
        IObservable<LobbyScoreItem> GetResScoreInformation([Path("productid")] string resId);
        
        /// <summary>
        /// 为资源评分(POST /api/product/score)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/score")]
        IObservable<string> SetResScore([Body]SetScoreBody setScoreBody);

        /// <summary>
        /// 获取用户评分(GET /api/product/playerscore)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/playerscore")]
        IObservable<LobbyPlayerScoreItem> GetPlayerScore([Query("productid")] string resId,[Query("playerid")] int playerId,[Query("version")] string version);
        
        /// <summary>
        /// 获取游戏标签(GET /api/product/gametags/{productid})
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/gametags/{productid}")]
        IObservable<LobbyTagsItem> GetGameTags([Path("productid")] string resId);
        
        /// <summary>
        /// 设置游戏标签(POST /api/product/gametags)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/gametags")]
        IObservable<string> SetGameTags([Body]SetTagBody setTagBody);

        /// <summary>
        /// 获取教育目标标签(GET /api/product/edutags/{productid})
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/edutags/{productid}")]
        IObservable<LobbyTagsItem> GetEduTags([Path("productid")] string resId);
        
        /// <summary>
        /// 设置教育目标标签(POST /api/product/edutags/)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/edutags/")]
        IObservable<string> SetEduTags([Body]SetTagBody setTagBody);

        /// <summary>
        /// 更新历史(GET /api/product/introduction)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/introduction")]
        IObservable<List<LobbyUpdateItem>> GetHistoryList([Query("productid")] string resId, [Query("playerid")] int playerId);

        /// <summary>
        /// 玩家收藏列表(GET /api/product/collectlist)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/collectlist")]
        IObservable<BaseEntry<LobbyItem>> GetCollectList([Query("playerid")] int playerId,[Query("page")] int page,[Query("size")] int size);

        /// <summary>
        /// 玩家记录列表(GET /api/product/playrecently)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/playrecently")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetPlayerRecordList([Query("playerid")] int playerId);

        /// <summary>
        /// 相关推荐列表(GET /api/product/recommand/{productid})
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/recommand/{productid}")]
        IObservable<LobbyRecommandEntry> GetRecommandList([Path("productid")] string resId);
        
        /// <summary>
        /// 获取地图详情(GET /api/product/personalproductdetail)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/personalproductdetail")]
        IObservable<LobbyDetailItem> GetPersonalDetail([Query("productid")] string resId, [Query("playerid")] int playerId);

        /// <summary>
        /// 获取模板列表(GET /api/product/baseproducts)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/baseproducts")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetTemplateList(
            [Query("playerid")] int playerId, [Query("page")] int page,[Query("size")] int size,[Query("sorts")] string sorts);
        
        /// <summary>
        /// 获取个人地图列表(GET /api/product/personalproductlist)
        /// </summary>
        /// <returns></returns>
        [Get("/api/product/personalproductlist")]
        IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalList(
            [Query("playerid")] int playerId, [Query("page")] int page, [Query("size")] int size, [Query("sorts")] string sorts);
        
        /// <summary>
        /// 删除个人地图(DELETE /api/product/personalproduct)
        /// </summary>
        /// <returns></returns>
        [Delete("/api/product/personalproduct")]
        IObservable<string> DelPersonnalProduct(
            [Query("playerid")] int playerId, [Query("productid")] string resId);
        
        /// <summary>
        /// 下架个人地图(POST /api/product/soldout)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/soldout")]
        IObservable<string> UnshelveProduct([Body]UnshelveBody unshelveBody);
        
        /// <summary>
        /// 修改地图命名(POST /api/product/rename)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/rename")]
        IObservable<string> RenameProduct([Body]LobbyRenameBody lobbyRename);

        /// <summary>
        /// 记录资源启动信息(POST /api/product/record)
        /// </summary>
        /// <returns></returns>
        [Post("/api/product/record")]
        IObservable<string> RecordProduct([Body]RecordBody lobbyRecord);
    }
}
