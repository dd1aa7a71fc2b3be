using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using RenleNix.TomatoModule;
using Tomato.Modularity;
using Xunit;

namespace PriviZo.Tests.Plugins
{
    // Test-local modules: the plug-in modules in the build have no dependencies, and the OnDemand
    // ones (EltaTix/, ValsaRo/, WeatherModule/) are left to the tests of their own jobs.
    [Module(ModuleName = "TestDependent", OnDemand = false)]
    [ModuleDependency("TestBase")]
    public class TestDependentModule : IModule
    {
        public void Initialize(object parameter)
        {
            ModuleLoaderTests.Started.Add("TestDependent");
        }
    }

    [Module(ModuleName = "TestBase", OnDemand = false)]
    public class TestBaseModule : IModule
    {
        public void Initialize(object parameter)
        {
            ModuleLoaderTests.Started.Add("TestBase");
        }
    }

    [Module(ModuleName = "TestOnDemand", OnDemand = true)]
    public class TestOnDemandModule : IModule
    {
        public void Initialize(object parameter)
        {
            ModuleLoaderTests.Started.Add("TestOnDemand:" + parameter);
        }
    }

    public class ModuleLoaderTests
    {
        public static readonly List<string> Started = new List<string>();
        private static readonly UIEditorBootstrapper Loader = new UIEditorBootstrapper();
        private static readonly List<string> StartedByRun;

        static ModuleLoaderTests()
        {
            Loader.Run();
            StartedByRun = new List<string>(Started);
        }

        [Fact]
        public void CatalogFindsEveryModuleClass()
        {
            var catalog = new StaticModuleCatalog();
            catalog.Load();
            var modes = catalog.Modules.ToDictionary(m => m.ModuleName, m => m.InitializationMode);
            // The plug-ins share one assembly, and each of their module classes is found.
            foreach (var name in new[] { "HeadFootPlugin", "PPTFilePlugin", "PPTPagePlugin", "WordCloudPlugin" })
                Assert.Equal(InitializationMode.WhenAvailable, modes[name]);
            Assert.Equal(InitializationMode.OnDemand, modes["TestOnDemand"]);
            Assert.Equal(new[] { "TestBase" }, catalog.Modules.Single(m => m.ModuleName == "TestDependent").DependsOn);
        }

        [Fact]
        public void RunStartsModulesThatAreNotOnDemandInDependencyOrder()
        {
            Assert.Equal(new[] { "TestBase", "TestDependent" }, StartedByRun);
        }

        [Fact]
        public void LoadModuleStartsOnDemandModuleByNameOnce()
        {
            var manager = Loader.Container.Resolve<IModuleManager>();
            manager.LoadModule("TestOnDemand", "p");
            manager.LoadModule("TestOnDemand", "p");
            Assert.Equal(1, Started.Count(s => s == "TestOnDemand:p"));
        }

        [Fact]
        public void UnknownModuleNameThrowsForBootstrapperToReportFailure()
        {
            var manager = Loader.Container.Resolve<IModuleManager>();
            var ex = Assert.Throws<ArgumentException>(() => manager.LoadModule("NoSuchModule", null));
            Assert.Contains("NoSuchModule", ex.Message);
        }
    }
}
