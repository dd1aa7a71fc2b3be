/*
 * Toggles an audio item's control panel from pointer events. It hides the panel when a drag
 * starts, shows it again when the drag ends, and shows it on hover. On pointer exit it hides the
 * panel only if the game object is not selected, which it checks through the dependency-injection
 * container. Each override calls the base handler first.
 */
using Autofac;
using BasicOperation;
using SylaTec;
using PriviZo.MediaComponent;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 音频事件处理器
/// </summary>
namespace EltaTix
{
    public sealed class AudioHandler : PPTMouseEventHandler
    {
        /// <summary>
        /// 指向ItemAudio
        /// </summary>
        public ItemAudio itemAudio
        {
            set
            {
                _itemAudio = value;
            }
        }

        /// <summary>
        /// Stays null until the write-only property is set, and every handler checks it, so events
        /// that arrive before then change nothing.
        /// </summary>
        private ItemAudio _itemAudio = null;

        public override OperateGizmoTypes GetOperateGizmoType()
        {
            return OperateGizmoTypes.OperateToolGizmo;
        }

        public override void OnBeginDragPrecisely(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnBeginDragPrecisely(eventData);
            // isDrag is read after the base handler has run, so it sees whatever state that call
            // left.
            if (isDrag)
            {
                //拖动框选控件的时候隐藏做左上角的音乐按键
                if (_itemAudio != null)
                {
                    _itemAudio.AudioController.ShowControlPanel(false);
                }
            }
        }

        public override void OnEndDragPrecisely(UnityEngine.EventSystems.PointerEventData eventData)
        {
            base.OnEndDragPrecisely(eventData);
            // The panel comes back only when the base end-drag handling leaves isDrag false.
            if (!isDrag)
            {
                if(_itemAudio != null)
                {
                    _itemAudio.AudioController.ShowControlPanel(true);
                }
            }
        }

        public override void OnPointerEnterPrecisely(PointerEventData eventData)
        {
            base.OnPointerEnterPrecisely(eventData);

            //显示控制区域
            if (_itemAudio != null)
            {
                _itemAudio.AudioController.ShowControlPanel(true);
            }
        }

        public override void OnPointerExitPrecisely(PointerEventData eventData)
        {
            base.OnPointerExitPrecisely(eventData);

            // Checking the selection keeps a selected audio item's controls visible after the
            // pointer leaves it.
            bool hasSelected = DependencyInjection.Container.Resolve<ItemSelection>().HasSelection(gameObject);

            //隐藏控制区域
            if (_itemAudio != null && !hasSelected)
            {
                _itemAudio.AudioController.ShowControlPanel(false);
            }
        }
    }
}
