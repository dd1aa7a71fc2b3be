namespace PRIRAVEXEventBus
{
    /// <summary>
    /// What an event asks or answers; the guides ask the views for the rects they highlight.
    /// </summary>
    public enum EventOperationEnum
    {
        GUIDE_REQUEST,
        GUIDE_ANSWER,
        GUIDE_REQUEST_DLG_MAIN,
        GUIDE_ANSWER_REQUEST_DLG_MAIN,
        GUIDE_REQUEST_SCENEPREVIEW,
        GUIDE_ANSWER_REQUEST_SCENEPREVIEW,
        GUIDE_REQUEST_TRANSITION,
        GUIDE_ANSWER_REQUEST_TRANSITION
    }
}
