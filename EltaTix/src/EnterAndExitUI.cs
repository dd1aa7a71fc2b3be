/*
 * Tracks whether the pointer is over an object on the UI layer by listening to the enter, exit and
 * exit-one-enter-another events of the scene's StandaloneInputModuleEx. Init must run first to
 * find that module and subscribe. Every event path funnels into two transition methods that flip
 * one shared flag and fire the matching callback only when the flag actually changes.
 */
using Autofac;
using SylaTec;
using PriviZo.InputEvent;
using System;
using UnityEngine;

namespace EltaTix
{
    [Register(Singleton = true)]
    class EnterAndExitUI
    {
        /// <summary>
        /// Resolved from LayerId.UI on first read and cached; -1 marks the not-yet-read state.
        /// </summary>
        int uiLayer
        {
            get
            {
                if (_uiLayer < 0)
                {
                    _uiLayer = LayerId.UI;
                }
                return _uiLayer;
            }
        }

        bool _mouseHoverUI = false;
        int _uiLayer = -1;

        public Action onMouseEnterUIAction;
        public Action onMouseExitUIAction;

        public bool mouseHoverUI
        {
            get { return _mouseHoverUI; }
        }

        public void Init()
        {
            // If no such module exists in the scene, no listener is added and the flag stays
            // false.
            StandaloneInputModuleEx standaloneInputModuleEx = GameObject.FindObjectOfType<StandaloneInputModuleEx>();
            if (standaloneInputModuleEx != null)
            {
                standaloneInputModuleEx.onMouseEnter.AddListener(OnMouseEnterObject);
                standaloneInputModuleEx.onMouseExit.AddListener(OnMouseExitObject);
                standaloneInputModuleEx.onMouseExitAEnterB.AddListener(OnMouseExitAEnterB);
            }

        }

        void OnMouseEnterObject(GameObject obj)
        {
            // Entering a non-UI object counts as leaving the UI, which clears the flag.
            if (obj.layer == uiLayer)
            {
                OnMouseEnterUIObject();
            }
            else
            {
                OnMouseExitUIObject();
            }
        }

        void OnMouseExitObject(GameObject obj)
        {
            OnMouseExitUIObject();
        }

        void OnMouseExitAEnterB(GameObject exitObj, GameObject enterObj)
        {
            // Moving between two objects on the same layer changes nothing.
            if (exitObj.layer != enterObj.layer)
            {
                if (exitObj.layer == uiLayer)
                {
                    OnMouseExitUIObject();
                }
                else if (enterObj.layer == uiLayer)
                {
                    OnMouseEnterUIObject();
                }
            }
        }

        void OnMouseEnterUIObject()
        {
            // The flag guard means repeated enter events fire the callback only once until an exit
            // resets the flag.
            if (!_mouseHoverUI)
            {
                _mouseHoverUI = true;
                if (onMouseEnterUIAction != null)
                {
                    onMouseEnterUIAction();
                }
            }
        }

        void OnMouseExitUIObject()
        {
            if (_mouseHoverUI)
            {
                _mouseHoverUI = false;
                if (onMouseExitUIAction != null)
                {
                    onMouseExitUIAction();
                }
            }
        }
    }
}
