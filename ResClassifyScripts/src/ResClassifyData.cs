/*
 * Wraps calls on FrontCategoryApiService and GameLobbyApiService in cold UniRx observables, and
 * each subscription sends one service request. Each wrapper subscribes to the service observable
 * inside Observable.Create, forwards its first value with OnNext and then completes, or passes the
 * service error on through OnError. The shared state is ResInfoConfig.Instance, which supplies the
 * area and the project id and turns a filter's dimensionId key into the id that is sent. These
 * values are read when the observable is subscribed, not when the method is called. The three tag
 * and dimension lookups also hop through the main thread before subscribing to the service.
 */
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Bean.Lobby;
using ResClassify.Scripts.Service;
using ResClassify.Scripts.Util;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;


namespace ResClassify.Scripts
{
    /// <summary>
    /// Each method wraps one service call in an observable that emits a single value and then
    /// completes. The request starts only when the result is subscribed to.
    /// </summary>
    public class ResClassifyData : ISingleton<ResClassifyData>
    {

        /// <summary>
        /// Emits the category list for the filter's mapped dimension and its tagId, unchanged from
        /// the service.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategory(FrontCategoryFliter fliter)
        {
            // A null filter returns null rather than an observable, so callers must check before
            // chaining.
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryFliter == null!!!");
                return null;
            }

            // GetCurrentTagByKey runs here at call time only for logging, and again inside the
            // lambda at subscription time. If the current tags change between calling and
            // subscribing, the id that is logged can differ from the id that is sent. Both lines
            // log at error level on every call that has a filter.
            Debug.LogError(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId));
            Debug.LogError(fliter.dimensionId);

            // Each subscription issues a new request. Returning Disposable.Empty means disposing
            // the subscription does not cancel a request already sent.
            return Observable.Create<List<FrontCategoryItem>>(x =>
            {
                // The try covers only the synchronous part: building the service request and
                // subscribing to it. Failures that arrive later come through the error callback
                // below.
                try
                {
                    // dimensionId is a key, not the id itself. It is mapped through the tags Init
                    // stored, so this lookup depends on Init having completed.
                    FrontCategoryApiService.Instance.GetFrontCategory(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            // The outer sequence completes right after the first value. So a
                            // subscriber sees exactly one list on success, even if the service
                            // observable itself never completes.
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // Service errors are logged at plain Log level, not LogError, and are
                            // then passed to the subscriber.
                            Debug.Log("GetFrontCategory error!!!" + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    // In this method and GetFrontCategoryEntire, a synchronous exception is only
                    // logged. The subscriber then gets no value, no error and no completion, so a
                    // chain waiting on it stays pending.
                    Debug.Log("GetFrontCategory Exception!!!" + e.Message);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Same contract as GetFrontCategory, but calls the service's GetFrontCategoryEntire
        /// endpoint.
        /// </summary>
        public IObservable<List<FrontCategoryItem>> GetFrontCategoryEntire(FrontCategoryFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryFliter == null!!!");
                return null;
            }

            // As in GetFrontCategory, the mapped id and the raw key are logged at call time, and
            // the mapping is done again when subscribed.
            Debug.LogError(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId));
            Debug.LogError(fliter.dimensionId);

            return Observable.Create<List<FrontCategoryItem>>(x =>
            {
                try
                {
                    // Uses the same mapped dimension and tagId as GetFrontCategory. Only the
                    // service endpoint differs.
                    FrontCategoryApiService.Instance.GetFrontCategoryEntire(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            Debug.Log("GetFrontCategoryEntire error!!!" + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    // The catch only logs, as in GetFrontCategory, so the subscriber is not told
                    // about a synchronous failure.
                    Debug.Log("GetFrontCategoryEntire Exception!!!" + e.Message);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Emits one BaseEntry page of resources for a filtered category. The service call it makes
        /// is GetCategoryCopyList.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetFrontCategoryList(FrontCategoryResFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("FrontCategoryResFliter == null!!!");
                return null;
            }

            // page, size, sorts and words pass to the service unchanged; this layer adds no bounds
            // or defaults.
            return Observable.Create<BaseEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // The argument order is mapped dimension id, tagId, words, page, size, sorts.
                    // GetResSearchDetail uses the same order with a different endpoint.
                    FrontCategoryApiService.Instance.GetCategoryCopyList(ResInfoConfig.Instance.GetCurrentTagByKey(fliter.dimensionId), fliter.tagId, fliter.words, fliter.page, fliter.size, fliter.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            // ret is the same reference as info. The page is forwarded without
                            // copying or filtering.
                            var ret = info;

                            x.OnNext(ret);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            Debug.Log("GetFrontCategoryList error!!!" + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {

                    // Exceptions thrown while building or subscribing to the request reach the
                    // subscriber through OnError.
                    x.OnError(e);
                    Debug.Log("GetFrontCategoryList Exception!!!" + e.Message);
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Init uses this on the Previous path. "VR_LIFE" is sent together with the configured
        /// area, and Init stores the result through SetCurrentTag.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByArea()
        {
            return Observable.Create<List<FrontCategoryTagItem>>(x =>
            {
                try
                {
                    // GetArea is read when the observable is subscribed, so a change to the
                    // configured area before then is picked up.
                    FrontCategoryApiService.Instance.GetTagDimensionByArea("VR_LIFE", ResInfoConfig.Instance.GetArea())
                        .SubscribeOn(Scheduler.ThreadPool)
                        .SubscribeOnMainThread()
                        .Subscribe(info =>
                        {

                            var ret = info;

                            x.OnNext(ret);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // The area and the error message are joined with no separator between
                            // them.
                            Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea() + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    // Unlike the error callback, this log line includes the area but not the
                    // exception message.
                    Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetArea());
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Init uses this on the Current path. The tag list is looked up by the configured project
        /// id instead of by area.
        /// </summary>
        public IObservable<List<FrontCategoryTagItem>> GetTagDimensionByProjectId()
        {
            return Observable.Create<List<FrontCategoryTagItem>>(x =>
            {
                try
                {
                    // The project id is read from ResInfoConfig at subscription time. It is the
                    // only argument this lookup sends.
                    FrontCategoryApiService.Instance.GetTagDimensionByProjectId(ResInfoConfig.Instance.GetProjectId())
                        .SubscribeOn(Scheduler.ThreadPool)
                        .SubscribeOnMainThread()
                        .Subscribe(info =>
                        {
                            var ret = info;

                            x.OnNext(ret);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // The label says GetTagDimensionByArea and "area", but the value
                            // logged is the project id. Search the logs by that label, not by this
                            // method's name.
                            Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetProjectId() + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetProjectId());
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Returns one tag item rather than a list. "RESOURCE_STORE" is passed with the project id
        /// to pick which dimension is returned.
        /// </summary>
        public IObservable<FrontCategoryTagItem> GetDimensionByProjectId()
        {
            return Observable.Create<FrontCategoryTagItem>(x =>
            {
                try
                {
                    // The project id and the fixed dimension name are read or passed at
                    // subscription time. The single tag item from the service is emitted as is.
                    FrontCategoryApiService.Instance.GetDimensionIdByProjectId(ResInfoConfig.Instance.GetProjectId(), "RESOURCE_STORE")
                        .SubscribeOn(Scheduler.ThreadPool)
                        .SubscribeOnMainThread()
                        .Subscribe(info =>
                        {

                            var ret = info;

                            x.OnNext(ret);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // The label is shared with the two tag-list methods, so a log line
                            // alone does not tell which of the three failed.
                            Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetProjectId() + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetTagDimensionByArea error!!! area = " + ResInfoConfig.Instance.GetProjectId());
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// id, category and platform are passed to the service unchanged.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetResDownLoadUrl(string id, string category, string platform)
        {
            return Observable.Create<FrontCategoryResUrl>(x =>
            {
                try
                {
                    // Neither argument is checked here. Null or empty strings reach the service as
                    // they are.
                    FrontCategoryApiService.Instance.GetResDownLoadUrl(id, category, platform)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            Debug.Log("GetResDownLoadUrl error!!!" + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetResDownLoadUrl error!!!" + e.Message);
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// A null request returns null without logging. dimensionId is mapped through the current
        /// tags, as in the category queries.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetResSearchDetail(FrontCategoryResFliter request)
        {
            if (request == null)
            {
                return null;
            }

            return Observable.Create<BaseEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // The page, size, sorts and words fields pass through without bounds or
                    // defaults, as in GetFrontCategoryList.
                    FrontCategoryApiService.Instance.GetResSearchDetail(ResInfoConfig.Instance.GetCurrentTagByKey(request.dimensionId),
                        request.tagId, request.words, request.page, request.size, request.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // This method logs under the label GetSpecialRecommendationsList, both
                            // here and in the catch. Searching for GetResSearchDetail will not
                            // find its failures.
                            Debug.Log("GetSpecialRecommendationsList error!!!" + error.Message);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetSpecialRecommendationsList error!!!" + e.Message);
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// The keyword is forwarded as given. Null and empty values get no special handling here.
        /// </summary>
        public IObservable<SandboxWordItem> GetSandboxWord(string keyword)
        {
            return Observable.Create<SandboxWordItem>(x =>
            {
                try
                {
                    // Each subscription sends a new lookup for the same keyword. Nothing is cached
                    // in this class.
                    FrontCategoryApiService.Instance.GetSandboxWord(keyword)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // The keyword is logged under the label "id", and the error message is
                            // written as a separate log line.
                            Debug.Log("GetSandboxWord error!!! id = " + keyword);
                            Debug.Log(error.Message);
                            x.OnError(error);
                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetSandboxWord error!!! id = " + keyword);
                    Debug.Log("e:" + e.Message);
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Service errors reach the subscriber here as OnError.
        /// </summary>
        public IObservable<List<FrontCategoryResItem>> GetRelationList(string resId, string formatType)
        {
            return Observable.Create<List<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // resId and formatType go to the service unchanged. The emitted list is
                    // whatever the service returns, including an empty list.
                    FrontCategoryApiService.Instance.GetRelationList(resId, formatType)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            Debug.Log("GetRelationList error!!! id = " + resId);
                            Debug.Log(error.Message);
                            x.OnError(error);
                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetRelationList error!!! id = " + resId);
                    Debug.Log("e:" + e.Message);
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Takes the same arguments as GetResDownLoadUrl but calls a separate service endpoint.
        /// </summary>
        public IObservable<FrontCategoryResUrl> GetFrontCategoryResourcesUrl(string id, string category, string platform)
        {
            return Observable.Create<FrontCategoryResUrl>(x =>
            {
                try
                {
                    FrontCategoryApiService.Instance.GetFrontCategoryResourcesUrl(id, category, platform)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // Neither this log line nor the catch includes the error message or
                            // the arguments. Only the subscriber's OnError carries the details.
                            Debug.Log("GetFrontCategoryResourcesUrl error!!!");
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetFrontCategoryResourcesUrl error!!!");
                }


                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Emits a single item looked up by resId.
        /// </summary>
        public IObservable<FrontCategoryResItem> GetFrontCategoryResInfo(string resId)
        {
            return Observable.Create<FrontCategoryResItem>(x =>
            {
                try
                {
                    // resId is not checked, so a null id reaches the service and any failure comes
                    // back through OnError.
                    FrontCategoryApiService.Instance.GetFrontCategoryResInfo(resId)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                            x.OnError(error);

                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetFrontCategoryResInfo error!!! id = " + resId);
                }


                return Disposable.Empty;
            });
        }


        /// <summary>
        /// Lobby lists are scoped by playerId and go through GameLobbyApiService, so they do not
        /// depend on the tags loaded in Init.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetPersonalList(LobbyItemFliter fliter)
        {
            // Both lobby methods return null for a null filter after an error-level log, just as
            // the category methods do. Callers must check before chaining.
            if (fliter == null)
            {
                Debug.LogError("LobbyItemFliter == null!!!");
                return null;
            }

            return Observable.Create<BaseEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // playerId, page, size and sorts are forwarded without changes. No dimension
                    // mapping happens here.
                    GameLobbyApiService.Instance.GetPersonalList(fliter.playerId, fliter.page, fliter.size, fliter.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            // The log label GetLobbyList is the same in GetTemplateList, so log
                            // lines alone do not show which lobby list failed.
                            Debug.Log("GetLobbyList error!!!" + error.Message);
                            x.OnError(error);
                        });
                }
                catch (Exception e)
                {
                    x.OnError(e);
                    Debug.Log("GetLobbyList Exception!!!" + e.Message);
                }
                return Disposable.Empty;
            });
        }

        /// <summary>
        /// Same contract as GetPersonalList, but calls the template list endpoint.
        /// </summary>
        public IObservable<BaseEntry<FrontCategoryResItem>> GetTemplateList(LobbyItemFliter fliter)
        {
            if (fliter == null)
            {
                Debug.LogError("LobbyItemFliter == null!!!");
                return null;
            }

            return Observable.Create<BaseEntry<FrontCategoryResItem>>(x =>
            {
                try
                {
                    // Argument order and handling match GetPersonalList. Only the endpoint on
                    // GameLobbyApiService differs.
                    GameLobbyApiService.Instance.GetTemplateList(fliter.playerId, fliter.page, fliter.size, fliter.sorts)
                        .SubscribeOn(Scheduler.ThreadPool)
                        .Subscribe(info =>
                        {
                            x.OnNext(info);
                            x.OnCompleted();
                        }, (error) =>
                        {
                            Debug.Log("GetLobbyList error!!!" + error.Message);
                            x.OnError(error);
                        });
                }
                catch (Exception e)
                {
                    // OnError is raised before logging, so the subscriber's error handler runs
                    // before this log line is written.
                    x.OnError(e);
                    Debug.Log("GetLobbyList Exception!!!" + e.Message);
                }
                return Disposable.Empty;
            });
        }
    }
}
