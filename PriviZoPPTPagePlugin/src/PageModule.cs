/*
 * Declares the non-on-demand module named "PPTPagePlugin"; its initialization does nothing.
 */
using Tomato.Modularity;

namespace PriviZo.PPTPagePlugin
{
    [Module(ModuleName = "PPTPagePlugin", OnDemand = false)]
    public class PageModule : IModule
    {
        #region Public Methods and Operators

        public void Initialize(object parameter)
        {
        }

        #endregion
    }
}
