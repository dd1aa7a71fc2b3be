/*
 * Keeps one shared, lazily created list of models built from JSON strings. CreateModel parses the
 * text into a Model, stores it and passes its resource id to the caller's callback. Release
 * empties the list but keeps the shared instance.
 */
namespace EltaTix
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class ModelManager
    {
        private List<Model> _modelSet = new List<Model>();
        public static ModelManager _instance;
        private static object locker = new object();
        public static ModelManager Instance
        {
            get
            {
                // Checking again inside the lock stops two threads that both saw null from each
                // building an instance.
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new ModelManager();
                        }
                    }
                }
                return _instance;
            }
        }

        #region Constructors
        ModelManager() { }
        #endregion

        #region Public Functions
        public void CreateModel(string json, Action<int, /*result*/string> callback)
        {
            // Null or empty input returns early, and the callback is never invoked.
            if (string.IsNullOrEmpty(json))
                return;

            var model = new Model();
            model.Create(json);

            if (_modelSet != null) _modelSet.Add(model);
            Debug.Log($" ## Uni Output ## cls:ModelController func:OnReceiveModel info: receive model resID {model.Data.ResID}");

            callback?.Invoke(1, model.Data.ResID);
        }
        public void Release()
        {
            if (_modelSet != null)
            {
                _modelSet.Clear();
            }
        }
        #endregion
    }
}
