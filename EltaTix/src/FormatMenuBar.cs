/*
 * Keeps a registry that maps each child format menu bar type to the asset bundle path of its UI
 * and to the item type it edits, and shows at most one child bar at a time under this bar. Awake
 * fills the registry with the bars whose UI items the module manager reports active, and the
 * dynamic number bar is always added. On enable, on refresh and on each selection change, the
 * selected items are checked. If they all share one exact runtime type, the bar registered for
 * that type is loaded from its bundle, instantiated under this transform and given its component.
 * Otherwise the showing child bar is destroyed.
 */
using Autofac;
using PriviZo.DataProvider.BaseData;
using PriviZo.DynamicNumber;
using PriviZo.FlyingText3D.ItemText;
using PriviZo.Form;
using PriviZo.MediaComponent;
using PriviZo.ShapeComponent;
using PriviZo.ThreeDChart;
using PriviZo.WordCloud;
using LordeMex;
using GalroRo;
using SylaTec;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using _3DPPT_IMAGE;
using static Autofac.DependencyInjection;

namespace EltaTix
{
    /// <summary>
    /// 格式菜单条
    /// </summary>
    internal sealed class FormatMenuBar : MenuBarBase
    {
        /// <summary>
        /// 注册所有需要支持的格式菜单栏
        /// </summary>
        private void Awake()
        {
            // 文本格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("FormatMenuBar_TextFormatMenuBar"))
                RegisterChildMenuBar<TextFormatMenuBar, ItemText>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/textformatmenubar.ab"));
            // 形状格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("FormatMenuBar_ShapeMenuBar"))
                RegisterChildMenuBar<ShapeMenuBar, ItemShape2D>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/shapemenubar.ab"));
            // 图片格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("ImageMenuBar"))
                RegisterChildMenuBar<ImageMenuBar, ItemImageComp>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/imagemenubar.ab"));
            // 图片墙格式菜单条
            if(ModuleUIManager.Instance.IsItemActive("PhotoWallBar"))
                RegisterChildMenuBar<PhotoWallBar, PhotoWallComp>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/photowallbar.ab")); 
            // 音频格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("AudioMenuBar"))
                RegisterChildMenuBar<AudioMenuBar, ItemAudio>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/audiomenubar.ab"));
            // 视频格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("VideoMenuBar"))
                RegisterChildMenuBar<VideoMenuBar, ItemVideo>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/videomenubar.ab"));
            // 词云格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("FormatMenuBar_WordCloudMenuBar"))
                RegisterChildMenuBar<WordCloudMenuBar, ItemWordCloud>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/wordcloudmenubar.ab"));
            // 表单格式菜单条
            if (ModuleUIManager.Instance.IsItemActive("FormatMenuBar_FormFormatMenuBar"))
                RegisterChildMenuBar<FormFormatMenuBar, ItemFormComp>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/formformatmenubar.ab"));
            // 图表格式菜单条
            if(ModuleUIManager.Instance.IsItemActive("ChartMenuBar"))
                RegisterChildMenuBar<ChartMenuBar, ItemChart>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/chartmenubar.ab"));
            // Registered with no module check, so this child bar is available whenever the parent
            // wakes.
            RegisterChildMenuBar<DynamicNumberFormatMenuBar, ItemDynamicNumber>(Path.Combine(Application.streamingAssetsPath, "ThirdPlugins/3DPPTEditor/dynamicnumberformatmenubar.ab"));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Refreshing here makes the child bar match the current selection each time this bar
            // reappears.
            RefreshPanel();
        }

        protected override void OnSelectedItemsChange(List<BaseInstance> items)
        {
            // Selection changes go straight into choosing the child bar, with no other work.
            ChangeChildMenuBarBySelectedItems(items);
        }

        protected override void RefreshPanel()
        {
            base.RefreshPanel();
            // The selection service is resolved from the container on each refresh, so the current
            // selection is always re-read.
            ChangeChildMenuBarBySelectedItems(Container.Resolve<ItemSelection>().GetSelectedItems());
        }

        /// <summary>
        /// 根据选中对象类型，显示相应子菜单条
        /// </summary>
        /// <param name="items"></param>
        private void ChangeChildMenuBarBySelectedItems(List<BaseInstance> items)
        {
            // A null or empty selection leaves whatever child bar is showing untouched, rather
            // than hiding it.
            if (items != null && items.Count > 0)
            {
                // 必须所有选中对象类型都相同，才能显示对应子菜单条
                Type itemInstanceType = null;
                Type sharedType = null;
                // Example: for [ItemText, ItemText], i=0 records ItemText and i=1 matches and is
                // last, so sharedType becomes ItemText. For [ItemText, ItemImageComp], the loop
                // breaks at i=1 and sharedType stays null. A single item is both first and last.
                // The comparison uses the exact GetType, so a subclass of a registered item type
                // does not match.
                for(int i = 0; i < items.Count; i++)
                {
                    if(i == 0)
                    {
                        itemInstanceType = items[i].GetType();
                    }

                    if (itemInstanceType != items[i].GetType())
                    {
                        break;
                    }
                    else if(i == items.Count - 1)
                    {
                        sharedType = itemInstanceType;
                        break;
                    }
                }

                if (sharedType != null)
                {
                    // index detects the last registry entry, so the child bar is hidden only after
                    // no entry has matched. With an empty registry the loop never runs and the
                    // current child bar stays. If two registrations share an item type, the first
                    // one enumerated wins.
                    int index = 0;
                    foreach(KeyValuePair<Type, ChildMenuBarInfo> pair in _dicChildMenuBar)
                    {
                        if (pair.Value.itemInstanceType == sharedType)
                        {
                            ShowChildMenuBar(pair.Key);
                            break;
                        }
                        else if(index == _dicChildMenuBar.Count - 1)
                        {
                            ShowChildMenuBar(null);
                        }
                        index++;
                    }
                }
                else
                {
                    // A selection of mixed types hides the child bar.
                    ShowChildMenuBar(null);
                }
            }
        }

        /// <summary>
        /// 显示子菜单条
        /// </summary>
        /// <typeparam name="T">子格式菜单条类型</typeparam>
        /// <returns>返回子格式菜单条对象</returns>
        public T ShowChildMenuBar<T>() where T : MenuBarBase
        {
            // Yields null when the type is not registered or its prefab fails to load, because the
            // underlying call then returns the cleared field.
            return ShowChildMenuBar(typeof(T)) as T;
        }

        /// <summary>
        /// 销毁当前显示的子菜单条
        /// </summary>
        public void DestroyShowingChildMenuBar()
        {
            if (_showingMenuBar != null)
            {
                // Deactivating first makes the bar's disable callbacks run at once, because
                // Destroy only takes effect at the end of the frame. Clearing the field then tells
                // later calls that nothing is showing.
                _showingMenuBar.gameObject.SetActive(false);
                Destroy(_showingMenuBar.gameObject);
                _showingMenuBar = null;
            }
        }

        /// <summary>
        /// 指定类型，显示相应的子菜单条
        /// </summary>
        /// <param name="childMenuBarType">子菜单条类型</param>
        /// <returns>返回子菜单条对象</returns>
        private MenuBarBase ShowChildMenuBar(Type childMenuBarType)
        {
            // Example: with a TextFormatMenuBar showing, asking for TextFormatMenuBar again sets
            // flag to false and returns the existing instance without reloading it. Asking for
            // another type, or null, destroys the current bar first. Null then returns null.
            bool flag = true;
            if (_showingMenuBar != null)
            {
                // 菜单条类型与当前显示的子菜单类型相同，则不需要在此处销毁之前菜单栏
                if (childMenuBarType == _showingMenuBar.GetType())
                {
                    flag = false;
                }
                else
                {
                    DestroyShowingChildMenuBar();
                }
            }

            if (flag)
            {
                if (childMenuBarType != null)
                {
                    // 根据指定类型，从注册子菜单集合中获取到对应子菜单数据信息
                    ChildMenuBarInfo childMenuBarInfo;
                    // Types left unregistered, for example because their module was inactive
                    // during Awake, are only logged.
                    if (_dicChildMenuBar.TryGetValue(childMenuBarType, out childMenuBarInfo))
                    {
                        // 加载子菜单栏，并创建
                        GameObject gameObject = LoadMenuBar(childMenuBarInfo.menuBarABPath);
                        if (gameObject == null)
                        {
                            LogHelper.Log("Get menu bar game object is null.");
                        }
                        else
                        {
                            // Passing false keeps the prefab's local layout relative to this bar
                            // instead of its world position.
                            gameObject.transform.SetParent(transform, false);
                            // The menu bar script is attached at runtime, and its type is the
                            // registry key, so the prefab needs no component of its own.
                            _showingMenuBar = gameObject.AddComponent(childMenuBarType) as MenuBarBase;
                        }

                    }
                    else
                    {
                        // 说明该子菜单条没有被注册，不支持
                        LogHelper.Log("Can't load child menu bar, not set menu bar AssetBundle path." + childMenuBarType.Name);
                    }
                }
            }

            return _showingMenuBar;
        }

        /// <summary>
        /// 注册子菜单条
        /// </summary>
        /// <typeparam name="T">子菜单条类型</typeparam>
        /// <typeparam name="W">子菜单条对应对象类型</typeparam>
        /// <param name="assetBundlePath">子菜单条对应assetbundle路径</param>
        public void RegisterChildMenuBar<T, W>(string assetBundlePath) where T : MenuBarBase where W : BaseInstance
        {
            // An empty path is rejected before anything is stored.
            if (string.IsNullOrEmpty(assetBundlePath))
            {
                throw new ArgumentNullException("assetBundlePath");
            }

            // The existence check runs only on Windows, and elsewhere the path is stored
            // unchecked. A throw here during Awake stops the remaining registrations.
            if (PlatformUtility.IsWindows && !File.Exists(assetBundlePath))
            {
                throw new FileNotFoundException("assetBundlePath");
            }

            // Assigning through the indexer means registering the same bar type again replaces its
            // path and item type.
            _dicChildMenuBar[typeof(T)] = new ChildMenuBarInfo()
            {
                menuBarABPath = assetBundlePath,
                itemInstanceType = typeof(W)
            };
        }

        /// <summary>
        /// 加载子菜单栏
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private GameObject LoadMenuBar(string path)
        {
            GameObject gameObject = null;
            try
            {
                // The asset name is the bundle's file name without its extension, so
                // ".../chartmenubar.ab" loads the asset "chartmenubar". Only the clone made below
                // goes into the scene.
                gameObject = LoadAssetsByAssetBundle.Instance.LoadAssetAndAutoUnload<GameObject>(path, Path.GetFileNameWithoutExtension(path), false);
                if (gameObject != null)
                {
                    gameObject = GameObject.Instantiate<GameObject>(gameObject);
                }
            }
            catch (Exception ex)
            {
                // Load errors are logged and null is returned, which the caller then logs as a
                // null game object.
                LogHelper.LogError(ex);
            }
            return gameObject;
        }


        #region 子菜单相关
        /// <summary>
        /// 用来记录子菜单信息数据结构
        /// </summary>
        private struct ChildMenuBarInfo
        {
            public string menuBarABPath;    // 菜单条对应AssetBundle的路径
            public Type itemInstanceType;      // 对象类型
        }

        /// <summary>
        /// Owns the single child bar instance. Only DestroyShowingChildMenuBar clears it and only
        /// ShowChildMenuBar sets it.
        /// </summary>
        private MenuBarBase _showingMenuBar = null;    // 当前显示的子菜单
        private Dictionary<Type, ChildMenuBarInfo> _dicChildMenuBar = new Dictionary<Type, ChildMenuBarInfo>();    // key是子菜单条类型（需要派生MenuBarBase），value是对应子菜单信息
        #endregion
    }
}
