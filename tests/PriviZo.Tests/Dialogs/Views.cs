using System.Linq;
using EltaTix;
using UnityEngine;
using static PriviZo.Tests.Editor.EditorRun;

namespace PriviZo.Tests.Dialogs
{
    // The started editor's windows as a user finds them.
    internal static class Views
    {
        internal static Transform Main { get { return UIManager.Instance.GetExistDlg<DlgMain>().transform; } }

        // The shown dialog of the editor's class, null while none is.
        internal static Transform Dlg(string type)
        {
            DlgBase dlg = UIManager.Instance.GetExistDlg(EditorType(type));
            return dlg != null && dlg.gameObject.activeInHierarchy ? dlg.transform : null;
        }

        // A right click on the page's empty space, through the editor's input module: its menu comes a frame after.
        internal static void RightClickEmptySpace()
        {
            Input.mousePosition = new Vector3(1615, 35, 0);
            EngineLoop.Frame();
            Input.SetMouseButton(1, true);
            EngineLoop.Frame();
            Input.SetMouseButton(1, false);
            EngineLoop.Frame();
            EngineLoop.Frame();
        }

        // What the program logged since the mark that tells of a fault: an exception or a view it could not open.
        internal static string[] Faults(int mark)
        {
            return Log.Skip(mark).Where(l => l.Contains("Exception") || l.Contains("no view") || l.Contains("Unable to open")).ToArray();
        }
    }
}
