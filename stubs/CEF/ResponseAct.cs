// Stand-in for the Chromium embedding (CEF web plugin): what a page response reports.
namespace CEF
{
    public enum ResponseAct
    {
        LoadingState,
        FinishLoad,
    }
}
