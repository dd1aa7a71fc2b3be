/*
 * Starts and stops transition effects by resolving CustomTransitionManager and then
 * SmoothEffectManager from the container, calling Init on each in Init and Release on each in
 * Release.
 */
using Autofac;
using SylaTec;

namespace ValsaRo
{
    class TransitionComponent : IComponent
    {
        public string ComponentName
        {
            get
            {
                return "转场特效";
            }
        }

        public void Init(string tempDirctory)
        {
            DependencyInjection.Container.Resolve<CustomTransitionManager>().Init();

            DependencyInjection.Container.Resolve<SmoothEffectManager>().Init();
        }

        public void Release()
        {
            DependencyInjection.Container.Resolve<CustomTransitionManager>().Release();

            DependencyInjection.Container.Resolve<SmoothEffectManager>().Release();
        }
    }
}
