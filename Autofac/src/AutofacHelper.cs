namespace Autofac
{
    public static class AutofacHelper
    {
        /// <summary>
        /// From now on T resolves to this instance: a built container takes no more registrations,
        /// so the instance goes into a scope nested in the container that becomes the Container.
        /// Singletons stay the container's own.
        /// </summary>
        public static void Update<T>(T instance) where T : class
        {
            DependencyInjection.Container = DependencyInjection.Container.BeginLifetimeScope(builder => builder.RegisterInstance(instance).As<T>());
        }
    }
}
