/*
 * Keeps one shared page zoom value between 0.5 and 1.5 and turns each accepted change into a
 * camera move. SetPageScale checks the target, stores it, notifies subscribers, then shifts the
 * main camera along its forward axis. AddPageScale and DecPageScale clamp a relative step to the
 * range and then go through SetPageScale.
 */
using ND3DPPTCommon;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SylaTec
{
    public class PageScaleController
    {
        public static PageScaleController Instance
        {
            get
            {
                // The outer null test skips the lock once the instance exists; the inner test
                // stops two threads that both passed the outer test from each creating an
                // instance.
                if(instance == null)
                {
                    lock(locker)
                    {
                        if(instance == null)
                        {
                            instance = new PageScaleController();
                        }
                    }
                }
                return instance;
            }
        }

        private PageScaleController() { }
        
        public void SetPageScale(float pageScale)
        {

            // Values out of the inclusive range, or equal to the current value, are ignored with
            // no event and no camera move.
            if(pageScale > 0 && pageScale >= minPageScale && pageScale <= maxPageScale 
                && CurrentPageScale != pageScale)
            {
                float step = pageScale - CurrentPageScale;
                CurrentPageScale = pageScale;
                // Handlers run before the camera moves, so they see the new scale while the camera
                // is still at its old position.
                weakEventOnPageScaleChanged.Raise(this, System.EventArgs.Empty);
                
                float absStep = Mathf.Abs(step);
                float k = 10.0f;//移动粒度系数
                Transform cameraTransform = CameraManager.MainCamera.gameObject.transform;
                // Both branches move the camera by step times k along forward; from 1.0 to 1.2 it
                // moves 2 units forward, from 1.2 to 0.7 it moves 5 units back.
                if (step > 0)
                {
                    
                    cameraTransform.position = cameraTransform.position + cameraTransform.forward * (absStep * k);
                }
                else
                {
                    cameraTransform.position = cameraTransform.position - cameraTransform.forward * (absStep * k);
                }
            }
        }
        public void AddPageScale(float addScale)
        {
            // From 1.4, adding 0.3 is clamped to 1.5.
            if(addScale > 0)
            {
                float newScale = this.CurrentPageScale + addScale;
                if(newScale > maxPageScale)
                {
                    newScale = this.maxPageScale;
                }
                this.SetPageScale(newScale);
            }
        }

        public void DecPageScale(float decScale)
        {
            if(decScale > 0)
            {
                float newScale = this.CurrentPageScale - decScale;
                // At 0.5 the clamped value equals the current value, so SetPageScale does nothing.
                if (newScale < minPageScale)
                {
                    newScale = this.minPageScale;
                }
                this.SetPageScale(newScale);
            }
        }


        /// <summary>
        /// 当前页面的缩放比例
        /// </summary>
        private float currentPageScale = 1.0f;

        /// <summary>
        /// 当前页面旋转缩放的最小值
        /// </summary>
        private float minPageScale = 0.5f;
        /// <summary>
        /// 当前页面旋转缩放的最大值
        /// </summary>
        private float maxPageScale = 1.5f;

        /// <summary>
        /// 页面旋转缩放发送变化事件
        /// </summary>
        public event EventHandler<System.EventArgs> OnPageScaleChanged
        {
            add
            {
                this.weakEventOnPageScaleChanged.Add(value);
            }
            remove
            {
                this.weakEventOnPageScaleChanged.Remove(value);
            }
        }

        //页面旋转事件
        private WeakEvent<EventHandler<EventArgs>> weakEventOnPageScaleChanged = new WeakEvent<EventHandler<EventArgs>>();


        public float CurrentPageScale
        {
            get
            {
                return currentPageScale;
            }

            // Private setter, so outside code must go through SetPageScale.
            private set
            {
                currentPageScale = value;
            }
        }



        private static PageScaleController instance = null;
        private static object locker = new object();

    }
}
