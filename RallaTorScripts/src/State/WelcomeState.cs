/*
 * Welcome state: entering it resolves the shared event aggregator from the global container and
 * publishes StartWelcomeWindowEvent, leaving the reaction to whatever subscribes to that event.
 */
using Autofac;
using RallaTor.Scripts.Core;
using RallaTor.Scripts.Core.State;
using RallaTor.Scripts.View;
using System;
using System.Reflection;
using Tomato.Events;
using UnityEngine;

namespace RallaTor.Scripts.State
{
    [Autofac.Register]
    public class WelcomeState : IState
    {
        public void StateHandler(IContext context)
        {
            if (context == null) throw new ArgumentNullException("context");
            ComponentEvents.StartWelcomeWindowEvent welcomeEvent = DependencyInjection.Container.Resolve<IEventAggregator>().GetEvent<ComponentEvents.StartWelcomeWindowEvent>();
            welcomeEvent.Publish();
        }
    }
}
