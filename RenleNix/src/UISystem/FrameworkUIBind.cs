/*
 * Indexes every descendant of a Transform by GameObject name, so child controls can be fetched by
 * name instead of by path. The map is filled once in the constructor by a depth-first walk. When
 * names repeat, the first node visited keeps the name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
namespace RenleNix.UISystem
{
    public class FrameworkUIBind
    {
        public Dictionary<string, Transform> dic;
        public FrameworkUIBind(Transform tran)
        {
            dic = new Dictionary<string, Transform>() { };

            InitPrefabUI(tran);
        }

        /// <summary>
        /// Parents are added before their children are walked, so a parent wins over a same-named
        /// descendant, and among siblings the lower index wins. The root itself is not added.
        /// Calling this again only adds names not yet present.
        /// </summary>
        public void InitPrefabUI(Transform trans)
        {

            int Count = trans.childCount;
            for (int i = 0; i < Count; ++i)
            {
                Transform child = trans.GetChild(i);
                if (child.childCount > 0)
                {
                    if (dic.ContainsKey(child.name) == false)
                    {
                        dic.Add(child.name, child);
                    }

                    InitPrefabUI(child);
                }
                else if (child.childCount == 0)
                {

                    if (dic.ContainsKey(child.name) == false)
                    {
                        dic.Add(child.name, child);
                    }

                }
            }
        }

        #region
        /// <summary>
        /// 获取某个节点的脚本 
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public T GetComponent<T>(string nodeName)
        {
            // Returns default(T) when the name is unknown or its Transform has since been
            // destroyed.
            if (dic.ContainsKey(nodeName))
            {
                Transform selfTransform = dic[nodeName];
                if (selfTransform != null)
                {
                    return selfTransform.GetComponent<T>();
                }
            }
            return default(T);
        }

        /// <summary>
        /// 获取某个节点
        /// </summary>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public GameObject GetGameObject(string nodeName)
        {
            if (dic.ContainsKey(nodeName))
            {
                Transform selfTransform = dic[nodeName];
                if (selfTransform != null)
                {
                    return selfTransform.gameObject;
                }
            }
            return null;
        }
        #endregion
    }
}
