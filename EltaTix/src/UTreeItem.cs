/*
 * One row of a UTree. ChangeData stores the row's UTreeData and click callback, then
 * TreeItemRender indents the row by setting the "Filler" LayoutElement's minWidth. A Button on the
 * same GameObject is wired in Awake and passes clicks to that callback with the stored data. The
 * visibility hooks are driven by Start, OnEnable and OnDisable, using whether the tree reports the
 * item inside its content. Select hands nodes that have children to the tree for expanding or
 * collapsing, and subclasses override the virtual hooks to draw their content.
 */
using DG.Tweening;
using UnityEngine;
using SylaTec;
using UnityEngine.UI;

namespace EltaTix
{
    public class UTreeItem : MonoBehaviour
    {
        public delegate void ItemClick(UTreeData treeData);

        [HideInInspector] public UTreeData treeData;
        [HideInInspector] public bool ReceiveChild = false;
        protected UnityEngine.UI.LayoutElement filler = null;
        protected bool isSelected = false;

        private UTreeItem.ItemClick itemClick;

        /// <summary>
        /// Reused buffer filled by GetWorldCorners. Callers get this same array, so its contents
        /// change on the next call. RectTransform.GetWorldCorners needs exactly four slots.
        /// </summary>
        private Vector3[] wordCorners = new Vector3[]
        {
            Vector3.zero,
            Vector3.zero,
            Vector3.zero,
            Vector3.zero
        };

        private bool isVisiable = false;
        public UTree tree;

        public bool IsVisiable
        {
            get { return isVisiable; }
            protected set { isVisiable = value; }
        }

        ~UTreeItem()
        {
        }

        public Vector3[] GetWorldCorners()
        {
            // When the transform is not a RectTransform, the buffer is returned as it stands:
            // zeros, or the last corners found.
            if (transform is RectTransform)
            {
                (transform as RectTransform).GetWorldCorners(wordCorners);
            }

            return wordCorners;
        }

        public Vector2[] GetScreenCorners()
        {
            Vector2[] arr = new Vector2[]
            {
                Vector2.zero,
                Vector2.zero,
                Vector2.zero,
                Vector2.zero
            };

            // Without a camera, all four screen corners stay at Vector2.zero.
            if (tree.camera != null)
            {
                Vector3[] worldCorners = GetWorldCorners();
                if (worldCorners != null && worldCorners.Length > 0)
                {
                    for (int i = 0; i < worldCorners.Length; i++)
                    {
                        var screenPoint = RectTransformUtility.WorldToScreenPoint(tree.camera, worldCorners[i]);
                        arr[i] = screenPoint;
                    }
                }
            }

            return arr;
        }

        public void OnDestroy()
        {
            DestoryItem();
        }

        void Awake()
        {
            InitAwakeItem();
        }

        void Start()
        {
            // Start reports the first state either way, while OnEnable reports only becoming
            // visible, and only once a tree is assigned.
            if (tree.IsItemShowInContent(this))
            {
                OnVisible();
            }
            else
            {
                OnInvisible();
            }
        }

        void OnDisable()
        {
            OnInvisible();
        }

        void OnEnable()
        {
            if (tree != null)
            {
                if (tree.IsItemShowInContent(this))
                {
                    OnVisible();
                }
            }
        }

        protected virtual void OnApplicationFocus(bool focus)
        {
        }

        protected virtual void InitAwakeItem()
        {
            var btn = gameObject.GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(OnItemClick);
            }

            if (filler == null)
            {
                // Searched by name among descendants. If none is found, rows get no indent and
                // GetFillerValue returns 0.
                filler = this.gameObject.transform.FindDeepChildComponent<UnityEngine.UI.LayoutElement>("Filler", true);
            }
        }

        public void ChangeData(UTreeData treeData, UTreeItem.ItemClick itemClick)
        {
            this.itemClick = itemClick;
            this.treeData = treeData;
            // The indent depends on the filler found in Awake, so data set before Awake is not
            // indented until rendered again.
            TreeItemRender();
        }

        public float GetFillerValue()
        {
            if (filler != null)
            {
                return filler.minWidth;
            }

            return 0;
        }

        protected virtual void TreeItemRender()
        {
            if (filler != null)
            {
                // The indent grows linearly with depth: offset 20 at level 3 gives a minWidth of
                // 60.
                float curWidth = treeData.offset * treeData.level;
                filler.minWidth = curWidth;
            }
        }

        void OnItemClick()
        {
            OnClickHandler(this.gameObject);
        }

        void OnClickHandler(GameObject o)
        {
            if (itemClick != null)
            {
                itemClick(treeData);
            }
        }

        public virtual void OnVisible()
        {
        }

        public virtual void OnInvisible()
        {
        }

        protected virtual void DestoryItem()
        {
        }

        public virtual void Select()
        {
            isSelected = true;
            // Leaf nodes only record the selection. Nodes with children also pass their id to the
            // tree's ToggleExpandTreeItem.
            if (treeData.childTreeDatas != null && treeData.childTreeDatas.Count > 0)
            {
                if (tree != null)
                {
                    tree.ToggleExpandTreeItem(treeData.id);
                }
            }
        }

        public virtual void Deselect()
        {
            isSelected = false;
        }
    }
}
