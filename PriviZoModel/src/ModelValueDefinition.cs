/*
 * Shared types for model loading. ModelLoadInfo carries one request's path, callbacks and result
 * between ThreedModelLoader and its caller. ImportTypeEnum names the stages raised in import
 * events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace PriviZo.Model
{
    /// <summary>
    /// Load state and result of a model.
    /// </summary>
    public class ModelLoadInfo
    {
        public string filePath;
        public bool loadSuccess;
        public GameObject mainAsset;
        public UnityEngine.Object[] allAssets;
        public UnityAction<ModelLoadInfo> completeAction;
        public UnityAction<float> progressAction;
    }


    public enum ImportTypeEnum
    {
        StartImport = 0,
        Importing = 1,
        Success = 2,
        Fail = 3,
        Abnormal = 4,
        OperationTypeCancle = 5,

        // The editor's names of the same steps
        AdjustValueMDA = StartImport,
        /// <summary>
        /// The aliases share values with the six stages, so Progress equals Importing, and a switch
        /// cannot list both as cases.
        /// </summary>
        Progress = Importing,
        Loading = Importing,
        Finish = Success,
        Complete = Success,
        OperationTypeSucc = Success,
        ExecError = Fail,
        DataError = Fail,
        OperationTypeFail = Fail,
        PlayError = Abnormal,
        PhysicalDeviceError = Abnormal,
    }
}// PriviZo namespace
