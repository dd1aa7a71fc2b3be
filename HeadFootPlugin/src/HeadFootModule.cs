/*
 * Declares the HeadFootPlugin module, not on demand, whose Initialize does nothing.
 */
using System;
using Tomato.Modularity;

namespace HeadFootPlugin
{
    [Module(ModuleName = "HeadFootPlugin", OnDemand = false)]
    public class HeadFootModule : IModule
    {
        public void Initialize(Object parameter)
        {
        }
    }
}
