using UnityEngine;

namespace ObleRo
{
    /// <summary>
    /// 实例场景节点创建完成回调：节点对象与节点id
    /// </summary>
    public delegate void InstanceCreateCallBack(GameObject gameObject, string id);
}
