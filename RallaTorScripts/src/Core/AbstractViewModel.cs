/*
 * Base for view models: Initialize runs the BindingViewModel hook, which each concrete view model
 * must implement.
 */
using Autofac;

namespace RallaTor.Scripts.Core
{
	public abstract class AbstractViewModel
	{
        protected abstract void BindingViewModel();
         
        public AbstractViewModel()
        {
        }

		public virtual void Initialize()
		{
			BindingViewModel();
		}

		public void DestoryAllWindow()
		{
            
		}
	}
}
