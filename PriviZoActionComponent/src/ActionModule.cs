using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ActionComponent
{
    /// <summary>
    /// Makes the pages' actions.
    /// </summary>
    public class ActionModule
    {
        private static ActionModule instance = null;
        private static object locker = new object();

        public static ActionModule Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new ActionModule();
                        }
                    }
                }
                return instance;
            }
        }

        private ActionModule()
        {
        }

        private int lastUniqueId = 0;
        // The action running on each target, and the target's place and turn before its actions
        private readonly Dictionary<GameObject, ActionData> runningActions = new Dictionary<GameObject, ActionData>();
        private readonly Dictionary<GameObject, KeyValuePair<Vector3, Quaternion>> targetPoses = new Dictionary<GameObject, KeyValuePair<Vector3, Quaternion>>();

        public event EventHandler<OnFadeEventArgs> OnFadeEvent;
        public Func<Transform> OnGetCameraTransformFunc;
        public Func<GameObject, TextEffectStyle, object> OnGetBeforeEffectValue;

        /// <summary>
        /// A new id for an action, unique in this run.
        /// </summary>
        public int UniqueActionId
        {
            get { return ++lastUniqueId; }
        }

        /// <summary>
        /// Reads the action table from the action component's folder (actionResizeDir). Nothing is
        /// drawn, so the bundle and the thumbnails are not loaded.
        /// </summary>
        public void Initialize(string assetPath, string actionResizeDir, string thumbnailDir, IntPtr hwnd)
        {
            DefaultAction.Instance.Load(actionResizeDir);
        }

        /// <summary>
        /// Plays the action on the target. Nothing is drawn, so the action is read, runs and
        /// completes at once.
        /// </summary>
        public void RunAction(GameObject target, ActionData action)
        {
            if (target == null || action == null)
            {
                return;
            }
            if (action.uniqueId == 0)
            {
                action.uniqueId = UniqueActionId;
            }
            if (!targetPoses.ContainsKey(target))
            {
                targetPoses[target] = new KeyValuePair<Vector3, Quaternion>(target.transform.localPosition, target.transform.localRotation);
            }
            runningActions[target] = action;
            ActionModuleEvent.OnReadPlayActionEvent.Invoke(action);
            ND3DPPTCommon.Task.CreateTask(CompleteAction(target, action));
        }

        // Nothing is animated: the action plays for one frame, then completes unless it was stopped or replaced.
        private IEnumerator CompleteAction(GameObject target, ActionData action)
        {
            yield return null;
            if (target != null && runningActions.ContainsKey(target) && runningActions[target] == action)
            {
                runningActions.Remove(target);
                ActionModuleEvent.OnActionCompleteEvent.Invoke(action.actionTemplateId, action.uniqueId);
            }
        }

        /// <summary>
        /// Stops the action running on the target, if any.
        /// </summary>
        public void StopAction(GameObject target)
        {
            ActionData action;
            if (target != null && runningActions.TryGetValue(target, out action))
            {
                runningActions.Remove(target);
                ActionModuleEvent.OnActionStopEvent.Invoke(action.actionTemplateId, action.uniqueId);
            }
        }

        /// <summary>
        /// Puts the target back where it stood before its actions played.
        /// </summary>
        public void RevertAction(GameObject target, string actionTemplateId, int uniqueId)
        {
            KeyValuePair<Vector3, Quaternion> pose;
            if (target != null && targetPoses.TryGetValue(target, out pose))
            {
                target.transform.localPosition = pose.Key;
                target.transform.localRotation = pose.Value;
            }
        }

        /// <summary>
        /// Forgets the target's actions.
        /// </summary>
        public void RemoveAction(GameObject target)
        {
            if (target != null)
            {
                runningActions.Remove(target);
                targetPoses.Remove(target);
            }
        }

        /// <summary>
        /// A new action of the template for the item, with the template's fields from the action
        /// table (an id the table lacks names its template itself); an effect template's gets its options.
        /// </summary>
        public ActionData CreateAction(string itemId, ActionTypeID actionTypeID)
        {
            ActionData action = new ActionData();
            action.itemId = itemId;
            action.uniqueId = UniqueActionId;
            DefaultActionInfo info = null;
            if (DefaultAction.Instance.AllActionInfoDic != null)
            {
                DefaultAction.Instance.AllActionInfoDic.TryGetValue((int)actionTypeID, out info);
            }
            action.actionTemplateId = info != null ? info.actionTemplateId : actionTypeID.ToString();
            action.SyncTemplateData();
            // The effect templates carry their options
            if (actionTypeID >= ActionTypeID.ActionEffect_FlyText3D && actionTypeID <= ActionTypeID.ActionEffect_SelfieSelection)
            {
                action.baseParam = new ActionEffectParam();
            }
            return action;
        }
    }
}
