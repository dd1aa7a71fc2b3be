namespace EltaTix
{
    /// <summary>
    /// A dialog that takes part in FocusControl: it is dropped from the focus list when it exits.
    /// </summary>
    public class DlgFocusable : DlgBase, IFocusable
    {
        protected override void OnExit()
        {
            FocusControl.Instance.LostFocus(this);
            base.OnExit();
        }

        public virtual void GotFocus()
        {
        }

        public virtual void LostFocus()
        {
        }
    }
}
