/*
 * Login state for the app's state machine: entering it builds a LoginViewModel from the view,
 * callbacks and startup flag captured at construction and initializes it, leaving the actual login
 * flow to that view model.
 */
using System;
using RallaTor.Scripts.Core.State;
using RallaTor.Scripts.View;
using UnityEngine;
using RallaTor.Scripts.ViewModel;
using Autofac;
using ND;

namespace RallaTor.Scripts.State
{
    [Autofac.Register]
    public class LoginState : IState
    {

        private readonly Action<UserInfo> _loginSuccessCallback;
        private readonly Action<string> _loginFailedCallback;
        private readonly LoginView _loginView;
        private readonly bool _isStartup;

        /// <summary>
        /// The view and success callback are required and throw when null, while the failure
        /// callback may be null and is passed on as is.
        /// </summary>
        public LoginState(LoginView loginView, Action<UserInfo> loginSuccessCallback, Action<string> loginFailedCallback, bool isStartup)
        {
            if (loginView == null)
            {
                throw new ArgumentNullException("loginView");
            }

            if (loginSuccessCallback == null)
            {
                throw new ArgumentNullException("loginSuccessCallback");
            }

            _loginView = loginView;
            _loginSuccessCallback = loginSuccessCallback;
            _loginFailedCallback = loginFailedCallback;
            _isStartup = isStartup;
        }

        public void StateHandler(IContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            // A fresh LoginViewModel is built on each call; the context is only null-checked and
            // never passed on.
            LoginViewModel viewModel = new LoginViewModel(_loginView, _loginSuccessCallback, _loginFailedCallback, _isStartup);
            viewModel.Initialize();
        }
    }
}
