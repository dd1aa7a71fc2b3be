namespace PriviZo.MediaComponent
{
	/// <summary>
	/// Values are cast to int for the player, so reordering members changes the stored numbers.
	/// </summary>
	public enum MEDIA_MODE
	{
		STOP_FIRSTFRAME,
		PLAY_WITHOUTAUDIO,
		STOP_ENDFRAME,
		SOUND,
		BLURPLAY,
	}

	public enum PLAYING_MODE
	{
		WHOLE_SCREEN,
		IN_GAME,
	}

	public enum PLAYING_SETTING
	{
		CLICK_TO_PLAY,
		AUTO_PLAY,
		CLICK_TO_END,
		END_STOP,
		END_FLASHBACK,
	}

	public enum PPT_MODE
	{
		PLAY_MODE,
		EDIT_MODE,
	}

	public enum PlayerState
	{
		psPlaying,
		psPause,
		psEnd,
	}

	public enum VideoStyleType
	{
		NoneStyle,
		Entity,
		Concept,
	}
}
