using Autofac;
using SylaTec;
using PriviZo.MediaComponent;
using UnityEngine.EventSystems;

namespace EltaTix
{
    /// <summary>
    /// 视频事件处理器: the video's control panel shows while the pointer is over the video or it
    /// is selected, and hides while it is dragged.
    /// </summary>
    public sealed class VideoHandler : PPTMouseEventHandler
    {
        private ItemVideo _itemVideo = null;

        public ItemVideo itemVideo
        {
            set { _itemVideo = value; }
        }

        public override void OnBeginDragPrecisely(PointerEventData eventData)
        {
            base.OnBeginDragPrecisely(eventData);
            if (isDrag)
            {
                SetPanelVisible(false);
            }
        }

        public override void OnEndDragPrecisely(PointerEventData eventData)
        {
            base.OnEndDragPrecisely(eventData);
            if (!isDrag)
            {
                SetPanelVisible(true);
            }
        }

        public override void OnPointerEnterPrecisely(PointerEventData eventData)
        {
            base.OnPointerEnterPrecisely(eventData);
            SetPanelVisible(true);
        }

        public override void OnPointerExitPrecisely(PointerEventData eventData)
        {
            base.OnPointerExitPrecisely(eventData);
            if (!DependencyInjection.Container.Resolve<ItemSelection>().HasSelection(gameObject))
            {
                SetPanelVisible(false);
            }
        }

        private void SetPanelVisible(bool visible)
        {
            if (_itemVideo != null && _itemVideo.VideoPlayer != null)
            {
                _itemVideo.VideoPlayer.SetCtlPanelVisible(visible);
            }
        }
    }
}
