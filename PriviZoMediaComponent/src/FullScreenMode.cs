namespace PriviZo.MediaComponent
{
	/// <summary>
	/// The values of a video's FullScreenMode setting: 0 plays it full screen by itself (the
	/// PPTX import's "full screen"), 1 in its window.
	/// </summary>
	public static class FullScreenMode
	{
		public const int Auto_FullScreen = 0;
	}
}
