/*
 * Extension helpers for Unity objects: a depth-first search for a descendant by name, get-or-add
 * and add component wrappers, cloning a transform under its own parent, and mapping a UI element's
 * position to screen space for another pivot.
 */
using System;
using UnityEngine;

/// <summary>
/// 扩展方法集
/// </summary>
public static class ExtensionMethod
{

    /// <summary>
    /// 按名称查找目标对象子对象，包括非激活的
    /// </summary>
    /// <param name="target"></param>
    /// <param name="childName"></param>
    /// <param name="includeInactive">是否包含自身及其子对象非激活状态</param>
    /// <returns></returns>
    public static Transform FindDeepChild(this Transform target, string childName, bool includeInactive = true)
    {
        Transform result = null;
        // Find first checks the direct children (or a slash path). Only when that misses does the
        // search recurse child by child, returning the first match in sibling order.
        result = target.Find(childName);
        if (result == null)
        {
            foreach (Transform tf in target)
            {
                // With includeInactive false, an inactive child and its whole subtree are skipped;
                // the target's own active state is not checked.
                if (includeInactive || tf.gameObject.activeSelf)
                {
                    result = FindDeepChild(tf, childName, includeInactive);
                    if (result != null)
                        return result;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 按名称查找目标对象子对象组件，包括非激活的
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target"></param>
    /// <param name="childName"></param>
    /// <param name="includeInactive"></param>
    /// <returns></returns>
    public static T FindDeepChildComponent<T>(this Transform target, string childName, bool includeInactive = true) where T : Component
    {
        Transform result = FindDeepChild(target, childName, includeInactive);
        if (result != null)
        {
            // Null when the object exists but has no T component.
            return result.gameObject.GetComponent<T>();
        }
        return null;
    }

    public static T GetOrAddComponent<T>(this GameObject obj) where T : Component
    {
        // T is added only when missing, so repeated calls return the existing component.
        var compnent = obj.GetComponent<T>();
        if (compnent == null)
        {
            compnent = obj.AddComponent<T>();
        }
        return compnent;
    }

    /// <summary>
    /// 不存在则添加指定类型组件,注意:挂载后dispose中需要清空资源防止内存不被释放;
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tran"></param>
    /// <returns></returns>
    public static T GetOrAddComponent<T>(this Transform tran) where T : Component
    {
        var compnent = tran.GetComponent<T>();
        if (compnent == null)
        {
            compnent = tran.gameObject.AddComponent<T>();
        }
        return compnent;
    }

    /// <summary>
    /// 添加指定类型组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="tran"></param>
    /// <returns></returns>
    public static T AddComponent<T>(this Transform tran) where T : Component
    {
        return tran.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// 克隆自身并挂到自己的父节点上
    /// </summary>
    /// <param name="itemPrefab"></param>
    /// <param name="active">克隆对象是否是激活的</param>
    /// <returns></returns>
    public static Transform InstantiateSelf(this Transform itemPrefab, bool active = true)
    {
        Transform result = UnityEngine.Object.Instantiate<Transform>(itemPrefab);
        result.gameObject.SetActive(active);
        // With worldPositionStays false, the clone's position is not adjusted to keep its world
        // placement under the new parent.
        result.SetParent(itemPrefab.parent, false);
        return result;
    }


    /// <summary>
    /// 根据别的锚点找到当前UI相对于指定UI的屏幕位置坐标
    /// </summary>
    public static Vector3 GetScreenPosByPivot(this RectTransform rectTransform, Vector2 pivot, Camera cam)
    {
        Vector3 screenPos = cam.WorldToScreenPoint((rectTransform).position);
        // Offsets by the pivot difference times the rect size. A 200-wide rect with pivot x 0.5
        // and requested x 0 gives addX 100, moving the point 100 left.
        float addX = (rectTransform.pivot.x - pivot.x) * rectTransform.rect.width;
        float addY = (rectTransform.pivot.y - pivot.y) * rectTransform.rect.height;
        return new Vector3(screenPos.x - addX, screenPos.y - addY, screenPos.z);
    }
}
