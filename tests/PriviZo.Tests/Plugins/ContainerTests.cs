using Autofac;
using Autofac.Core.Registration;
using HeadFootPlugin;
using Tomato.Events;
using Xunit;

namespace PriviZo.Tests.Plugins
{
    // Test-local stand-ins for the element factories.
    public interface ITestFactory
    {
    }

    [Register(Singleton = true, As = typeof(ITestFactory), Key = "TestItem")]
    public class TestItemFactory : ITestFactory
    {
    }

    public interface ITestService
    {
    }

    [Register]
    public class TestService : ITestService
    {
    }

    [RegisterAttribute(Singleton = true)]
    public class TestSharedService
    {
    }

    public class TestEvent
    {
    }

    public class ContainerTests
    {
        [Fact]
        public void KeyedFactoryResolvesAsCalsaVoAsksForIt()
        {
            Assert.True(DependencyInjection.Container.IsRegisteredWithKey<ITestFactory>("TestItem"));
            var factory = DependencyInjection.Container.ResolveKeyed<ITestFactory>("TestItem");
            Assert.IsType<TestItemFactory>(factory);
            Assert.Same(factory, DependencyInjection.Container.ResolveKeyed<ITestFactory>("TestItem"));
        }

        [Fact]
        public void UnregisteredKeyIsNotRegisteredAndDoesNotResolve()
        {
            Assert.False(DependencyInjection.Container.IsRegisteredWithKey<ITestFactory>("NoSuchItem"));
            Assert.Throws<ComponentNotRegisteredException>(() => DependencyInjection.Container.ResolveKeyed<ITestFactory>("NoSuchItem"));
        }

        [Fact]
        public void SingletonIsSharedOthersAreNewAndSecondInitKeepsThem()
        {
            var shared = DependencyInjection.Container.Resolve<TestSharedService>();
            Assert.IsType<TestService>(DependencyInjection.Container.Resolve<ITestService>());
            Assert.NotSame(DependencyInjection.Container.Resolve<TestService>(), DependencyInjection.Container.Resolve<TestService>());
            // Module classes resolve too, as EltaTix resolves ImageModule.
            Assert.NotNull(DependencyInjection.Container.Resolve<HeadFootModule>());

            DependencyInjection.Init();
            Assert.Same(shared, DependencyInjection.Container.Resolve<TestSharedService>());
        }

        [Fact]
        public void UpdateReplacesTheRegistrationAndKeepsSingletons()
        {
            var shared = DependencyInjection.Container.Resolve<TestSharedService>();
            var service = new TestService();
            AutofacHelper.Update<TestService>(service);
            Assert.Same(service, DependencyInjection.Container.Resolve<TestService>());
            Assert.Same(shared, DependencyInjection.Container.Resolve<TestSharedService>());
        }

        [Fact]
        public void EventAggregatorGivesOneEventOfEachType()
        {
            var first = DependencyInjection.Container.Resolve<IEventAggregator>().GetEvent<TestEvent>();
            Assert.Same(first, DependencyInjection.Container.Resolve<IEventAggregator>().GetEvent<TestEvent>());
        }
    }
}
