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

		// The names the editor uses: a video shown in its frame, and one that keeps playing.
		INNER_RECTANGULAR = STOP_FIRSTFRAME,
		STREAMING = PLAY_WITHOUTAUDIO,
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

		// The names the editor and the PPTX import use for the same settings.
		CLICK = CLICK_TO_PLAY,
		AUTO = AUTO_PLAY,
		AUTO_START = AUTO_PLAY,
	}

	public enum PPT_MODE
	{
		PLAY_MODE,
		EDIT_MODE,

		PLAY = PLAY_MODE,
		EDIT = EDIT_MODE,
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

		// The names the editor's style lists use: the plain video, the framed styles offered
		// for any page, and the concept styles.
		NONE_STYLE = NoneStyle,
		VideoOnly = NoneStyle,
		ENTITY_STYLE = Entity,
		AnyTime = Entity,
		CONCEPT_STYLE = Concept,
	}
}
