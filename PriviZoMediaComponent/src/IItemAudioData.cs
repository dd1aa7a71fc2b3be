using UnityEngine;

namespace PriviZo.MediaComponent
{
	/// <summary>
	/// click is 0 and auto is 1 by declaration order.
	/// </summary>
	public enum AudioStartType
	{
		click,
		auto,

		// The names the editor and the PPTX import use for the same start types.
		CLICK = click,
		StartAtUserClick = click,
		AUTO = auto,
		Auto = auto,
		StartInPPTAutomatically = auto,
	}

	public interface IItemAudioData
	{
		string FileTitle{ get; set;}
		bool IsCrossPPTPlay{ get; set;}
		bool IsHideWhenPlay{ get; set;}
		bool IsLoop{ get; set;}
		AudioStartType StartType{ get; set;}
		float Volume{ get; set;}
		float ControlTimer{ get; set;}
		Vector3 LocalPosition{ get; set;}
		Vector3 LocalRotation{ get; set;}
		Vector3 LocalScale{ get; set;}
	}
}
