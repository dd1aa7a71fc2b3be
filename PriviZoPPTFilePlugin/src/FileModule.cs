/*
 * Declares the plugin module with OnDemand set to false; its Initialize ignores the parameter and
 * does nothing.
 */
using Tomato.Modularity;

namespace PriviZo.PPTFilePlugin
{
	/// <summary>
	/// 文件展示模组
	/// </summary>
	[Module(ModuleName = "PPTFilePlugin", OnDemand = false)]
	public class FileModule : IModule
	{
		public void Initialize (object parameter)
		{

		}
	}
}
