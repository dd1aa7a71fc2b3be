/*
 * Specialises the Autofac bootstrapper. The catalog is a StaticModuleCatalog, and a
 * StaticLoadModuleManager built over that catalog is registered in the container as IModuleManager
 * before base module initialization runs.
 */
namespace RenleNix.TomatoModule
{
    using Tomato;
    using Tomato.Modularity;
    using Autofac;
    using FrameworkCore;


    public class UIEditorBootstrapper : AutofacBootstrapper
    {
        IModuleManager _moduleManager;

        protected override IModuleCatalog CreateModuleCatalog()
        {
            return new StaticModuleCatalog();
        }

        protected override void ConfigureModuleCatalog()
        {
            var initializer = new StaticLoadModuleInitializer(this.Container);
            
            _moduleManager = new StaticLoadModuleManager(initializer,this.ModuleCatalog);
        }

        protected override void InitializeModules()
        {
            // Registers the field set in ConfigureModuleCatalog. If that method had not run first,
            // a null instance would be registered here.
            this.RegisterInstance<IModuleManager>(_moduleManager, typeof(IModuleManager), "", false);

            base.InitializeModules();
        }
    }
}
