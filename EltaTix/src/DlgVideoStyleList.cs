/*
 * Modal popup listing video styles in three groups (none, entity and concept), built from
 * VideoStyleData. On entering, it clones a hidden template item once per style into the matching
 * group. Each item's preview, cancel-preview and choose callbacks pass through this dialog to the
 * caller-supplied onPreview, onCancelPreview and OnChoose. InitList positions the panel and marks
 * the item whose StyleID equals the current choice. Choosing an item forwards its ID, updates the
 * marks and closes the dialog. A Start coroutine resizes the entity and concept sections one frame
 * later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PriviZo.MediaComponent;
using UnityEngine.Events;
using UnityEngine.UI;
using LordeMex;
using SylaTec;
using RenleNix.UISystem;

namespace EltaTix
{
    [UIResourceAttribute("3DPPTEditor", "dlgvideostylelist")]
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgvideostylelist.ab")]
    public class DlgVideoStyleList : DlgModelBase
    {
        /// <summary>
        /// Caller callbacks that receive a style ID; a null value is skipped.
        /// </summary>
        private UnityAction<int> _onPreview;
        private UnityAction<int> _onCancelPreview;
        private UnityAction<int> _onChoose;

        /// <summary>
        /// 预览风格
        /// </summary>
        public UnityAction<int> onPreview { get => _onPreview; set { _onPreview = value; } }

        /// <summary>
        /// 取消预览风格
        /// </summary>
        public UnityAction<int> onCancelPreview { get => _onCancelPreview; set { _onCancelPreview = value; } }

        /// <summary>
        /// 选择风格
        /// </summary>
        public UnityAction<int> OnChoose { get => _onChoose; set { _onChoose = value; } }


        private RectTransform _containerRT = null;
        /// <summary>
        /// Template item that lives inside the none-style group; it stays hidden and is only
        /// cloned.
        /// </summary>
        private RectTransform _styleItemPrefab = null;
        private RectTransform _noneStyleGroup = null;
        private RectTransform _entityGroup = null;
        private RectTransform _conceptGroup = null;
        /// <summary>
        /// Every created item, in group order: none, entity, then concept; used to move the chosen
        /// mark.
        /// </summary>
        private List<UIVideoStyleItem> _listStyleItem = new List<UIVideoStyleItem>();

        /// <summary>
        /// The lookups must finish before CreateList, which clones the template into these groups.
        /// </summary>
        protected override void OnEnter()
        {
            base.OnEnter();

            _containerRT = transform.FindDeepChildComponent<RectTransform>("Container", true);
            _noneStyleGroup = transform.FindDeepChildComponent<RectTransform>("NoneStyleGroup/GroupContent", true);
            _entityGroup = transform.FindDeepChildComponent<RectTransform>("EntityGroup/GroupContent", true);
            _conceptGroup = transform.FindDeepChildComponent<RectTransform>("ConceptGroup/GroupContent", true);
            _styleItemPrefab = _noneStyleGroup.FindDeepChildComponent<RectTransform>("StyleItem", true);
            _styleItemPrefab.gameObject.SetActive(false);
            CreateList();

            IsAutoClose = true;
        }

        /// <summary>
        /// 初始化视频风格库
        /// </summary>
        /// <param name="anchorPosition">弹窗出现的位置</param>
        /// <param name="choosedID">已选择的视频风格</param>
        public void InitList(Vector3 anchorPosition, int choosedID)
        {
            _containerRT.anchoredPosition = anchorPosition;

            foreach (var item in _listStyleItem)
            {
                if (item.StyleID == choosedID)
                {
                    item.IsChoosedItem = true;
                }
                else
                {
                    item.IsChoosedItem = false;
                }
            }
        }

        /// <summary>
        /// 初始化面板
        /// </summary>
        public void CreateList()
        {
            _listStyleItem.Clear();

            // Turned on while cloning because clones copy the template's active state; it is
            // hidden again at the end.
            _styleItemPrefab.gameObject.SetActive(true);
            List<VideoStyle> styleList = VideoStyleData.Instance.getStyleByType(VideoStyleType.NONE_STYLE);
            for (int i = 0; i < styleList.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(_styleItemPrefab.gameObject);
                // SetParent keeps the world transform, so the local scale and position are reset
                // right after.
                obj.transform.SetParent(_noneStyleGroup.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                // The item component is added to each clone at run time and initialised before its
                // ID and callbacks are set.
                UIVideoStyleItem item = obj.AddComponent<UIVideoStyleItem>();
                item.Init();
                item.StyleID = styleList[i].id;
                item.onPreview = PreviewVideoStyle;
                item.onCancelPreview = CancelPreviewVideoStyle;
                item.OnChoose = ChooseVideoStyle;
                _listStyleItem.Add(item);
            }

            // Same cloning as above, into the entity group.
            List<VideoStyle> entityStyleList = VideoStyleData.Instance.getStyleByType(VideoStyleType.ENTITY_STYLE);
            for (int i = 0; i < entityStyleList.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(_styleItemPrefab.gameObject);
                obj.transform.SetParent(_entityGroup.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                UIVideoStyleItem item = obj.AddComponent<UIVideoStyleItem>();
                item.Init();
                item.StyleID = entityStyleList[i].id;
                item.onPreview = PreviewVideoStyle;
                item.onCancelPreview = CancelPreviewVideoStyle;
                item.OnChoose = ChooseVideoStyle;
                _listStyleItem.Add(item);
            }

            // Same cloning as above, into the concept group.
            List<VideoStyle> conceptStyleList = VideoStyleData.Instance.getStyleByType(VideoStyleType.CONCEPT_STYLE);

            for (int i = 0; i < conceptStyleList.Count; i++)
            {
                GameObject obj = GameObject.Instantiate(_styleItemPrefab.gameObject);
                obj.transform.SetParent(_conceptGroup.transform);
                obj.transform.localScale = Vector3.one;
                obj.transform.localPosition = Vector3.zero;
                UIVideoStyleItem item = obj.AddComponent<UIVideoStyleItem>();
                item.Init();
                item.StyleID = conceptStyleList[i].id;
                item.onPreview = PreviewVideoStyle;
                item.onCancelPreview = CancelPreviewVideoStyle;
                item.OnChoose = ChooseVideoStyle;
                _listStyleItem.Add(item);
            }
            _styleItemPrefab.gameObject.SetActive(false);
        }

        /// <summary>
        /// 预览
        /// </summary>
        /// <param name="ID"></param>
        private void PreviewVideoStyle(int ID)
        {
            if (_onPreview != null)
                _onPreview(ID);
        }

        /// <summary>
        /// 取消预览
        /// </summary>
        /// <param name="ID"></param>
        private void CancelPreviewVideoStyle(int ID)
        {
            if (_onCancelPreview != null)
                _onCancelPreview(ID);
        }

        /// <summary>
        /// 选择风格
        /// </summary>
        /// <param name="ID"></param>
        private void ChooseVideoStyle(int ID)
        {
            if (_onChoose != null)
                _onChoose(ID);

            foreach (var item in _listStyleItem)
            {
                if (item.StyleID == ID)
                {
                    item.IsChoosedItem = true;
                }
                else
                {
                    item.IsChoosedItem = false;
                }
            }

            UIManager.Instance.Close(this);
        }

        /// <summary>
        /// Waits one frame so layout has sized the group contents. It then sets each section's
        /// preferred height to its content height plus 20, so a 180-high content gives 200. The
        /// none-style section is not resized.
        /// </summary>
        IEnumerator Start()
        {
            yield return 1;
            _entityGroup.parent.GetComponent<LayoutElement>().preferredHeight = _entityGroup.sizeDelta.y + 20;
            _conceptGroup.parent.GetComponent<LayoutElement>().preferredHeight = _conceptGroup.sizeDelta.y + 20;
        }

    }
}
