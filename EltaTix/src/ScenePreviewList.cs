/*
 * A scene list that can filter by name search or by tag and shows a matching empty-state panel
 * when the filter finds nothing. When a panel shows, the viewport's top edge moves down by that
 * panel's height, and the full unfiltered list is shown beneath it. SetDataList keeps the current
 * selection if it is still in the new list, and otherwise selects the first entry.
 */
using System;
using System.Collections.Generic;
using PriviZo.Statistic;
using Autofac;
using GalroRo;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    public sealed class ScenePreviewList : SelectedLoopList<ScenePreviewItem, ScenePreviewData>
    {
        /// <summary>
        /// All applies no filter, Search matches the scene name, and Tag matches the scene's tags.
        /// </summary>
        public enum ShowStatus
        {
            All,
            Search,
            Tag
        }

        private GameObject _noSearch;
        private Text _noSearchText;
        private GameObject _noTag;

        protected override void Awake()
        {
            base.Awake();

            _noSearch = transform.Find("NoSearch").gameObject;
            _noSearchText = _noSearch.transform.FindComponent<Text>("Tip");
            _noTag = transform.Find("NoTag").gameObject;
            ItemPrefabRT = transform.FindComponent<RectTransform>("Viewport/Content/ItemPrefab");
            ItemPrefabRT.gameObject.SetActive(false);
            TopPadding = 20;
            ItemSpacing = 20;
            BottomPadding = 20;
        }

        public void SetSceneDataList(List<ScenePreviewData> list, ShowStatus status, string key = null)
        {
            // A null or empty key forces All, so nothing is filtered and neither empty-state panel
            // appears.
            if (string.IsNullOrEmpty(key))
                status = ShowStatus.All;

            List<ScenePreviewData> resultList = null;
            float viewportOffset = 0;
            if (list != null)
            {
                // string.Contains is ordinal and case-sensitive, so the search key must match the
                // name's case exactly.
                if (status == ShowStatus.Search)
                {
                    if (key != null)
                        resultList = list.FindAll(item => item.GetSceneName().Contains(key));
                }
                else if (status == ShowStatus.Tag)
                {
                    resultList = list.FindAll(item => item.GetTags().Contains(key));
                }
            }

            // All never builds a filtered list, so it always takes this branch, with both panels
            // hidden and an offset of 0. Search or Tag take it only when the filter finds nothing
            // or the list is null.
            if (resultList == null || resultList.Count == 0)
            {
                if (status == ShowStatus.Search)
                {
                    viewportOffset = _noSearch.GetComponent<RectTransform>().rect.height;
                    _noSearchText.text = "没有搜索到与“<color=#4F839B>" + key + "</color>”相关的资源";
                }
                else if (status == ShowStatus.Tag)
                {
                    viewportOffset = _noTag.GetComponent<RectTransform>().rect.height;
                }

                _noSearch.SetActive(status == ShowStatus.Search);
                _noTag.SetActive(status == ShowStatus.Tag);
                // The fallback is the full unfiltered list, shown beneath the empty-state panel.
                resultList = list;
            }
            else
            {
                _noSearch.SetActive(false);
                _noTag.SetActive(false);
            }

            RectTransform viewport = ScrollRect.viewport.GetComponent<RectTransform>();
            // Setting offsetMax.y to the negative panel height lowers the viewport's top edge by
            // that height; 0 restores it.
            viewport.offsetMax = new Vector2(viewport.offsetMax.x, -viewportOffset);
            SetDataList(resultList);
        }

        public override void SetDataList(List<ScenePreviewData> list)
        {
            // A null list leaves the selection untouched. An empty list clears it. Otherwise a
            // selection missing from the list is replaced by the first entry.
            if (list != null && !list.Contains(SelectedData))
            {
                SelectedData = list.Count > 0 ? list[0] : null;
            }

            base.SetDataList(list);
        }
    }
}
