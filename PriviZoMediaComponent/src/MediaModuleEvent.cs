/*
 * A shared hub of static events through which parts of the media module signal one another. The
 * signals cover edit and play mode changes, page switches, window dragging, snapshots, audio and
 * video playback, gizmo operations, selection, keyboard and mouse input, full-screen changes and
 * volume changes. Every member is a static field, so a subscription lasts until it is removed
 * explicitly. An object that listens and is later destroyed must therefore unsubscribe itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
namespace PriviZo.MediaComponent
{
    public class MediaModuleEvent
    {
        #region Unity注册事件

        /// <summary>
        /// The UnityEvent fields are created when the class is initialised. Invoking one that has
        /// no listeners does nothing.
        /// </summary>
        public static UnityEvent OnEnterEditEvent = new UnityEvent();

        public static UnityEvent OnExitEditEvent = new UnityEvent();

        public static UnityEvent OnEnterPlayEvent = new UnityEvent();

        public static UnityEvent OnExitPlayEvent = new UnityEvent();

        public static UnityEvent OnFileSwitchCurrentPage = new UnityEvent();

        public static UnityEvent OnPlayModelChangePage = new UnityEvent();

        public static UnityEvent OnApplicationFreeze = new UnityEvent();

        public static UnityEvent OnWinWindowBeginDragHandler = new UnityEvent();
        public static UnityEvent OnWinWindowEndDragHandler = new UnityEvent();
       

        public class OnSnapShoterUnityEvent : UnityEvent<ItemVideo>
        { 
        }
        /// <summary>
        /// Listeners receive the video item that the snapshot concerns.
        /// </summary>
        public static OnSnapShoterUnityEvent OnSnapShotEvent = new OnSnapShoterUnityEvent();

        public class OnAudioVolumeManualChanged : UnityEvent<ItemAudio, float, float>
        {
        }
        /// <summary>
        /// Listeners receive the audio item and two float values supplied by whoever invokes the
        /// event.
        /// </summary>
        public static OnAudioVolumeManualChanged AudioVolumeManualChanged = new OnAudioVolumeManualChanged();

        #endregion

        #region C# 事件

        /// <summary>
        /// These Action delegates stay null until someone subscribes. Invokers need a null check,
        /// for example ?.Invoke, and += adds further handlers.
        /// </summary>
        public static Action<ItemAudio, bool> OnPlayOrPauseAudioAction;
        public static Action<ItemVideo, bool> OnPlayOrPauseVideoAction;
        public static Action<ItemVideo, float> OnVideoSliderDragEndAction;

        /// <summary>
        /// The operation start and end events each pass the GameObjects involved as an enumerable.
        /// </summary>
        public class OnCustomGizmoOprateStartUnityEvent : UnityEvent<IEnumerable<GameObject>>
        {
        }
        public static OnCustomGizmoOprateStartUnityEvent OnCustomGizmoOprateStartEvent = new OnCustomGizmoOprateStartUnityEvent();

        public class OnCustomGizmoOprateEndUnityEvent : UnityEvent<IEnumerable<GameObject>>
        {
        }
        public static OnCustomGizmoOprateEndUnityEvent OnCustomGizmoOprateEndEvent = new OnCustomGizmoOprateEndUnityEvent();

        public class OnSelectedObjListChangeUnityEvent : UnityEvent<List<GameObject>>
        {
        }
        /// <summary>
        /// The list is passed by reference. Every listener gets the same instance, so a change made
        /// by one listener is seen by the later ones.
        /// </summary>
        public static OnSelectedObjListChangeUnityEvent OnSelectedObjListChangeEvent = new OnSelectedObjListChangeUnityEvent();

        public class OnKeyBoardUnityEvent : UnityEvent<KeyBoardResonseInfo>
        { }
        public static OnKeyBoardUnityEvent OnKeyBoardEvent = new OnKeyBoardUnityEvent();

        public class OnMouseUnityEvent : UnityEvent<EMouseEvent, EMouseKey, MouseResonseInfo>
        {
        }
        public static OnMouseUnityEvent OnMouseEvent = new OnMouseUnityEvent();

        public class OnItemEnterExitFullScreenPlayUnityEvent : UnityEvent<ItemVideo>
        {
        }
        /// <summary>
        /// Entering and leaving full screen share one event type. Which one happened is told only
        /// by the field that is invoked.
        /// </summary>
        public static OnItemEnterExitFullScreenPlayUnityEvent OnItemExitFullScreenPlayEvent = new OnItemEnterExitFullScreenPlayUnityEvent();
        public static OnItemEnterExitFullScreenPlayUnityEvent OnItemEnterFullScreenPlayEvent = new OnItemEnterExitFullScreenPlayUnityEvent();

        public class OnVideoVolumeManualChanged : UnityEvent<ItemVideo, float, float>
        {
        }
        /// <summary>
        /// This is the video counterpart of AudioVolumeManualChanged, with the same two float
        /// arguments.
        /// </summary>
        public static OnVideoVolumeManualChanged VideoVolumeManualChanged = new OnVideoVolumeManualChanged();

        #endregion

    }
}
