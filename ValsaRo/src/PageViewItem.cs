/*
 * One row in the page list, showing a one-based page label, a highlight when selected, and a
 * thumbnail only while the row is marked visible. A thumbnail comes from PageTextureManager when
 * cached; otherwise a snapshot is requested, and the result arrives through SnapshotManager's
 * completion event, which each row matches against its own index. Clicks are forwarded with the
 * row's index.
 */
using UnityEngine;
using UnityEngine.UI;
using SylaTec;
using PriviZo.Snapshot;
using GalroRo;
using UnityEngine.Serialization;

namespace ValsaRo
{
    class PageViewItem : MonoBehaviour
    {
        /// <summary>
        /// Lets data serialized under the name onClick load into this field.
        /// </summary>
        [FormerlySerializedAs("onClick")]
        [SerializeField]
        private ClickEvent _onClick = new ClickEvent();
        private RawImage _icon;
        private GameObject _highlightObj;
        private Text _txtPageIndex;

        public ClickEvent onClick { get { return _onClick; } set { _onClick = value; } }

        /// <summary>
        /// Zero-based page index set by SetData; every page lookup and highlight comparison uses
        /// it.
        /// </summary>
        public int Index { get; private set; }

        public int Count { get; private set; }

        public bool IsVisible { get; private set; }

        private void Awake()
        {
            Transform root = transform;
            _icon = GetComponent<RawImage>();
            // Starts hidden; OnVisible enables the icon.
            _icon.enabled = false;
            _highlightObj = root.Find("Highlight").gameObject;
            _txtPageIndex = root.Find("Highlight/PageIndex/Index").GetComponent<Text>();       
            GetComponent<Button>().onClick.AddListener(OnClickItem);
        }

        private void OnEnable()
        {
            _icon = GetComponent<RawImage>();
            // Rows listen only while enabled, so inactive rows ignore snapshot results.
            SnapshotManager.Instance.OnSnapshotCompeleted += OnSnapShotComplete;
        }

        private void OnDisable()
        {
            SnapshotManager.Instance.OnSnapshotCompeleted -= OnSnapShotComplete;
            // The icon reference is cleared here and fetched again in OnEnable.
            _icon = null;
        }

        public void SetData(int pageIndex, int pageCount)
        {
            Index = pageIndex;
            Count = pageCount;
            // The label is one-based: index 2 of 10 shows 3/10.
            _txtPageIndex.text = $"{Index + 1}/{pageCount}";
        }

        public void Hightlight(int index)
        {
            _highlightObj.SetActive(index == Index);
        }

        public void OnVisible(bool visible)
        {
            // IsVisible starts false, so a first call with false does nothing, and repeated calls
            // skip all texture work.
            if (IsVisible == visible)
            {
                return;
            }

            IsVisible = visible;
            if (visible)
            {
                _icon.enabled = true;
                if (_icon.texture == null)
                {
                    // Uses the cached texture when present; otherwise it requests a snapshot, and
                    // OnSnapShotComplete fills in the icon.
                    Texture texture = PageTextureManager.Instance.GetPageTexture(FileManager.Instance.CurrentFile.GetPage(Index));
                    if (texture != null)
                    {
                        _icon.texture = texture;
                    }
                    else
                    {
                        SnapshotHelper.SnapshotPage(FileManager.Instance.CurrentFile.GetPage(Index));
                    }
                }
            }
            else
            {
                // A hidden row drops its texture reference before unused assets are unloaded.
                _icon.texture = null;
                _icon.enabled = false;
                AssetUnloadHelper.UnloadUnusedAssets();
            }


        }

        private void OnClickItem()
        {
            onClick?.Invoke(Index);
        }

        private void OnSnapShotComplete(object sender, SnapshotEventArgs e)
        {
            if (e.Target != null)
            {
                PriviZo.PPTPage.PageInstance page = FileManager.Instance.GetPage(e.Target as GameObject);
                if (page != null)
                {
                    // Every enabled row receives each completion, and only the row whose index
                    // equals the page's index in the current file takes the texture.
                    if (Index == FileManager.Instance.GetPageIndex(FileManager.Instance.CurrentFile, page))
                    {
                        _icon.texture = e.Texture;
                    }
                }
            }
        }
        

        /// <summary>
        /// Serializable UnityEvent carrying the row index.
        /// </summary>
        [System.Serializable]
        public class ClickEvent : UnityEngine.Events.UnityEvent<int> { }
    }
}
