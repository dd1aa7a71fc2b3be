using System.Collections.Generic;
using System.Linq;
using EltaTix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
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

        // The controls under the view that the mouse cannot click: for each active, interactable one (a Selectable, or a
        // pointer-down or click handler), the input module's raycast at the centre of its rect, inside the screen, must
        // send the press to it, and the click too where it takes one. Each miss names the control and what was hit.
        internal static string[] Unreached(Transform view)
        {
            var missed = new List<string>();
            var hits = new List<RaycastResult>();
            var corners = new Vector3[4];
            foreach (MonoBehaviour control in view.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!control.isActiveAndEnabled || !(control is Selectable || control is IPointerDownHandler || control is IPointerClickHandler))
                    continue;
                if (control is Selectable && !((Selectable)control).IsInteractable())
                    continue;
                ((RectTransform)control.transform).GetWorldCorners(corners);
                Vector2 centre = (corners[0] + corners[2]) / 2;
                GameObject hit = null;
                if (centre.x >= 0 && centre.y >= 0 && centre.x <= Screen.width && centre.y <= Screen.height)
                {
                    EventSystem.current.RaycastAll(new PointerEventData(EventSystem.current) { position = centre }, hits);
                    hit = hits.Select(h => h.gameObject).FirstOrDefault(g => g != null);
                }
                GameObject press = ExecuteEvents.GetEventHandler<IPointerDownHandler>(hit) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                if (press != control.gameObject || (control is IPointerClickHandler && click != control.gameObject))
                    missed.Add(PathOf(control.transform, view) + " at " + centre + " -> " + (hit != null ? PathOf(hit.transform, view) : "nothing"));
            }
            return missed.Distinct().ToArray();
        }

        private static string PathOf(Transform t, Transform view)
        {
            string path = t.name;
            for (Transform p = t.parent; p != null && t != view; t = p, p = p.parent)
                path = p.name + "/" + path;
            return path;
        }
    }
}
