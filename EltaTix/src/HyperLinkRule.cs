/*
 * Decides how hyperlinks on slide items behave: which link data lies under the mouse, whether a
 * link may fire while editing, what tip text and cursor to show, and which controller carries a
 * link out. A lazily created singleton holds the shared state: two dictionaries keyed by hyperlink
 * instance, exposed through getters, and the hyperlinkStart event that each controller's start
 * callback raises. Text boxes and form components look up links per character under the mouse and
 * fall back to the whole-object link, while other items use the object link directly.
 * Instance_OnGetHyperlinkControllerEvent builds a controller per link kind and wires page-switch
 * controllers to GetPageIndexFunc, which resolves a target index or -1, and to SwitchPageAction,
 * which ignores negative indexes. GetHyperlinkInstance picks what a hyperlink editor should act on
 * from the current selection and text focus.
 */
using PriviZo.DataProvider.BaseData;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.FlyingText3D;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PriviZo.Hyperlink;
using Autofac;
using PriviZo.Form;
using PriviZo.PPTPage;
using GalroRo;
using SylaTec;

namespace EltaTix
{
public class HyperLinkRule
{

    /// <summary>
    /// Double-checked locking: the outer null test avoids taking the lock on every access, and the
    /// inner test makes sure two threads that both passed the outer test create only one instance.
    /// </summary>
    public static HyperLinkRule Instance
    {
        get
        {
            if(instance == null)
            {
                lock(locker)
                {
                    if (instance == null)
                    {
                        instance = new HyperLinkRule();
                    }
                }
            }
            return instance;
        }
    }

    private static HyperLinkRule instance = null;
    private static object locker = new object();
    /// <summary>
    /// Private so the class can only be reached through Instance.
    /// </summary>
    private HyperLinkRule()
    {

    }
    /// <summary>
    /// Maps each hyperlink instance to its list of link data; the property returns the live
    /// dictionary, so callers change the same map the singleton holds.
    /// </summary>
    public Dictionary<IHyperlinkInstance, List<IHyperlinkData>> DicItemHyperlinkData { get { return dicItemHyperlinkData; } }
    private Dictionary<IHyperlinkInstance, List<IHyperlinkData>> dicItemHyperlinkData = new Dictionary<IHyperlinkInstance, List<IHyperlinkData>>();
    /// <summary>
    /// Keeps one int per hyperlink instance; like the dictionary above, the getter hands out the
    /// live map.
    /// </summary>
    public Dictionary<IHyperlinkInstance, int> DicItemHyperlinkDataIndex { get { return dicItemHyperlinkDataIndex; } }
    private Dictionary<IHyperlinkInstance, int> dicItemHyperlinkDataIndex = new Dictionary<IHyperlinkInstance, int>();
    public delegate void HyperlinkStart(IHyperlinkData data);
    /// <summary>
    /// Raised with the link's data from the OnHyperlinkStart callback of every controller built in
    /// Instance_OnGetHyperlinkControllerEvent.
    /// </summary>
    public event HyperlinkStart hyperlinkStart;
    /// <summary>
    /// 获取指定对象中鼠标位置下的超链接数据
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public IHyperlinkData GetItemHyperlinkDataOnMousePos(BaseInstance item)
    {
        // Stays null for a null item or for an item that does not implement IHyperlinkInstance.
        IHyperlinkData hyperlinkData = null;

        if (item != null && item is IHyperlinkInstance)
        {
            IHyperlinkInstance hyperlinkInstance = item as IHyperlinkInstance;

            // Cleared only when the per-character lookup finds data, so a text box or form whose
            // character under the mouse carries no link still falls back to the object-wide link
            // below.
            bool isGetHyperlinkData = true;

            if (item is ItemText)
            {
                (item as ItemText).GetMousePositionCharHyperlink(out hyperlinkData);
                if (hyperlinkData != null)
                {
                    isGetHyperlinkData = false;
                }
            }
            else if (item is ItemFormComp)
            {
                (item as ItemFormComp).GetMousePositionCharHyperlink(out hyperlinkData);
                if (hyperlinkData != null)
                {
                    isGetHyperlinkData = false;
                }
            }

            if (isGetHyperlinkData)
            {
                // 文本框或表格的超链接只在选中的文字上可以生效 其他情况下超链接生效范围为整个对象
                hyperlinkData = hyperlinkInstance.GetHyperlinkData();
            }
        }

        return hyperlinkData;
    }

    /// <summary>
    /// 检测超链接是否可以在编辑状态下触发
    /// </summary>
    /// <returns></returns>
    public bool CheckCanInvokeHyperlinkInEditState(BaseInstance item)
    {
        // Starts false, so null items and items without hyperlink support can never fire in edit
        // state.
        bool canInvokeInEditState = false;

        if(item != null)
        {
            if(item is IHyperlinkInstance)
            {
                // An item whose root is not in the selection may fire at once; a selected item
                // needs the text checks below. If the selection list is null the flag stays false
                // and those checks decide.
                List<UnityEngine.GameObject> selectedItem = ItemSelection.Container.GetSelectedGameObjectList();
                if (selectedItem != null)
                {
                    // 已选中的对象是超链接对象
                    canInvokeInEditState = !selectedItem.Contains(item.Root);

                }

                if (!canInvokeInEditState)
                {
                    if (item is ItemText)
                    {
                        // 如果鼠标下的字符所在的文本框获得组件焦点
                        var flyingText3dInput = item.Root?.GetComponent<FlyingText3DInput>();
                        if (flyingText3dInput != null && flyingText3dInput.IsFocus)
                        {
                            IHyperlinkData hyperlinkData = null;
                            // In a focused text box the link fires only when the character under
                            // the mouse has one and, if text is selected, that character lies
                            // outside the selection, so clicks inside the selection keep editing.
                            CharInfo charInfo = (item as ItemText).GetMousePositionCharHyperlink(out hyperlinkData);
                            if (hyperlinkData != null)
                            {
                                // 存在选中文字 且当前鼠标位置下的字符在已选中文字范围外时 可以触发超链接
                                if (flyingText3dInput.hasSelection)
                                {
                                    // Collects the characters between anchor and focus; the mouse
                                    // character is then looked up among them by Contains.
                                    List<CharInfo> selectedCharListOnMousePos = ParagraphHelper.GetRangeCharInfos(flyingText3dInput.ParagraphInfo, flyingText3dInput.selectionAnchorPosition, flyingText3dInput.selectionFocusPosition);
                                    if (!selectedCharListOnMousePos.Contains(charInfo))
                                    {
                                        // 选中范围外
                                        canInvokeInEditState = true;
                                    }
                                }
                                else
                                {
                                    // 不存在选中文字且鼠标下的文字是超链接 可以触发超链接
                                    canInvokeInEditState = true;
                                }
                            }
                        }

                        // 鼠标下的字符所在的文本对象没有获得组件焦点
                        else
                        {
                            IHyperlinkData hyperlinkData = null;
                            // Unfocused text: a character with a link allows firing, a character
                            // without one blocks it, and no character under the mouse at all (null
                            // charInfo) allows it, so clicking empty space in a selected text box
                            // can still trigger the object link.
                            CharInfo charInfo = (item as ItemText).GetMousePositionCharHyperlink(out hyperlinkData);
                            if (charInfo != null)
                            {
                                if (hyperlinkData != null)
                                {
                                    canInvokeInEditState = true;
                                }
                            }
                            else
                            {
                                canInvokeInEditState = true;
                            }
                        }
                    }
                    else if (item is ItemFormComp)
                    {
                        // 如果鼠标下的字符所在的文本框获得组件焦点
                        var flyingText3dInput = item.Root?.GetComponent<FlyingText3DInput>();
                        if (flyingText3dInput != null && flyingText3dInput.IsFocus)
                        {
                            IHyperlinkData hyperlinkData = null;
                            // Same focused-text rule as for ItemText, applied to the form
                            // component's character under the mouse.
                            CharInfo charInfo = (item as ItemFormComp).GetMousePositionCharHyperlink(out hyperlinkData);
                            if (hyperlinkData != null)
                            {
                                // 存在选中文字 且当前鼠标位置下的字符在已选中文字范围外时 可以触发超链接
                                if (flyingText3dInput.hasSelection)
                                {
                                    List<CharInfo> selectedCharListOnMousePos = ParagraphHelper.GetRangeCharInfos(flyingText3dInput.ParagraphInfo, flyingText3dInput.selectionAnchorPosition, flyingText3dInput.selectionFocusPosition);
                                    if (!selectedCharListOnMousePos.Contains(charInfo))
                                    {
                                        // 选中范围外
                                        canInvokeInEditState = true;
                                    }
                                }
                                else
                                {
                                    // 不存在选中文字且鼠标下的文字是超链接 可以触发超链接
                                    canInvokeInEditState = true;
                                }
                            }
                        }

                        // 鼠标下的字符所在的文本对象没有获得组件焦点
                        else
                        {
                            IHyperlinkData hyperlinkData = null;
                            // Unlike the ItemText branch, only the link data counts here: when no
                            // character is under the mouse the data is null and firing stays
                            // blocked.
                            CharInfo charInfo = (item as ItemFormComp).GetMousePositionCharHyperlink(out hyperlinkData);
                            if (hyperlinkData != null)
                            {
                                canInvokeInEditState = true;
                            }
                        }
                    }
                    else
                    {
                        // Any other selected hyperlink item may always fire in edit state.
                        canInvokeInEditState = true;
                    }
                }
            }
        }

        return canInvokeInEditState;
    }

    /// <summary>
    /// 获取超链接tip
    /// </summary>
    /// <param name="hyperlinkData"></param>
    /// <returns></returns>
    public string GetHyperlinkTip(IHyperlinkData hyperlinkData)
    {
        // An empty string means no tip; every path that finds nothing to show leaves it empty.
        string hyperlinkTip = string.Empty;

        if (hyperlinkData != null)
        {
            // Explicit tip text wins, except that relative page jumps (first, last, next,
            // previous) show no tip in edit state.
            if (!string.IsNullOrEmpty(hyperlinkData.HyperlinkTipText))
            {
                // 编辑状态下相对切页 tip不显示
                if (hyperlinkData is HyperlinkSwitchPageData &&
                    (hyperlinkData as HyperlinkSwitchPageData).SwitchPageType != HyperlinkSwitchPageType.SwitchToSpecPage &&
                    PPTStateManager.Instance.CurState == SylaTec.FSMStateEnum.EDIT_STATE)
                {
                    hyperlinkTip = string.Empty;
                }
                else
                {
                    hyperlinkTip = hyperlinkData.HyperlinkTipText;
                }
            }
            else
            {
                // Without tip text the tip is derived from the link itself: the URL, the file
                // path, or a slide number for a jump to a specific page. Relative jumps and other
                // link kinds get no tip.
                if (hyperlinkData is HyperlinkOpenURLData)
                {
                    hyperlinkTip = (hyperlinkData as HyperlinkOpenURLData).Url;
                }
                else if (hyperlinkData is HyperlinkOpenFileData)
                {
                    hyperlinkTip = (hyperlinkData as HyperlinkOpenFileData).FilePath;
                }
                else if (hyperlinkData is HyperlinkSwitchPageData)
                {
                    HyperlinkSwitchPageData data = hyperlinkData as HyperlinkSwitchPageData;

                    if(data.SwitchPageType == HyperlinkSwitchPageType.SwitchToSpecPage)
                    {
                        // The target page is found by its id first, so the number follows the page
                        // if slides were reordered; for example a page now at index 2 shows
                        // "幻灯片3".
                        PageInstance toPage = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, data.PageId);

                        if(toPage != null && FileManager.Instance.CurrentFile.ContainPage(toPage))
                        {
                            hyperlinkTip = string.Format("{0}{1}", "幻灯片", FileManager.Instance.CurrentFile.GetPageIndex(toPage) + 1);
                        }
                        else
                        {
                            // When the id no longer resolves, the stored index is used: with 5
                            // pages, PageIndex 3 gives "幻灯片4" and PageIndex 7 gives "幻灯片0".
                            if(data.PageIndex > FileManager.Instance.CurrentFile.PageCount - 1)
                            {
                                hyperlinkTip = string.Format("{0}0", "幻灯片");
                            }
                            else
                            {
                                hyperlinkTip = string.Format("{0}{1}", "幻灯片", data.PageIndex + 1);
                            }
                        }
                    }
                }
            }
        }

        return hyperlinkTip;
    }

    /// <summary>
    /// 获取超链接鼠标是否允许悬停
    /// </summary>
    /// <param name="hyperlinkData"></param>
    /// <returns></returns>
    public bool GetHyperlinkChangeCursorPermit(IHyperlinkData hyperlinkData)
    {
        bool isChangeCursor = false;

        // The tip is computed first so the cursor rule can reuse it.
        string tipstr = GetHyperlinkTip(hyperlinkData);
        // Only a HyperlinkNoneData with an empty tip keeps the normal cursor. Null data also
        // changes it, since its tip is empty but null is not HyperlinkNoneData.
        if (!string.IsNullOrEmpty(tipstr) || !(hyperlinkData is HyperlinkNoneData))
        {
            isChangeCursor = true;
        }

        return isChangeCursor;
    }

    /// <summary>
    /// 复制超链接数据
    /// </summary>
    /// <param name="item"></param>
    public IHyperlinkCopyData CopyHyperLinkData(BaseInstance item)
    {
        // Null is returned for null items and for items without hyperlink support; otherwise the
        // item builds its own copy data.
        IHyperlinkCopyData copyData = null;

        if (item != null && item is IHyperlinkInstance)
        {
            string savePath = string.Empty;
            copyData = (item as IHyperlinkInstance).GetCopyHyperlinkData();
        }

        return copyData;
    }

    /// <summary>
    /// Returns the passed-in controller unchanged when the data matches none of the four link
    /// interfaces. The checks run in order file, URL, page switch, none, so data implementing
    /// several interfaces gets the first match. File and URL failures open DlgHyperlinkWrongWindow
    /// with a message; page-switch and none failures are only logged.
    /// </summary>
    public IHyperlinkController Instance_OnGetHyperlinkControllerEvent(IHyperlinkController controller, IHyperlinkData hyperlinkData)
    {
        if (hyperlinkData is IHyperlinkOpenFileData)
        {
            controller = new HyperlinkOpenFileController(hyperlinkData)
            {
                OnHyperlinkStart = () =>
                {
                    LogHelper.Log("开始执行文件超链接 " + hyperlinkData.HyperlinkName);
                    // Every start callback logs and then raises hyperlinkStart so subscribers
                    // learn which link began.
                    hyperlinkStart(hyperlinkData);
                },
                OnHyperlinkFail = () =>
                {
                    LogHelper.Log("文件超链接对象不存在 " + hyperlinkData.HyperlinkName);
                    DlgHyperlinkWrongWindow res = UIManager.Instance.Open<DlgHyperlinkWrongWindow>();
                    res.setText("无法打开指定文件");
                },
                OnHyperlinkSuccess = () =>
                {
                    LogHelper.Log("执行文件超链接成功 " + hyperlinkData.HyperlinkName);
                }
            };
        }
        else if (hyperlinkData is IHyperlinkOpenURLData)
        {
            controller = new HyperlinkOpenURLController(hyperlinkData)
            {
                OnHyperlinkStart = () =>
                {
                    LogHelper.Log("开始执行网址超链接 " + hyperlinkData.HyperlinkName);
                    hyperlinkStart(hyperlinkData);

                },
                OnHyperlinkFail = () =>
                {
                    LogHelper.Log("执行网址超链接失败 " + hyperlinkData.HyperlinkName);
                    // 弹窗提示
                    DlgHyperlinkWrongWindow res = UIManager.Instance.Open<DlgHyperlinkWrongWindow>();
                    res.setText("找不到Internet服务器或代理服务器");
                },
                OnHyperlinkSuccess = () =>
                {
                    LogHelper.Log("执行网址超链接成功 " + hyperlinkData.HyperlinkName);
                }
            };
        }
        else if (hyperlinkData is IHyperlinkSwitchPageData)
        {
            // Page resolution and switching are handed over as delegates, so no target is computed
            // here; the controller decides when to call them, and they read the file state at that
            // moment.
            HyperlinkSwitchPageController tempHyperlinkSwitchPageController = new HyperlinkSwitchPageController(hyperlinkData);

            tempHyperlinkSwitchPageController.GetPageIndexFunc = GetPageIndexFunc;

            tempHyperlinkSwitchPageController.SwitchPageAction = SwitchPageAction;

            tempHyperlinkSwitchPageController.OnHyperlinkStart = () =>
            {
                LogHelper.Log("开始执行切页超链接 " + hyperlinkData.HyperlinkName);
                hyperlinkStart(hyperlinkData);
            };
            tempHyperlinkSwitchPageController.OnHyperlinkFail = () =>
            {
                LogHelper.Log("执行切页超链接失败 " + hyperlinkData.HyperlinkName);
            };
            tempHyperlinkSwitchPageController.OnHyperlinkSuccess = () =>
            {
                LogHelper.Log("执行切页超链接成功 " + hyperlinkData.HyperlinkName);
            };

            controller = tempHyperlinkSwitchPageController;
        }
        else if (hyperlinkData is IHyperlinkNoneData)
        {
            // A none link still gets a controller so its start is logged and hyperlinkStart is
            // raised like the others.
            controller = new HyperlinkNoneController(hyperlinkData)
            {
                OnHyperlinkStart = () =>
                {
                    LogHelper.Log("开始执行空超链接 " + hyperlinkData.HyperlinkName);
                    hyperlinkStart(hyperlinkData);

                },
                OnHyperlinkFail = () =>
                {
                    LogHelper.Log("执行空超链接失败 " + hyperlinkData.HyperlinkName);
                },
                OnHyperlinkSuccess = () =>
                {
                    LogHelper.Log("执行空超链接成功 " + hyperlinkData.HyperlinkName);
                }
            };
        }

        return controller;
    }

    private int GetPageIndexFunc(IHyperlinkSwitchPageData hyperlinkSwitchPageData)
    {
        // -1 means no valid target, and SwitchPageAction then skips the switch.
        int pageIndex = -1;

        switch (hyperlinkSwitchPageData.SwitchPageType)
        {
            // 首页
            case HyperlinkSwitchPageType.FirstPage:

                // First page is always 0, even when the current file has no pages.
                pageIndex = 0;

                break;

            // 末页
            case HyperlinkSwitchPageType.LastPage:

                if (FileManager.Instance.CurrentFile != null)
                {
                    // With no open file the index stays -1.
                    pageIndex = FileManager.Instance.CurrentFile.PageCount - 1;
                }

                break;

            // 下一页
            case HyperlinkSwitchPageType.NextPage:

                if(FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    int curPageIndex = FileManager.Instance.CurrentFile.GetPageIndex(FileManager.Instance.CurrentFile.CurrentPage);

                    // Moving past the end is blocked: with 5 pages and the current page at index 4
                    // the result stays -1, while index 2 gives 3.
                    if (curPageIndex < FileManager.Instance.CurrentFile.PageCount - 1)
                    {
                        pageIndex = curPageIndex + 1;
                    }
                }

                break;

            // 上一页
            case HyperlinkSwitchPageType.PrevPage:

                if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
                {
                    int curPageIndex = FileManager.Instance.CurrentFile.GetPageIndex(FileManager.Instance.CurrentFile.CurrentPage);

                    // Moving before the start is blocked: on index 0 the result stays -1.
                    if (curPageIndex > 0)
                    {
                        pageIndex = curPageIndex - 1;
                    }
                }
                break;

            // 指定页面 
            case HyperlinkSwitchPageType.SwitchToSpecPage:

                if(FileManager.Instance.CurrentFile != null)
                {
                    // The page id is tried first; only when it no longer resolves is the stored
                    // PageIndex used, and then only if it is not past the last page.
                    PageInstance pageInst = FileManager.Instance.GetPage(FileManager.Instance.CurrentFile, hyperlinkSwitchPageData.PageId);

                    if (pageInst != null)
                    {
                        pageIndex = FileManager.Instance.GetPageIndex(FileManager.Instance.CurrentFile, pageInst);
                    }
                    else
                    {
                        if (hyperlinkSwitchPageData.PageIndex <= FileManager.Instance.CurrentFile.PageCount - 1)
                        {
                            pageIndex = hyperlinkSwitchPageData.PageIndex;
                        }
                    }
                }

                break;

        }

        return pageIndex;
    }

    private static void SwitchPageAction(int toPageIndex)
    {
        // Negative indexes, including -1 from GetPageIndexFunc, leave the current page unchanged.
        if(toPageIndex >= 0)
        {
            FileManager.Instance.SwitchCurrentPage(FileManager.Instance.CurrentFile, toPageIndex);
        }
    }

    public virtual IHyperlinkInstance GetHyperlinkInstance()
    {
        // Null is returned when no file or page is open, or when the selection is not exactly one
        // hyperlink-capable item.
        IHyperlinkInstance hyperlinkInstance = null;

        if (FileManager.Instance.CurrentFile != null && FileManager.Instance.CurrentFile.CurrentPage != null)
        {
            List<BaseInstance> selectedItems = DependencyInjection.Container.Resolve<ItemSelection>().GetSelectedItems();
            if (selectedItems != null)
            {
                // 选中一个
                if (selectedItems.Count == 1 && selectedItems[0] is IHyperlinkInstance)
                {
                    // 隐藏超链接Tip
                    selectedItems[0].Root.GetComponent<ItemHyperlinkOperation>().HideTip();

                    // 编辑状态 且焦点在选中组件上
                    if (Text3DInputUtility.Instance.isFocus)
                    {
                        ItemText itemTextInst = null;

                        // A form component supplies the first ItemText that TextSelection
                        // collected for it; a text box uses itself.
                        if (selectedItems[0] is ItemFormComp)
                        {
                            Dictionary<BaseInstance, List<ItemText>> textDic = DependencyInjection.Container.Resolve<TextSelection>().CollectEditItemText();
                            if (textDic != null && textDic.Count > 0)
                            {
                                itemTextInst = textDic[selectedItems[0]][0];
                            }
                        }
                        else if (selectedItems[0] is ItemText)
                        {
                            itemTextInst = selectedItems[0] as ItemText;
                        }

                        CharInfoHyperlinkHelper charHyperlinkData = null;

                        // 如果文本框获取焦点
                        var flyingText3dInput = itemTextInst?.Root?.GetComponent<FlyingText3DInput>();
                        if (flyingText3dInput != null && flyingText3dInput.IsFocus)
                        {
                            // The link range runs between selection anchor and focus, or with no
                            // selection from the caret to the end of the text; for a 10-character
                            // text with the caret at 4 the range is 4 to 10.
                            int curSelPosAnchor, curSelPosFocus;
                            // 文本框中有选择的文本
                            if (flyingText3dInput.hasSelection)
                            {
                                curSelPosAnchor = flyingText3dInput.selectionAnchorPosition;
                                curSelPosFocus = flyingText3dInput.selectionFocusPosition;
                            }
                            // 文本框中没有选择的文本 从光标位置到文本末尾算做选择范围
                            else
                            {
                                curSelPosAnchor = flyingText3dInput.selectionFocusPosition;
                                curSelPosFocus = flyingText3dInput.text.Length;
                            }

                            charHyperlinkData = new CharInfoHyperlinkHelper(itemTextInst, curSelPosAnchor, curSelPosFocus);
                        }

                        // 当前文本内文字都存在超链接 获取第一个文字的超链接数据
                        if (charHyperlinkData != null && charHyperlinkData.GetHyperlinkData() != null && !flyingText3dInput.hasSelection)
                        {
                            // With no selection and link data already present in the range, the
                            // helper's GetCharInfoWithSameData result is edited instead of the
                            // helper itself.
                            hyperlinkInstance = charHyperlinkData.GetCharInfoWithSameData();
                        }
                        else
                        {
                            // Otherwise the helper covering the range is returned, which stays
                            // null when the text input was not focused.
                            hyperlinkInstance = charHyperlinkData;
                        }
                    }
                    // 非编辑状态
                    else
                    {
                        // Outside text editing the selected item itself is returned, but only when
                        // it allows a hyperlink to be set.
                        if ((selectedItems[0] as IHyperlinkInstance).CanSetHyperlink)
                        {
                            hyperlinkInstance = selectedItems[0] as IHyperlinkInstance;
                        }
                    }
                }
            }
        }
        return hyperlinkInstance;
    }
}
}
