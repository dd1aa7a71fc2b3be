/*
 * Imitates a few AVProVideo enums.
 */
namespace RenderHeads.Media.AVProVideo
{
	public enum AlphaPacking
	{
		None,
		TopBottom,
		LeftRight,
	}

	public static class Android
	{
		public enum VideoApi
		{
			MediaPlayer = 1,
			ExoPlayer = 2,
		}
	}

	public enum ErrorCode
	{
		None = 0,
		LoadFailed = 100,
		DecodeFailed = 200,
	}

	public enum FileFormat
	{
		Unknown,
		HLS,
		DASH,
		SmoothStreaming,
	}
}
