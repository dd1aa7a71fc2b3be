/*
 * Creates one persistent scene object named "ServerObj" carrying a FrontCategoryApiService, then
 * fetches tag dimensions through ResClassifyData, stores them in ResInfoConfig and reports the
 * outcome through a callback. Init reads ResClassifyConfig first, then chooses the project-id or
 * the area request by ServerType. GetServerObj hands out the created object afterwards.
 */
using ResClassify.Scripts.Adapter;
using ResClassify.Scripts.Bean;
using ResClassify.Scripts.Util;
using UnityEngine;
using UniRx;

namespace ResClassify.Scripts
{
    public class ResClassifyComponent
    {
        /// <summary>
        /// Assigned only when Init creates the object itself; if one already exists, this stays
        /// null.
        /// </summary>
        private GameObject ServerObj = null;

        public delegate void ComponentInitFinished(bool isSuccessed);
        public enum ServerType
        {
            Previous,
            Current
        }

        /// <summary>
        /// Shared instance created at type initialization; Init and GetServerObj both use its
        /// ServerObj field.
        /// </summary>
        public static ResClassifyComponent Instance = new ResClassifyComponent();


        public void Init(ComponentInitFinished finished, ServerType type = ServerType.Current)
        {
            // Runs on every Init call, even when the object already exists.
            ResClassifyConfig.Instance.ReadData();
            // GameObject.Find only sees active objects by name, so an active "ServerObj" stops a
            // second setup, and finished is then never called.
            var obj = GameObject.Find("ServerObj");
            if (null == obj)
            {
                ServerObj = new GameObject("ServerObj");
                // Keeps the object and its service alive across scene loads.
                GameObject.DontDestroyOnLoad(ServerObj);
                ServerObj.AddComponent<FrontCategoryApiService>();

                switch (type)
                {
                    case ServerType.Current:
                        GetDimensonsId(finished);
                        break;
                    case ServerType.Previous:
                        GetDimensonsIdOld(finished);
                        break;
                    default:
                        break;
                }

            }
            else
            {
                Debug.Log("ServerObj has already exit!!!!");
            }
        }

        private void GetDimensonsId(ComponentInitFinished finished)
        {
            //取得DimensonsID
            ResClassifyData.Instance.GetTagDimensionByProjectId()
                .BindLifecycle()
                .Subscribe(info =>
                {
                    // A null response triggers no callback at all; finished(true) fires only for
                    // non-null data.
                    if (info != null)
                    {
                        var infoList = info;
                        if (infoList != null)
                        {
                            ResInfoConfig.Instance.SetCurrentTag(infoList);
                        }

                        finished(true);
                    }


                }, (error) =>
                {
                    // Any error raised by the request reports false.
                    finished(false);
                });
        }

        private void GetDimensonsIdOld(ComponentInitFinished finished)
        {

            ResClassifyData.Instance.GetTagDimensionByArea()
                .BindLifecycle()
                .Subscribe(info =>
                {
                    // As above, a null response leaves finished uncalled.
                    if (info != null)
                    {
                        var infoList = info;
                        if (infoList != null)
                        {
                            ResInfoConfig.Instance.SetCurrentTag(infoList);
                        }

                        finished(true);
                    }



                }, (error) =>
                {
                    finished(false);
                });
        }

        /// <summary>
        /// Returns null with an error log when this instance did not create the object.
        /// </summary>
        public GameObject GetServerObj()
        {
            if (ServerObj != null)
            { return ServerObj; }
            else { Debug.LogError("!!!!!ServerObj ======= null !!!!"); return null; }
        }


    }
}
