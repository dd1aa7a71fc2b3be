/*
 * Sets up an SMS registration screen each time the state is handled. The constructor stores the
 * view, four callbacks and an organization config. StateHandler then builds a view model, an SMS
 * sender and a register handler, passes each its callbacks, and calls Initialize on each. Nothing
 * is kept between calls to StateHandler, so each call makes new helpers for the same view.
 */
using System;
using Autofac;
using RallaTor.Scripts.Core.State;
using RallaTor.Scripts.Data;
using RallaTor.Scripts.View;
using UnityEngine;
using RallaTor.Scripts.ViewModel;
using Tomato.Events;

namespace RallaTor.Scripts.State
{
    [Autofac.Register]
    public class SmsRegisterState : IState
    {
        /// <summary>
        /// These fields are passed unchanged to new helpers on every StateHandler call and are
        /// never checked for null.
        /// </summary>
        private readonly Action _smsSendSuccessCallback;
        private readonly Action<string> _smsSendFailedCallback;
        private readonly Action _registerSuccessCallback;
        private readonly Action<string> _registerFailedCallback;
        private readonly OrganizationConfig _organization;

        private readonly SmsRegisterView _registerView;

        /// <summary>
        /// Only the view is required; the callbacks go to the SMS sender and the register handler,
        /// the organization to the register handler.
        /// </summary>
        public SmsRegisterState(SmsRegisterView registerView, Action smsSendSuccessCallback, Action<string> smsSendFailedCallback, Action registerSuccessCallback, Action<string> registerFailedCallback, OrganizationConfig organization)
        {
            if (registerView == null)
            {
                throw new ArgumentNullException("registerView");
            }

            this._registerView = registerView;
            this._smsSendSuccessCallback = smsSendSuccessCallback;
            this._smsSendFailedCallback = smsSendFailedCallback;
            this._registerSuccessCallback = registerSuccessCallback;
            this._registerFailedCallback = registerFailedCallback;
            this._organization = organization;
        }

        public void StateHandler(IContext context)
        {
            // A null context throws before any helper is created, but the context is not otherwise
            // used.
            if (context == null) throw new ArgumentNullException("context");
            // The view model, SMS sender and register handler are all initialised against the same
            // view.
            SmsRegisterViewModel viewModel = new SmsRegisterViewModel(_registerView);
            viewModel.Initialize();

            // Callbacks are set on the sender before Initialize runs, matching the order used for
            // the register handler below.
            RegisterSmsSend smsSend = new RegisterSmsSend(_registerView, false);
            smsSend.SmsSendSuccessCallback = _smsSendSuccessCallback;
            smsSend.SmsSendFailedCallback = _smsSendFailedCallback;
            smsSend.Initialize();
            SmsRegister smsRegister = new SmsRegister(_registerView);
            // The organization is assigned straight to the register handler's _org field.
            smsRegister._org = _organization;
            smsRegister.RegisterSuccessCallback = _registerSuccessCallback;
            smsRegister.RegisterFailedCallback = _registerFailedCallback;
            smsRegister.Initialize();
        }
    }
}
