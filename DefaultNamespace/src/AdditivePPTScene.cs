/*
 * Holds a scene's metadata and its ordered list of parts, supplied either through the constructor
 * or built from JSON. Parse first fills the metadata from the whole object. It then creates one
 * part per entry of the "Parts" array and reports each part to the caller's callback before
 * appending it. Release empties the part list but keeps the metadata.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace DefaultNamespace
{
    public class AdditivePPTScene
    {
        public List<AdditivePPTScenePart> SceneParts
        {
            get { return _sceneParts; }
        }

        private List<AdditivePPTScenePart> _sceneParts = new List<AdditivePPTScenePart>();
        private AdditivePPTSceneData _data;

        public AdditivePPTSceneData Data => _data;

        public AdditivePPTScene()
        {
            _data = new AdditivePPTSceneData();
        }

        public AdditivePPTScene(string name, DateTime dateTime, List<AdditivePPTScenePart> parts)
        {
            _data = new AdditivePPTSceneData();
            _data.SceneName = name;
            _data.UpdateTime = dateTime;
            // The caller's list is kept by reference, so later Parse and Release calls change that
            // same list.
            _sceneParts = parts;
        }

        public void Parse(JObject jObj, Action<int, AdditivePPTScenePart> callback)
        {
            if (jObj == null) return;
            
            _data.Parse(jObj);

            if (jObj.TryGetValue("Parts", out JToken partsJtoken))
            {
                var partsJArray = JArray.Parse(partsJtoken.ToString());
                if (partsJArray != null)
                {
                    for (int i = 0; i < partsJArray.Count; i++)
                    {
                        var pObj = partsJArray[i].ToObject<JObject>();
                        
                        AdditivePPTScenePart part = new AdditivePPTScenePart();
                        part.Parse(pObj);
                        Debug.Log("## Uni Output ## cls:PPTSceneManager func:LoadConfig info: create PPT Scene " + part.PartData.Name);
                        // The callback runs for every entry, before the duplicate check, and
                        // always gets 1 as its first argument.
                        callback?.Invoke(1, part);
                        if (!_sceneParts.Contains(part))
                        {
                            _sceneParts.Add(part);
                        }
                    }
                }
            }
        }

        public void Release()
        {
            // The null check covers a scene built with a null parts list; the metadata in _data is
            // left as it is.
            _sceneParts?.Clear();
        }
    }
}
