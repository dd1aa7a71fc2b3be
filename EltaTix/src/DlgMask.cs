
/*
 * Dialog tied to an asset-bundle resource whose enter and exit hooks only run the base behavior.
 */
namespace EltaTix
{
	[UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgmask.ab")]
	public class DlgMask : DlgModelBase
	{
		protected override void OnEnter()
		{
			base.OnEnter();
		}

		protected override void OnExit()
		{
			base.OnExit();
		}
	}	
}
