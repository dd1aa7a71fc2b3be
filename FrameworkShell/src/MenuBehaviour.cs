/*
 * Loads every menu for the IModule type when OnVLAwake runs, but only if the component is enabled.
 */
using AssemblyManager;
using FrameworkCore;
using FrameworkUI;
using Tomato.Modularity;

namespace FrameworkShell
{
    public class MenuBehaviour : VLComponent
    {
        void OnVLAwake()
        {
            if (this.enabled)
            {
                MenuManager.Instance.LoadAllMenus(typeof(IModule));
            }
        }
    }
}
