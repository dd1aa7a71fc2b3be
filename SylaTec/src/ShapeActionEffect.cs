/*
 * Subscribes once to ActionModule's fade event and adds the SVG graphics found under each fade
 * target to the event's graphic list. Init does nothing if already subscribed, while Release
 * unsubscribes and lets Init run again.
 */
using PriviZo.ActionComponent;
using SVGImporter;
using System.Collections.Generic;
using UnityEngine.UI;

namespace SylaTec
{
    internal class ShapeActionEffect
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
                // A null list adds nothing. Only the first SVGImageContent and the first
                // SVGImageStroke on the target or below it are added.
                List<Graphic> disableGraphics = e.ListGraphics;
                if (disableGraphics != null)
                {
                    // 添加用于做动作的SVGImport，使其能够做Fade动作
                    SVGImageContent svgcontent = e.Target.GetComponentInChildren<SVGImageContent>();
                    if (svgcontent != null)
                    {
                        disableGraphics.Add(svgcontent);
                    }
                    SVGImageStroke svgcontentStroke = e.Target.GetComponentInChildren<SVGImageStroke>();
                    if (svgcontentStroke != null)
                    {
                        disableGraphics.Add(svgcontentStroke);
                    }
                }
            }
        }

        internal static void Release()
        {
            // Removing a handler that was never added does nothing, so Release may run before
            // Init.
            PriviZo.ActionComponent.ActionModule.Instance.OnFadeEvent -= OnGraphicFadeUIEvent;
            isInit = false;
        }
    }
}
