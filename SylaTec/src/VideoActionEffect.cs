/*
 * Subscribes once to ActionModule's fade event and adds the screen proxy of a media player view
 * found under each fade target to the event's graphic list. Release unsubscribes and resets the
 * guard.
 */
using PriviZo.ActionComponent;
using PriviZo.MediaComponent;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SylaTec
{
    internal class VideoActionEffect
    {
        private static bool isInit;

        internal static void Init()
        {
            if (!isInit)
            {
                PriviZo.ActionComponent.ActionModule.Instance.OnFadeEvent += OnGraphicFadeUIEvent;
                isInit = true;
            }
        }

        private static void OnGraphicFadeUIEvent(object sender, OnFadeEventArgs e)
        {
            if (e.Target != null)
            {
                List<Graphic> disableGraphics = e.ListGraphics;
                if (disableGraphics != null)
                {
                    // Only the first MediaPlayerView on the target or its children contributes,
                    // and nothing is added when the list is null.
                    MediaPlayerView mediaPlayerView = e.Target.GetComponentInChildren<MediaPlayerView>();
                    if (mediaPlayerView != null)
                    {
                        disableGraphics.Add(mediaPlayerView.PlayerScreenProxy);
                    }
                }
            }
        }

        internal static void Release()
        {
            PriviZo.ActionComponent.ActionModule.Instance.OnFadeEvent -= OnGraphicFadeUIEvent;
            isInit = false;
        }
    }
}
