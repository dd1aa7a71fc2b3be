/*
 * Welcome screen view model: BindingViewModel wires the login, register and visitor buttons, and
 * each handler first destroys the welcome view at once. Login resolves IShowLoginDialog and shows
 * the dialog, visitor moves the shared context to LogoutState, and register only resolves the
 * context.
 */
using System;
using RallaTor.Scripts.Core;
using RallaTor.Scripts.View;
using UnityEngine;
using RallaTor.Scripts.Core.State;
using RallaTor.Scripts.State;
using Autofac;
using Tomato.Events;
using CEF;
using UnityEngine.EventSystems;

namespace RallaTor.Scripts.ViewModel
{
    public class WelcomeViewModel : AbstractViewModel
    {
        private readonly WelcomeView welcomeView;

        public WelcomeViewModel(WelcomeView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view");
            }
            this.welcomeView = view;
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void BindingViewModel()
        {
            welcomeView.BtnLogIn.onClick.AddListener(OnLoginClick);
            welcomeView.BtnRegister.onClick.AddListener(OnRegisterClick);
            welcomeView.BtnVisitor.onClick.AddListener(OnVisitorClick);
        }

        public void OnLoginClick()
        {
            // The view is destroyed before the dialog opens, so welcomeView points to a destroyed
            // object after this handler runs.
            UnityEngine.Object.DestroyImmediate(welcomeView.gameObject);
            IShowLoginDialog show = DependencyInjection.Container.Resolve<IShowLoginDialog>();
            show.Show(delegate {
                UnityEngine.Debug.Log("登录窗口打开成功");
            });
        }

        public void OnRegisterClick()
        {
            UnityEngine.Object.DestroyImmediate(welcomeView.gameObject);
            IContext loginContext = DependencyInjection.Container.Resolve<IContext>();
        }

        public void OnVisitorClick()
        {
            UnityEngine.Object.DestroyImmediate(welcomeView.gameObject);

            IContext loginContext = DependencyInjection.Container.Resolve<IContext>();
            // Visitor entry moves the context to LogoutState, whose handler does nothing beyond a
            // null check.
            loginContext.NextState(new LogoutState());
        }
    }
}
