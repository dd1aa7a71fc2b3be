using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ValsaRo
{
    /// <summary>
    /// The mobile editor's root object: starts its components in order with the temp folder,
    /// passes the back key to the top view, and releases the components in reverse order.
    /// </summary>
    class AppManager : MonoBehaviour
    {
        private readonly List<IComponent> _components = new List<IComponent>();

        private void Awake()
        {
            string tempDirctory = Path.Combine(Application.persistentDataPath, "Temp");
            Directory.CreateDirectory(tempDirctory);

            // The state component comes last: entering Edit opens the main dialog, which needs
            // the others.
            _components.Add(new FileComponnet());
            _components.Add(new LOComponent());
            _components.Add(new SceneComponent());
            _components.Add(new SnapshotComponent());
            _components.Add(new TransitionComponent());
            _components.Add(new PPTStateComponent());

            foreach (IComponent component in _components)
            {
                try
                {
                    component.Init(tempDirctory);
                    LogHelper.Log(component.ComponentName + " init at " + Time.realtimeSinceStartup);
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ResponseReturn.OnReturn();
            }
        }

        private void OnDestroy()
        {
            for (int i = _components.Count - 1; i >= 0; i--)
            {
                try
                {
                    _components[i].Release();
                }
                catch (Exception ex)
                {
                    LogHelper.LogError(ex);
                }
            }
            _components.Clear();
        }
    }
}
