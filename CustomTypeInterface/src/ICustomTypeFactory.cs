using System;
using System.Collections.Generic;
using UnityEngine;

namespace CustomTypeInterface
{
    /// <summary>
    /// Turns a scene object into its build string and back, and names the resources it depends on.
    /// </summary>
    public interface ICustomTypeFactory
    {
        string GetBuildParam(GameObject obj);

        List<string> GetDependResourceIDs(GameObject go);

        void Load(string buildParam, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object data);
    }
}
