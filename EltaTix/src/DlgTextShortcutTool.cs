namespace EltaTix
{
    /// <summary>
    /// The small text tool shown beside the text's context menu. With ExitType.Immediately it
    /// closes on the next click outside it; with Delay it stays until closed.
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgtextshortcuttool.ab")]
    public class DlgTextShortcutTool : DlgModelBase
    {
        public enum ExitType
        {
            Immediately,
            Delay
        }

        private ExitType _exitType = ExitType.Delay;

        public ExitType exitType
        {
            get { return _exitType; }
            set
            {
                _exitType = value;
                IsAutoClose = value == ExitType.Immediately;
            }
        }
    }
}
