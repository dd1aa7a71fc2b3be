namespace SylaTec
{
    /// <summary>
    /// Top-level editor state machine states.
    /// </summary>
    public enum FSMStateEnum
    {
        None = 0,
        Play = 1,
        Edit = 2,

        // Names the editors use for the play state
        PlayMode = Play,
        PlayState = Play,
        Playing = Play,
        State_Play = Play,
        SLIDE_SHOW = Play,
        SlideShowState = Play,
        PPTState_3DPlayBackState = Play,
        PPTPreView = Play,
        PreView = Play,
        BeginPlay = Play,
        DemoState = Play,
        Show = Play,

        // Names the editors use for the edit state (the editor's normal view)
        EditMode = Edit,
        EditState = Edit,
        Editor = Edit,
        EDITOR = Edit,
        EDIT = Edit,
        STATE_EDIT = Edit,
        EDIT_STATE = Edit,
        Design = Edit,
        FSMStateEditable = Edit,
        NormalState = Edit,
        View = Edit,
        PageView = Edit,
        FileViewEditMode = Edit,
        State_Stop = Edit,
        Generic = Edit,

        // States no editor registers: a transition to them is ignored
        ThumbnailView = 3,
        SLIDE_OVERVIEW = 4,
        Scan = 5,
        DefaultAndView = 6,
        HardwearNotSupported = 7,
        ModelEditing = 8,
        StartTransition = 9,
        Transistion = StartTransition,
        RePlay = 10,
        Selecting = 11,
        PlayPausing = 12,
        LOGIN = 13,
        HOME = 14,
        BLANK_SLIDE = 15,
        AppStart = 16,
        AppExit = 17,
    }
}
