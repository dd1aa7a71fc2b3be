/*
 * Lists a file's unsupported items by category in scroll lists and writes the user's font and
 * animation replacements back into the data. Awake asks ParseReportManager which categories have
 * unsupported items and picks one of three layouts, showing the toggle bar only when both effect
 * (font or animation) and other items exist. Turning a toggle on fills its panels; each scroll
 * list is built and loaded the first time it is shown. ReplaceFont and ReplaceAnim read those
 * lists, so they act only on lists already built. The title text is chosen by the layout and
 * reapplied on each language change.
 */
using System;
using System.Collections.Generic;
using Autofac;
using MultiLanguage;
using PriviZo.FlyingText3D;
using PriviZo.FlyingText3D.ItemText;
using EltaTix.UI;
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    class ReportShowPanel:MonoBehaviour
    {
        private Transform _fontPanel;
        private Transform _animPanel;
        private Transform _morePanel;

        private CustomScrollList _fontScrollList;
        private CustomScrollList _animScrollList;
        private CustomScrollList _moreScrollList;

        /// <summary>
        /// This is set once in Awake by the chosen layout branch and rerun on each language change,
        /// so the title follows both the layout and the language.
        /// </summary>
        private Action _langChangedAction;

        public void ReplaceFont()
        {
            // If the font list was never shown, there is nothing to replace.
            if(_fontScrollList==null)
            {
                return;
            }

            // Texts are collected without duplicates, because one text can appear for several old
            // font names but should refresh once.
            List<ItemText> updateList=new List<ItemText>();
            string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;
            var itemList=_fontScrollList.GetAllItems<ParseResultFontScrollItemView>();
            if(itemList!=null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    var itemView = itemList[i];
                    if(itemView.HasChange())
                    {
                        string oldFontName = itemView.GetOldFontName();
                        string newFontName = itemView.GetNewFontName();

                        var charInfoList = itemView.GetCharInfo();
                        // Every character entry of a changed row gets the new font name before the
                        // affected texts are refreshed.
                        charInfoList.ForEach(x => x.fontFamilyName = newFontName);

                        var curUpdateList =
                            ParseReportItemMgrBase<ParseReportFontItemMgr>.GetInstance(id)
                                .GetUnsupportedItemText(oldFontName);
                        curUpdateList.ForEach(x =>
                        {
                            if (!updateList.Contains(x))
                            {
                                updateList.Add(x);
                            }
                        });



                    }
                }
            }

            // Refreshing runs once per text after all changed rows are applied.
            updateList.ForEach(x => x.UpdateText(false));
        }

        public void ReplaceAnim()
        {
            if (_animScrollList == null)
            {
                return;
            }

            // Unlike fonts, every row is written here, changed or not, so each action takes its
            // row's current animation choice.
            var itemList = _animScrollList.GetAllItems<ParseResultAnimScrollItemView>();
            if (itemList != null)
            {
                for (int i = 0; i < itemList.Count; i++)
                {
                    var actionList = itemList[i].GetActionDatas();
                    var newAnim = itemList[i].GetNewAnim();

                    string newAnimStr = newAnim.ToString();

                    for (int j = 0; j < actionList.Count; j++)
                    {
                        actionList[j].actionTemplateId = newAnimStr;
                    }
                }
            }
    
        }


        void Awake()
        {
            string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;
            bool hasUnsupportedFontItem,hasUnsupportedAnimItem,hasUnsupportedOtherItem;
            DependencyInjection.Container
                .Resolve<ParseReportManager>()
                .GetParseResultData(id, out hasUnsupportedFontItem, out hasUnsupportedAnimItem,out hasUnsupportedOtherItem);

            Text title = transform.Find("Title").GetComponent<Text>();
            Transform TogPanel = transform.Find("TogPanel");
            Toggle effectTog = TogPanel.Find("EffectTog").GetComponent<Toggle>();
            // The toggle starts off so that setting it on below counts as a change and fires its
            // listener, which builds the first panel.
            effectTog.isOn = false;
            Text effectText = effectTog.transform.Find("Label").GetComponent<Text>();

            ColorBlock norColorBlock = effectTog.colors;
            // ColorBlock is a struct, so this is a copy; only the copy gets the fixed color used
            // while the toggle is on.
            ColorBlock enableColorBlock = norColorBlock;
            var color = new Color32(248, 184, 67, 255);
            enableColorBlock.highlightedColor =enableColorBlock.pressedColor = color;
            enableColorBlock.normalColor = color;

            effectTog.onValueChanged.AddListener(arg0 =>
            {
                if(arg0)
                {
                    // Selecting the effect toggle shows the font and animation panels; deselecting
                    // only swaps the colors back.
                    ShowEffectPanel(hasUnsupportedFontItem,hasUnsupportedAnimItem);
                }
                effectTog.colors = arg0 ? enableColorBlock : norColorBlock;
            });


            Toggle otherTog = TogPanel.Find("MoreTog").GetComponent<Toggle>();
            otherTog.isOn = false;
            Text otherText = otherTog.transform.Find("Label").GetComponent<Text>();

            otherTog.onValueChanged.AddListener(arg0 =>
            {
                if (arg0)
                {
                    // The statistic is recorded each time the "more" toggle is selected, not only
                    // the first time.
                    ParseReportStatistic.ShowMoreReport();
                    ShowMorePanel();
                }
                otherTog.colors = arg0 ? enableColorBlock : norColorBlock;
            });


            Transform panel = transform.Find("Panel");
            _fontPanel = panel.Find("FontPanel");
            _animPanel = panel.Find("AnimPanel");
            _morePanel = panel.Find("MorePanel");

            // Other items count only toward the "more" panel; the effect panels depend on font and
            // animation alone.
            bool hasUnsupportedItem = hasUnsupportedFontItem || hasUnsupportedAnimItem;

            VerticalLayoutGroup layoutGroup = transform.GetComponent<VerticalLayoutGroup>();
            // There are three layouts. With effect and other items, the toggle bar is shown,
            // effect is selected and top padding is 66. With effect items only, the bar is hidden,
            // effect is selected and padding is 32. Otherwise the bar is hidden, "more" is
            // selected and padding is 56, which also covers the case with nothing unsupported at
            // all.
            if (hasUnsupportedItem && hasUnsupportedOtherItem)
            {
                layoutGroup.padding.top = 66;
                TogPanel.gameObject.SetActive(true);
                effectTog.isOn = true;
                _langChangedAction += () =>
                {
                    switch (MultiLanguageManager.Instance.CurrentLanguageType)
                    {
                        case "SimplifiedChinese":
                            title.text = "提示：部分元素使用了某些当前不支持的属性或功能，已为您调整了呈现效果，您可以进行替换或查看";
                            break;
                        case "TraditionalChinese":
                            title.text = "提示：部分元素使用了某些當前不支持的内容或功能，已為您調整了呈現效果，您可以進行替換或查看";
                            break;
                        case "English":
                            // English keeps the title's current text, while an unlisted language
                            // clears it.
                            break;
                        default:
                            title.text = null;
                            break;
                    } 
                };
            }
            else
            {
                // The title takes the hidden toggle bar's position, and the position is read
                // before the bar is deactivated.
                title.rectTransform.position = TogPanel.position;
                TogPanel.gameObject.SetActive(false);
                if (hasUnsupportedItem)
                {
                    layoutGroup.padding.top = 32;
                    effectTog.isOn = true;
                    _langChangedAction += () =>
                    {
                        switch (MultiLanguageManager.Instance.CurrentLanguageType)
                        {
                            case "SimplifiedChinese":
                                title.text = "提示：部分元素使用了某些当前不支持的属性或功能，已为您调整了呈现效果，您可以进行替换";
                                break;
                            case "TraditionalChinese":
                                title.text = "提示：部分元素使用了某些當前不支持的内容或功能，已為您調整了呈現效果，您可以進行替換";
                                break;
                            case "English":
                                break;
                            default:
                                title.text = null;
                                break;
                        } 
                    };

                }
                else
                {
                    layoutGroup.padding.top = 56;
                    // Turning "more" on fires its listener, which loads the more panel and records
                    // the statistic.
                    otherTog.isOn = true;
                    _langChangedAction += () =>
                    {
                        switch (MultiLanguageManager.Instance.CurrentLanguageType)
                        {
                            case "SimplifiedChinese":
                                title.text = "提示：部分元素使用了某些当前不支持的属性或功能，已为您调整了呈现效果，您可以进行查看";
                                break;
                            case "TraditionalChinese":
                                title.text = "提示：部分元素使用了某些當前不支持的内容或功能，已為您調整了呈現效果，您可以進行查看";
                                break;
                            case "English":
                                break;
                            default:
                                title.text = null;
                                break;
                        } 
                    };
                }
            }

            MultiLanguageManager.Instance.OnLanguageChanged += OnLanguageChanged;
            // Subscribing and then calling once sets the initial title; OnDestroy removes the
            // subscription.
            OnLanguageChanged(null,null);

        }

        void OnDestroy()
        {
            MultiLanguageManager.Instance.OnLanguageChanged -= OnLanguageChanged;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            _langChangedAction?.Invoke();
        }


        void ShowEffectPanel(bool hasUnsupportedFontItem, bool hasUnsupportedAnimItem)
        {
            // Each panel is shown only if its category has items, and each list is built once;
            // later selections only change visibility.
            _morePanel.gameObject.SetActive(false);
            _fontPanel.gameObject.SetActive(hasUnsupportedFontItem);
            _animPanel.gameObject.SetActive(hasUnsupportedAnimItem);

            if (hasUnsupportedFontItem)
            {
                if (_fontScrollList == null)
                {
                    Transform scrollTrans = _fontPanel.Find("BG/Scroll View");
                    // The list component is added at runtime, and the prefab and view type must be
                    // set before LoadData.
                    _fontScrollList = scrollTrans.gameObject.AddComponent<CustomScrollList>();
                    _fontScrollList.SetItemPrefab(scrollTrans.Find("Viewport/Content/ItemPrefab"), null);
                    _fontScrollList.RegistItemView<ParseResultFontScrollItemView>();

                    string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;
                    var list = ParseReportItemMgrBase<ParseReportFontItemMgr>.GetInstance(id)
                        .GetUnsupportedScrollItem();
                    _fontScrollList.LoadData(list);
                }
            }

            if (hasUnsupportedAnimItem)
            {
                if (_animScrollList == null)
                {
                    Transform scrollTrans = _animPanel.Find("BG/Scroll View");
                    _animScrollList = scrollTrans.gameObject.AddComponent<CustomScrollList>();
                    _animScrollList.SetItemPrefab(scrollTrans.Find("Viewport/Content/ItemPrefab"), null);
                    _animScrollList.RegistItemView<ParseResultAnimScrollItemView>();

                    string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;
                    var list = ParseReportItemMgrBase<ParseReportAnimItemMgr>.GetInstance(id).GetUnsupportedScrollItem();
                    _animScrollList.LoadData(list);
                }

            }

        }

        void ShowMorePanel()
        {
            _fontPanel.gameObject.SetActive(false);
            _animPanel.gameObject.SetActive(false);
            // The more panel is shown and loaded even when no other items were reported, as
            // happens in the layout with nothing unsupported.
            _morePanel.gameObject.SetActive(true);

            if (_moreScrollList == null)
            {
                Transform scrollTrans = _morePanel.Find("BG/Scroll View");
                _moreScrollList = scrollTrans.gameObject.AddComponent<CustomScrollList>();
                _moreScrollList.SetItemPrefab(scrollTrans.Find("Viewport/Content/ItemPrefab"), null);
                _moreScrollList.RegistItemView<ParseResultOtherScrollItemView>();


                string id = GalroRo.FileManager.Instance.CurrentFile.fileData.Id;
                var list = ParseReportItemMgrBase<ParseReportOtherItemMgr>.GetInstance(id).GetUnsupportedScrollItem();
                _moreScrollList.LoadData(list);
            }

        }
    }
}
