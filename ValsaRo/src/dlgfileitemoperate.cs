/*
 * Shows a pop-up list of operation buttons beside a target and closes on any choice or on a click
 * outside. OnEnter hides the button template and creates a transparent full-screen blocker beside
 * the dialog. SetData then reuses or creates one button per entry and records the total height,
 * which SetPosition needs to decide whether the list opens below or above the target. Closing goes
 * through RecentFileItemOperateMgr, and OnExit destroys the blocker because it is not a child of
 * the dialog.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using SylaTec;

namespace ValsaRo
{
    internal class FileItemOperateData
    {
        public string btnText;
        public UnityAction clickAction;
        /// <summary>
        /// Defaults to true, so entries are clickable unless the caller disables them.
        /// </summary>
        public bool interactable = true;
    }

    [UIResInfo(ResPath = "ThirdPlugins/3DPPTMobileEditor/dlgfileitemoperate.ab", Single = true)]
    internal class DlgFileItemOperate : DlgBase
    {
        Transform _btnPrefab;
        GameObject _blocker;
        List<Button> _btnList;
        float _height;

        protected override void OnEnter()
        {
            base.OnEnter();
            _btnPrefab = transform.Find("ItemBtnPrefab");
            _btnPrefab.gameObject.SetActive(false);
            _btnList = new List<Button>();
            SetBlocker();
        }

        protected override void OnExit()
        {
            base.OnExit();
            if (_blocker != null)
                GameObject.Destroy(_blocker);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (_blocker != null)
            {
                _blocker.gameObject.SetActive(true);
            }
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (_blocker != null)
            {
                _blocker.gameObject.SetActive(false);
            }
        }

        void SetBlocker()
        {
            _blocker = new GameObject("Blocker");
            _blocker.AddComponent<Image>();

            var blockerButton = _blocker.AddComponent<Button>();
            blockerButton.image.color = Color.clear;
            blockerButton.onClick.AddListener(() =>
            {
                CloseSelf();
            });

            // The blocker is parented to the dialog's parent and stretched to fill it with zero
            // offsets. It then takes the dialog's sibling index, which pushes the dialog one step
            // later so it draws above the blocker while the blocker covers everything behind.
            _blocker.transform.SetParent(transform.parent);
            var rectTransform = _blocker.transform as RectTransform;
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.offsetMin = Vector3.zero;
            rectTransform.offsetMax = Vector3.zero;

            // Resets z, rotation and scale so the new object sits flat in the parent's canvas
            // space.
            rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, rectTransform.localPosition.y, 0);
            rectTransform.rotation = Quaternion.identity;
            rectTransform.localScale = Vector3.one;
            _blocker.transform.SetSiblingIndex(transform.GetSiblingIndex());
        }

        public void SetData(List<FileItemOperateData> list)
        {
            // Buttons left over from a longer previous list are hidden, not destroyed.
            for (int i = list.Count; i < _btnList.Count; i++)
            {
                _btnList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < list.Count; i++)
            {
                Button btn;
                if (i < _btnList.Count)
                {
                    btn = _btnList[i];
                    // Clears the previous entry's handlers so a reused button runs only the new
                    // action.
                    btn.onClick.RemoveAllListeners();
                }
                else
                {
                    btn = AddChild();
                    _btnList.Add(btn);
                }
                UnityAction action = null;
                action += list[i].clickAction;
                // On every button the entry's action runs first, then the menu closes.
                action += CloseSelf;
                btn.onClick.AddListener(action);
                btn.interactable = list[i].interactable;
                btn.transform.Find("Text").GetComponent<Text>().text = list[i].btnText;
                btn.gameObject.SetActive(true);
            }
            var verticalLayoutGroupe = GetComponent<VerticalLayoutGroup>();
            // Height is row height times the number of rows plus top and bottom padding; for
            // example, 4 rows of 100 with padding of 10 and 10 gives 420.
            _height = (_btnPrefab.GetComponent<LayoutElement>().minHeight * list.Count) + verticalLayoutGroupe.padding.top + verticalLayoutGroupe.padding.bottom;
        }

        Button AddChild()
        {
            GameObject btn = _btnPrefab.InstantiateSelf().gameObject;
            return btn.GetComponent<Button>();
        }

        void CloseSelf()
        {
            RecentFileItemOperateMgr.Instance.Close();
        }

        public void SetPosition(RectTransform targetTransform)
        {
            // Screen point of the target's bottom-right corner.
            Vector3 targetStPos = targetTransform.GetScreenPosByPivot(new Vector2(1f, 0f), CameraManager.UICamera);
            //在下
            if (targetStPos.y - _height>0)
            {
                // A top-right pivot hangs the list down from the target's bottom-right corner.
                SetPosition(new Vector2(1f, 1f), targetStPos);
            }
            //在上
            else
            {
                // Moves the anchor point up by the target's height to its top-right corner, and
                // the bottom-right pivot makes the list grow upward from there.
                targetStPos += new Vector3(0, targetTransform.rect.height, 0);
                SetPosition(new Vector2(1f, 0f), targetStPos);
            }
        }

        void SetPosition(Vector2 pivot, Vector3 screenPos)
        {
            RectTransform rectTransform = transform as RectTransform;
            rectTransform.pivot = pivot;
            // Converts the screen point through the UI camera so the pivot lands on it.
            rectTransform.position = CameraManager.UICamera.ScreenToWorldPoint(screenPos);
        }
    }
}
