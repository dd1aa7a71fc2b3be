/*
 * Loads display templates from a cache directory and applies them to presentation pages. On first
 * use, the singleton reads default placements from DefaultConfig.json in streaming assets, or
 * builds four built-in placements if the file gives none. LoadTemplate scans each template
 * subfolder, parses its JSON into scene, track and placement entries, and restores the saved
 * default template. ApplyTemlate picks a placement for each page by scene id, track index and
 * placement type, stores it on the page, and then calls CreateTemplate. CreateTemplate rotates the
 * page's items, attaches the template prefab and scales the page. ClearTemplate undoes those steps
 * using the values stored on the page, and each operation raises an event.
 */
using LitJson;
using Newtonsoft.Json.Linq;
using ND3DPPTCommon;
using GalroRo;
using SylaTec;
using PriviZo.DataProvider.BaseData;
using PriviZo.PPTFile;
using PriviZo.PPTPage;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// A lazily created singleton. It holds the loaded template list, the default placements and
    /// the current default template, and every public operation reads or changes that shared state.
    /// </summary>
    class DisplayTemplateManager
    {
        /// <summary>
        /// Created only through Instance, because the constructor is private.
        /// </summary>
        private static DisplayTemplateManager instance = null;
        /// <summary>
        /// A dedicated lock object, so that creating the instance does not depend on locking any
        /// publicly reachable object.
        /// </summary>
        private static object locker = new object();

        /// <summary>
        /// Uses double-checked locking. The outer null test skips the lock once the instance
        /// exists, and the inner test stops a second thread that waited on the lock from building
        /// another instance. The constructor does synchronous file I/O, so the first access pays
        /// that cost.
        /// </summary>
        public static DisplayTemplateManager Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new DisplayTemplateManager();
                        }
                    }
                }

                return instance;
            }
        }

        /// <summary>
        /// Subscriptions go into a WeakEvent instead of a plain delegate field. The event is raised
        /// only from CreateTemplate(file, pages), after every page in the batch has been processed.
        /// </summary>
        public event EventHandler<DisplayTemplateApplyEventArgs> OnTemplateApply
        {
            add { weakEventOnTemplateApply.Add(value); }
            remove { weakEventOnTemplateApply.Remove(value); }
        }

        /// <summary>
        /// Raised once per ClearTemplate batch, after every page's stored template values have been
        /// reset.
        /// </summary>
        public event EventHandler<DisplayTemplateClearEventArgs> OnTemplateClear
        {
            add { weakEventOnTemplateClear.Add(value); }
            remove { weakEventOnTemplateClear.Remove(value); }
        }

        /// <summary>
        /// Raised on every SetDefaultTemlate call, including calls that pass null or repeat the
        /// current template.
        /// </summary>
        public event EventHandler<DefaultDisplayTemplateEventArgs> OnSetDefaultTemplate
        {
            add { weakEventOnSetDefaultTemplate.Add(value); }
            remove { weakEventOnSetDefaultTemplate.Remove(value); }
        }

        /// <summary>
        /// Serves both as the name given to each attached prefab and as the key DoClearTemplate
        /// searches for. The two uses must stay identical, or cleared pages keep their prefab.
        /// </summary>
        private string templateGameObjectName = "DisplayTemplate";
        /// <summary>
        /// Stays empty until SetTemplateCacheDirPath receives a non-empty path; while it is empty,
        /// LoadTemplate does nothing.
        /// </summary>
        private string templateDirectoryPath = string.Empty;
        private DisplayTemplateInfo defaultTemplate = null;
        private List<DisplayTemplateInfo> listTemplates = new List<DisplayTemplateInfo>();
        /// <summary>
        /// Fallback placements, used for any page whose scene and track in the template have no
        /// entry for the requested placement type.
        /// </summary>
        private List<PlaceInfo> listDefaultPlaceInfos = new List<PlaceInfo>();

        private WeakEvent<EventHandler<DisplayTemplateApplyEventArgs>> weakEventOnTemplateApply = new WeakEvent<EventHandler<DisplayTemplateApplyEventArgs>>();
        private WeakEvent<EventHandler<DisplayTemplateClearEventArgs>> weakEventOnTemplateClear = new WeakEvent<EventHandler<DisplayTemplateClearEventArgs>>();
        private WeakEvent<EventHandler<DefaultDisplayTemplateEventArgs>> weakEventOnSetDefaultTemplate = new WeakEvent<EventHandler<DefaultDisplayTemplateEventArgs>>();

        /// <summary>
        /// Builds listDefaultPlaceInfos once. Its contents come from the config file if that file
        /// has a PutTypes key, and from hard-coded values otherwise.
        /// </summary>
        private DisplayTemplateManager()
        {
            bool isNeedDefaultPos = true;
            // streamingAssetsPath is combined with a forward-slash relative path.
            string defaultConfigFilePath = Path.Combine(Application.streamingAssetsPath, "DisplayTemplate/DefaultConfig.json");
            string defaultConfigContent = string.Empty;

            // Only Windows checks File.Exists and reads the file directly. Other platforms fetch
            // the same path through WWWUtility.LoadTextSync, so a missing file there depends on
            // that helper's behaviour.
            if (PlatformUtility.IsWindows)
            {
                if (File.Exists(defaultConfigFilePath))
                {
                    defaultConfigContent = File.ReadAllText(defaultConfigFilePath);
                }
            }
            else
            {
                defaultConfigContent = WWWUtility.LoadTextSync(defaultConfigFilePath);
            }

            // 如果读取到文件内容，则开始解析
            if (!string.IsNullOrEmpty(defaultConfigContent))
            {
                // JObject.Parse throws on malformed JSON, and nothing here catches that exception,
                // so a broken config file makes the first Instance access fail.
                JObject jObject = JObject.Parse(defaultConfigContent);
                JToken jPutTypes;
                if (jObject.TryGetValue("PutTypes", out jPutTypes))
                {
                    // The cast assumes PutTypes is an array whose elements are all objects; any
                    // other element type throws an InvalidCastException.
                    foreach (JObject item in (JArray)jPutTypes)
                    {
                        PlaceInfo placeInfo = LoadPlaceInfo(item);
                        if (placeInfo != null)
                        {
                            listDefaultPlaceInfos.Add(placeInfo);
                        }
                    }

                    // Presence of the key alone turns the fallback off. An empty PutTypes array
                    // therefore leaves no default placements, and pages without a
                    // template-specific match get no placement at all.
                    isNeedDefaultPos = false;
                }
            }

            // 没有配置文件，写一组默认的摆放方式
            if (isNeedDefaultPos)
            {
                // Forward keeps PlaceInfo's own default rotation. Left and right tilt by -15 and
                // +15 degrees around Y, and up tilts by +15 degrees around X.
                PlaceInfo placeInfo = new PlaceInfo();
                placeInfo.type = PlaceType.forward;
                listDefaultPlaceInfos.Add(placeInfo);

                placeInfo = new PlaceInfo();
                placeInfo.type = PlaceType.left;
                placeInfo.localRotation = new Vector3(0.0f, -15.0f, 0.0f);
                listDefaultPlaceInfos.Add(placeInfo);

                placeInfo = new PlaceInfo();
                placeInfo.type = PlaceType.right;
                placeInfo.localRotation = new Vector3(0.0f, 15.0f, 0.0f);
                listDefaultPlaceInfos.Add(placeInfo);

                placeInfo = new PlaceInfo();
                placeInfo.type = PlaceType.up;
                placeInfo.localRotation = new Vector3(15.0f, 0.0f, 0.0f);
                listDefaultPlaceInfos.Add(placeInfo);
            }
        }

        /// <summary>
        /// Must run before LoadTemplate. A null or empty argument leaves the previous directory in
        /// place. Templates are expected in subfolders of &lt;appResCachePath&gt;/DisplayTemplate,
        /// and that folder is created if it is missing.
        /// </summary>
        public void SetTemplateCacheDirPath(string appResCachePath)
        {
            if (!string.IsNullOrEmpty(appResCachePath))
            {
                this.templateDirectoryPath = Path.Combine(appResCachePath, "DisplayTemplate");
                if (!Directory.Exists(this.templateDirectoryPath))
                {
                    Directory.CreateDirectory(this.templateDirectoryPath);
                }
            }
        }

        /// <summary>
        /// Rebuilds listTemplates from the cache directory and then reapplies the default template
        /// whose id is saved in the public settings.
        /// </summary>
        public void LoadTemplate()
        {
            // 检查资源模板存放的目录是否有效
            if (!string.IsNullOrEmpty(templateDirectoryPath) && Directory.Exists(templateDirectoryPath))
            {
                // 获取路径下的 Template
                string[] dirs = Directory.GetDirectories(this.templateDirectoryPath);
                // The list is cleared only when at least one subfolder exists. With no subfolders,
                // previously loaded templates and the current default stay untouched.
                if (dirs != null && dirs.Length > 0)
                {
                    listTemplates.Clear();

                    for (int i = 0; i < dirs.Length; i++)
                    {
                        string dir = dirs[i];
                        // Folders with no files produce null and are skipped. A folder that has
                        // files but no readable JSON is still added, with its id left at the
                        // DisplayTemplateInfo default.
                        DisplayTemplateInfo displayTemplateInfo = LoadTemplateInfo(dir);
                        if (displayTemplateInfo != null)
                        {
                            listTemplates.Add(displayTemplateInfo);
                        }
                    }

                    // If the saved id matches no loaded template, GetTemplate returns null.
                    // SetDefaultTemlate then stores an empty id and writes the settings file.
                    DisplayTemplateInfo templateInfo = GetTemplate(PublicSettingManager.Instance.PublicSettingModel.defaultDisplayTemplateId);
                    SetDefaultTemlate(templateInfo);
                }
            }
        }

        /// <summary>
        /// Sorts the folder's files by extension to find the JSON description, the thumbnail and
        /// the resource to instantiate. Then it fills the rest of the fields from the JSON.
        /// </summary>
        private DisplayTemplateInfo LoadTemplateInfo(string templateDirectory)
        {
            DisplayTemplateInfo displayTemplateInfo = null;

            if (!string.IsNullOrEmpty(templateDirectory) && Directory.Exists(templateDirectory))
            {
                string[] subFiles = Directory.GetFiles(templateDirectory);
                if (subFiles != null && subFiles.Length > 0)
                {
                    displayTemplateInfo = new DisplayTemplateInfo();
                    displayTemplateInfo.templateDirectory = templateDirectory;

                    string templateInfoFile = string.Empty;
                    // Each category keeps the last matching file in the order Directory.GetFiles
                    // returns them. So with two JSON files, or two candidate resources, whichever
                    // comes last wins.
                    for (int i = 0; i < subFiles.Length; i++)
                    {
                        // The extension and name are lower-cased only for comparison. For example,
                        // Thumbnail.PNG counts as the thumbnail, while templateResName keeps the
                        // file's original casing.
                        string fileExtension = System.IO.Path.GetExtension(subFiles[i]).ToLower();
                        string fileName = System.IO.Path.GetFileName(subFiles[i]).ToLower();
                        if (fileExtension == ".json")
                        {
                            templateInfoFile = subFiles[i];
                        }
                        else if (fileExtension == ".png" && fileName == "thumbnail.png")
                        {
                            // Stores the fixed name rather than the actual file name, so consumers
                            // must combine it with templateDirectory themselves.
                            displayTemplateInfo.templateThumbnail = "thumbnail.png";
                        }
                        else if (fileExtension != ".meta")
                        {
                            // Any file that is not JSON, the thumbnail or a Unity .meta file
                            // becomes the resource name, including a PNG with another name.
                            // CreateTemplate later loads this file.
                            displayTemplateInfo.templateResName = System.IO.Path.GetFileName(subFiles[i]);
                        }
                    }

                    // 解析配置文件，内部会赋值处理参数
                    ParseTemplateInfo(displayTemplateInfo, templateInfoFile);
                }
            }

            return displayTemplateInfo;
        }

        /// <summary>
        /// Fills id, type and scene placements from the template's JSON. Missing keys leave the
        /// matching fields untouched, and an unreadable or empty file leaves the template as
        /// LoadTemplateInfo built it.
        /// </summary>
        private void ParseTemplateInfo(DisplayTemplateInfo template, string templateInfoFile)
        {
            if (template != null && !string.IsNullOrEmpty(templateInfoFile))
            {
                string jsonContent = string.Empty;
                if (PlatformUtility.IsWindows)
                {
                    // On Windows the path comes straight from Directory.GetFiles, so ReadAllText
                    // is called without another existence check.
                    jsonContent = File.ReadAllText(templateInfoFile);
                }
                else
                {
                    jsonContent = WWWUtility.LoadTextSync(templateInfoFile);
                }

                if (string.IsNullOrEmpty(jsonContent))
                {
                    return;
                }

                JObject jObject = JObject.Parse(jsonContent);

                JToken jToken = null;
                if (jObject.TryGetValue("Id", out jToken))
                {
                    template.id = jToken.ToString();
                }

                if (jObject.TryGetValue("Type", out jToken))
                {
                    template.type = jToken.ToString();
                }

                // Scenes are appended in JSON order, and ApplyTemlate later uses the first scene
                // whose id matches. A repeated SceneId therefore only takes effect for its first
                // occurrence.
                if (jObject.TryGetValue("SceneInfos", out jToken))
                {
                    if (jToken != null && jToken is JArray)
                    {
                        foreach (JToken jSceneInfo in ((JArray)jToken))
                        {
                            // The direct cast means each SceneInfos element must be a JSON object.
                            ScenePlaceInfo scenePlaceInfo = LoadSceneInfo((JObject)jSceneInfo);
                            if (scenePlaceInfo != null)
                            {
                                // listSceneInfos is created lazily, so it stays null for templates
                                // without usable scenes. ApplyTemlate tests for that before
                                // indexing.
                                if (template.listSceneInfos == null)
                                {
                                    template.listSceneInfos = new List<ScenePlaceInfo>();
                                }
                                template.listSceneInfos.Add(scenePlaceInfo);
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Converts one SceneInfos entry into a scene id and its per-track placement lists. A track
        /// entry is kept only if its TrackIndex parses as an integer.
        /// </summary>
        private ScenePlaceInfo LoadSceneInfo(JObject jObject)
        {
            ScenePlaceInfo scenePlaceInfo = null;

            if (jObject != null)
            {
                scenePlaceInfo = new ScenePlaceInfo();

                JToken jToken = null;
                if (jObject.TryGetValue("SceneId", out jToken))
                {
                    scenePlaceInfo.sceneId = jToken.ToString();
                }

                if (jObject.TryGetValue("TrackInfos", out jToken))
                {
                    if (jToken != null && jToken is JArray)
                    {
                        foreach (JToken item in ((JArray)jToken))
                        {
                            JObject jTrackInfo = (JObject)item;

                            TrackPlaceInfo trackPlaceInfo = null;
                            JToken jTrackIndex = null;
                            // TrackIndex is read through its string form. So 2 and "2" both give
                            // 2, while 2.5 or a missing key causes the whole track entry to be
                            // dropped, together with its PutTypes.
                            if (jTrackInfo.TryGetValue("TrackIndex", out jTrackIndex))
                            {
                                int trackIndex = -1;
                                if (int.TryParse(jTrackIndex.ToString(), out trackIndex))
                                {
                                    trackPlaceInfo = new TrackPlaceInfo();
                                    trackPlaceInfo.trackIndex = trackIndex;
                                }
                            }

                            if (trackPlaceInfo != null)
                            {
                                JToken jPutTypes;
                                // PutTypes must be an array of objects here, just as in the
                                // default config.
                                if (jTrackInfo.TryGetValue("PutTypes", out jPutTypes))
                                {
                                    foreach (JObject temp in ((JArray)jPutTypes))
                                    {
                                        PlaceInfo placeInfo = LoadPlaceInfo(temp);
                                        if (placeInfo != null)
                                        {
                                            trackPlaceInfo.listPlaceInfos.Add(placeInfo);
                                        }
                                    }
                                }
                            }

                            // Tracks are appended in order, and ApplyTemlate takes the first track
                            // with a matching index that also has the requested placement type.
                            if (trackPlaceInfo != null)
                            {
                                scenePlaceInfo.listTrackInfos.Add(trackPlaceInfo);
                            }
                        }
                    }
                }
            }

            return scenePlaceInfo;
        }

        /// <summary>
        /// Maps one PutTypes object to a PlaceInfo. Every field is optional, so an empty object
        /// still yields a PlaceInfo carrying the class defaults.
        /// </summary>
        private PlaceInfo LoadPlaceInfo(JObject jPutType)
        {
            PlaceInfo placeInfo = null;

            if (jPutType != null)
            {
                placeInfo = new PlaceInfo();

                JToken jToken;
                if (jPutType.TryGetValue("Type", out jToken))
                {
                    string value = jToken.ToString();
                    // Matching is exact and case-sensitive. A value such as "forward" or "Down"
                    // matches no case and leaves the type at its default.
                    switch (value)
                    {
                        case "Forward":
                            placeInfo.type = PlaceType.forward;
                            break;
                        case "LeftTilt":
                            placeInfo.type = PlaceType.left;
                            break;
                        case "RightTilt":
                            placeInfo.type = PlaceType.right;
                            break;
                        case "UpTilt":
                            placeInfo.type = PlaceType.up;
                            break;
                    }
                }

                if (jPutType.TryGetValue("LocalPosition", out jToken))
                {
                    placeInfo.localPosition = GetVector3ByJson((JObject)jToken);
                }

                // All three components are checked against zero together. A missing or all-zero
                // LocalScale, for example {"x":0,"y":0,"z":0}, becomes (1,1,1) so the prefab is
                // not collapsed, while a partial zero such as (0,1,1) is kept.
                if (jPutType.TryGetValue("LocalScale", out jToken))
                {
                    Vector3 localScale = GetVector3ByJson((JObject)jToken);
                    if (localScale == Vector3.zero)
                    {
                        localScale = Vector3.one;
                    }
                    placeInfo.localScale = localScale;
                }

                if (jPutType.TryGetValue("LocalRotation", out jToken))
                {
                    placeInfo.localRotation = GetVector3ByJson((JObject)jToken);
                }
            }

            return placeInfo;
        }

        /// <summary>
        /// Reads x, y and z from a JSON object. A missing key or an unparseable value leaves that
        /// component at 0, and a null object gives Vector3.zero.
        /// </summary>
        private Vector3 GetVector3ByJson(JObject jVector3)
        {
            Vector3 vector3 = Vector3.zero;

            if (jVector3 != null)
            {
                float x = 0;
                float y = 0;
                float z = 0;
                JToken jToken;
                if (jVector3.TryGetValue("x", out jToken))
                {
                    // The value is parsed from the token's string form. On failure TryParse sets x
                    // to 0, which is why the result is ignored.
                    float.TryParse(jToken.ToString(), out x);
                }
                if (jVector3.TryGetValue("y", out jToken))
                {
                    float.TryParse(jToken.ToString(), out y);
                }
                if (jVector3.TryGetValue("z", out jToken))
                {
                    float.TryParse(jToken.ToString(), out z);
                }

                vector3.x = x;
                vector3.y = y;
                vector3.z = z;
            }

            return vector3;
        }

        /// <summary>
        /// 应用模板。
        /// </summary>
        public void ApplyTemlate(FileInstance file, PageInstance page, DisplayTemplateInfo template, string sceneId, PlaceType placeType, PageSize pageSize)
        {
            // Wraps the single page in a list and defers to the list overload, so both overloads
            // share the same filtering and events.
            if (template != null && file != null && page != null)
            {
                List<PageInstance> pages = new List<PageInstance>() { page };
                ApplyTemlate(file, pages, template, sceneId, placeType, pageSize);
            }
        }

        /// <summary>
        /// 应用模板
        /// </summary>
        public void ApplyTemlate(FileInstance file, List<PageInstance> listPages, DisplayTemplateInfo template, string sceneId, PlaceType placeType, PageSize pageSize)
        {
            // Records a placement on each page that belongs to the file, then builds the visuals
            // for all of those pages and raises OnTemplateApply once.
            if (template != null && file != null && listPages != null && listPages.Count > 0)
            {
                List<PageInstance> applyPagesTemp = new List<PageInstance>();
                for (int i = 0; i < listPages.Count; i++)
                {
                    // Pages that FileManager does not report as part of this file are dropped
                    // silently. If none remain, nothing is applied and no event is raised.
                    if (FileManager.Instance.ContainPage(file, listPages[i]))
                    {
                        applyPagesTemp.Add(listPages[i]);
                    }
                }

                if (applyPagesTemp.Count > 0)
                {
                    ScenePlaceInfo scenePlaceInfo = null;
                    // The first scene with an equal id wins. A null or unmatched sceneId leaves
                    // scenePlaceInfo null, and then every page falls back to the default
                    // placements.
                    for (int j = 0; template.listSceneInfos != null && j < template.listSceneInfos.Count; j++)
                    {
                        if (template.listSceneInfos[j].sceneId == sceneId)
                        {
                            scenePlaceInfo = template.listSceneInfos[j];
                            break;
                        }
                    }

                    for (int p = 0; p < applyPagesTemp.Count; p++)
                    {
                        bool isNeedDefaultPlaceInfo = true;
                        PageInstance currentPage = applyPagesTemp[p];
                        PlaceInfo fixPlaceInfo = null;

                        if (scenePlaceInfo != null)
                        {
                            // Looks for a track whose index equals the page's TrackIndex and also
                            // has an entry for placeType. A matching track without that type does
                            // not stop the search, so a later track with the same index can still
                            // supply it.
                            for (int i = 0; i < scenePlaceInfo.listTrackInfos.Count; i++)
                            {
                                if (scenePlaceInfo.listTrackInfos[i].trackIndex == currentPage.TrackIndex)
                                {
                                    PlaceInfo tempPlaceInfo = GetFixPlaceInfo(scenePlaceInfo.listTrackInfos[i].listPlaceInfos, placeType);
                                    if (tempPlaceInfo != null)
                                    {
                                        fixPlaceInfo = tempPlaceInfo;
                                        isNeedDefaultPlaceInfo = false;
                                        break;
                                    }
                                }
                            }
                        }

                        // 如果未找到对应的摆放方式，则从默认的 Config.json 的摆放方式中获取
                        if (isNeedDefaultPlaceInfo)
                        {
                            // Example: a template whose scene defines only Forward for track 0.
                            // Asking for left on a track-0 page finds nothing there, so it gets
                            // the default LeftTilt entry, which is -15 degrees around Y when no
                            // config file overrides it.
                            fixPlaceInfo = GetFixPlaceInfo(this.listDefaultPlaceInfos, placeType);
                        }

                        // 若有对应的摆放方式则记录应用的参数
                        if (fixPlaceInfo != null)
                        {
                            currentPage.DisplayTemplateId = template.id;
                            currentPage.DisplayTemplatePosition = fixPlaceInfo.localPosition;
                            currentPage.DisplayTemplateRotation = fixPlaceInfo.localRotation;
                            currentPage.DisplayTemplateScale = fixPlaceInfo.localScale;
                            currentPage.DisplayTemplatePageSize = (int)pageSize;
                            // Maps the enum to the multiplier CreateTemplate applies to the page
                            // root's scale: Big 1.1, Normal 1.0, Small 0.9. Any other value keeps
                            // whatever multiplier the page already held.
                            if (pageSize == PageSize.Big)
                            {
                                currentPage.DisplayTemplatePageSizeValue = 1.1f;
                            }
                            else if (pageSize == PageSize.Normal)
                            {
                                currentPage.DisplayTemplatePageSizeValue = 1.0f;
                            }
                            else if (pageSize == PageSize.Small)
                            {
                                currentPage.DisplayTemplatePageSizeValue = 0.9f;
                            }

                            currentPage.DisplayTemplatePlaceType = (int)placeType;
                        }
                    }

                    // Every filtered page is rendered from its stored values, including pages
                    // whose placement was not updated above.
                    CreateTemplate(file, applyPagesTemp);
                }
            }
        }

        /// <summary>
        /// Builds the template visuals for each page, then raises OnTemplateApply once with the
        /// same list instance the caller passed in.
        /// </summary>
        public void CreateTemplate(FileInstance file, List<PageInstance> pages)
        {
            if (file != null && pages != null && pages.Count > 0)
            {
                for (int i = 0; i < pages.Count; i++)
                {
                    PageInstance page = pages[i];
                    CreateTemplate(file, page);
                }

                DisplayTemplateApplyEventArgs args = new DisplayTemplateApplyEventArgs();
                args.File = file;
                args.Pages = pages;
                weakEventOnTemplateApply.Raise(this, args);
            }
        }

        /// <summary>
        /// Turns the placement values stored on the page into scene changes. These changes are
        /// relative to the current transforms, so DoClearTemplate can undo them only while the
        /// page's stored rotation and size value are unchanged.
        /// </summary>
        public void CreateTemplate(FileInstance file, PageInstance page)
        {
            if (file != null && page != null)
            {
                // 单页整体居中微调
                List<BaseInstance> items = FileManager.Instance.GetItems(file, page);
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] != null && items[i].Root != null)
                        {
                            // Transform.Rotate adds the stored Euler angles to each item's current
                            // rotation in local space rather than setting it. SyncData is then
                            // called so the item's own data reflects the new transform.
                            items[i].Root.transform.Rotate(page.DisplayTemplateRotation);
                            items[i].SyncData();
                        }
                    }
                }

                // 增加模板特效
                if (page.Root != null)
                {
                    // The template is found through the page's DisplayTemplateId. A page whose id
                    // no longer matches any loaded template gets rotation and scaling but no
                    // prefab.
                    DisplayTemplateInfo template = GetTemplate(page);
                    if (template != null)
                    {
                        string path = Path.Combine(template.templateDirectory, template.templateResName);
                        GameObject templatePrefab = DisplayTemplateResourceLoader.Create(path);
                        if (templatePrefab != null)
                        {
                            // The prefab is named with templateGameObjectName so DoClearTemplate
                            // can find it as a direct child of the page root.
                            templatePrefab.name = this.templateGameObjectName;
                            // Passing false keeps the prefab's local values, so the stored
                            // position, rotation and scale are interpreted relative to the page
                            // root.
                            templatePrefab.transform.SetParent(page.Root.transform, false);
                            templatePrefab.transform.localPosition = page.DisplayTemplatePosition;
                            templatePrefab.transform.Rotate(page.DisplayTemplateRotation);
                            templatePrefab.transform.localScale = page.DisplayTemplateScale;
                        }
                    }
                }

                // 整体缩放
                if (page.Root != null)
                {
                    // The prefab is a child of the page root, so this multiplier scales it as
                    // well. For example, a root at scale 1 with a Big size becomes 1.1, and
                    // DoClearTemplate divides by the same 1.1 to return to 1.
                    page.Root.transform.localScale *= page.DisplayTemplatePageSizeValue;
                }
            }
        }

        /// <summary>
        /// Returns the first placement in the list whose type equals placeType, or null for a null
        /// or empty list or when there is no match.
        /// </summary>
        private PlaceInfo GetFixPlaceInfo(List<PlaceInfo> listPlaceInfos, PlaceType placeType)
        {
            PlaceInfo placeInfo = null;

            if (listPlaceInfos != null && listPlaceInfos.Count > 0)
            {
                for (int i = 0; i < listPlaceInfos.Count; i++)
                {
                    if (listPlaceInfos[i].type == placeType)
                    {
                        placeInfo = listPlaceInfos[i];
                        break;
                    }
                }
            }

            return placeInfo;
        }

        /// <summary>
        /// 清除指定单页的模板
        /// </summary>
        public void ClearTemplate(FileInstance file, PageInstance page)
        {
            // Wraps the single page in a list so clearing and the clear event go through one path.
            if (file != null && page != null)
            {
                List<PageInstance> pages = new List<PageInstance>() { page };
                ClearTemplate(file, pages);
            }
        }

        /// <summary>
        /// 清除指定多页的模板
        /// </summary>
        public void ClearTemplate(FileInstance file, List<PageInstance> listPages)
        {
            // Null entries in the list are skipped. The event still receives the caller's list
            // unchanged, nulls included.
            if (file != null && listPages != null && listPages.Count > 0)
            {
                for (int i = 0; i < listPages.Count; i++)
                {
                    PageInstance page = listPages[i];
                    if (page != null)
                    {
                        // This must run before the fields below are reset, because DoClearTemplate
                        // reads the stored rotation and size multiplier to reverse the scene
                        // changes.
                        DoClearTemplate(file, page);

                        page.DisplayTemplateId = string.Empty;
                        page.DisplayTemplatePageSize = 1;
                        page.DisplayTemplatePageSizeValue = 1.0f;
                        page.DisplayTemplatePosition = Vector3.zero;
                        page.DisplayTemplateRotation = Vector3.zero;
                        page.DisplayTemplateScale = Vector3.one;
                        page.DisplayTemplatePlaceType = 0;
                    }
                }

                DisplayTemplateClearEventArgs args = new DisplayTemplateClearEventArgs();
                args.File = file;
                args.Pages = listPages;
                weakEventOnTemplateClear.Raise(this, args);
            }
        }

        /// <summary>
        /// Reverses CreateTemplate in the same three steps: it rotates items back, removes the
        /// prefab and divides out the page scale.
        /// </summary>
        private void DoClearTemplate(FileInstance file, PageInstance page)
        {
            if (page != null)
            {
                // 单页整体居中微调还原
                List<BaseInstance> items = FileManager.Instance.GetItems(file, page);
                if (items != null && items.Count > 0)
                {
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i] != null && items[i].Root != null)
                        {
                            // Rotates by the negated stored Euler angles, then syncs each item so
                            // its data matches the restored transform.
                            items[i].Root.transform.Rotate(-page.DisplayTemplateRotation);
                            items[i].SyncData();
                        }
                    }
                }

                // 删除模板特效
                if (page.Root != null)
                {
                    // Transform.Find with a plain name searches only direct children. Only the
                    // first child named DisplayTemplate is found, so one call removes at most one
                    // prefab.
                    Transform containTemplateTransform = page.Root.transform.Find(templateGameObjectName);
                    if (containTemplateTransform != null)
                    {
                        // DestroyImmediate removes the object at once rather than at the end of
                        // the frame, so the hierarchy is already free of it when the caller
                        // continues.
                        GameObject.DestroyImmediate(containTemplateTransform.gameObject);
                    }
                }


                // 整体缩放还原
                if (page.Root != null && page.DisplayTemplatePageSizeValue != 0)
                {
                    page.Root.transform.localScale /= page.DisplayTemplatePageSizeValue;
                }
            }
        }

        /// <summary>
        /// Linear search for the first template whose id equals id. A null or empty id returns null
        /// without searching.
        /// </summary>
        public DisplayTemplateInfo GetTemplate(string id)
        {
            DisplayTemplateInfo templateInfo = null;

            if (!string.IsNullOrEmpty(id))
            {
                lock (this.listTemplates)
                {
                    for (int i = 0; i < this.listTemplates.Count; i++)
                    {
                        if (this.listTemplates[i] != null && this.listTemplates[i].id == id)
                        {
                            templateInfo = this.listTemplates[i];
                            break;
                        }
                    }
                }
            }

            return templateInfo;
        }

        /// <summary>
        /// Returns null for any index outside 0..Count-1 instead of throwing.
        /// </summary>
        public DisplayTemplateInfo GetTemplate(int index)
        {
            DisplayTemplateInfo templateInfo = null;

            lock (this.listTemplates)
            {
                if (index >= 0 && index < this.listTemplates.Count)
                {
                    templateInfo = this.listTemplates[index];
                }
            }

            return templateInfo;
        }


        /// <summary>
        /// Resolves the template currently recorded on a page. It returns null when the page has no
        /// template id or when that id is not among the loaded templates.
        /// </summary>
        public DisplayTemplateInfo GetTemplate(PageInstance page)
        {
            DisplayTemplateInfo templateInfo = null;

            if (page != null)
            {
                if (!string.IsNullOrEmpty(page.DisplayTemplateId))
                {
                    templateInfo = GetTemplate(page.DisplayTemplateId);
                }
            }

            return templateInfo;
        }


        /// <summary>
        /// Uses List.IndexOf, so it returns -1 for null or for a template not in the current list,
        /// for instance one from before a reload.
        /// </summary>
        public int GetTemplateIndex(DisplayTemplateInfo templateInfo)
        {
            int index = -1;

            if (templateInfo != null)
            {
                lock (this.listTemplates)
                {
                    index = this.listTemplates.IndexOf(templateInfo);
                }
            }

            return index;
        }

        public int GetListTemplatesCount()
        {
            int count = 0;
            lock (this.listTemplates)
            {
                if (this.listTemplates != null)
                {
                    count = this.listTemplates.Count;
                }
            }
            return count;
        }

        /// <summary>
        /// Accepts null to clear the default. The settings file is written only when the stored id
        /// actually changes, but OnSetDefaultTemplate is raised on every call.
        /// </summary>
        public void SetDefaultTemlate(DisplayTemplateInfo template)
        {
            this.defaultTemplate = template;
            
            string defaultId = string.Empty;
            if (template != null)
            {
                defaultId = template.id;
            }
            // When the settings model is null, the default is still kept in memory and announced,
            // but it is not persisted.
            if (PublicSettingManager.Instance.PublicSettingModel != null)
            {
                if (PublicSettingManager.Instance.PublicSettingModel.defaultDisplayTemplateId != defaultId)
                {
                    PublicSettingManager.Instance.PublicSettingModel.defaultDisplayTemplateId = defaultId;
                    PublicSettingManager.Instance.SaveConfigToFile();
                }
            }

            DefaultDisplayTemplateEventArgs args = new DefaultDisplayTemplateEventArgs();
            args.DefaultTemplateInfo = this.defaultTemplate;
            weakEventOnSetDefaultTemplate.Raise(this, args);
        }


        /// <summary>
        /// Returns the template set by the last SetDefaultTemlate call, which may be null.
        /// </summary>
        public DisplayTemplateInfo GetDefaultTemplate()
        {
            return this.defaultTemplate;
        }
    }
}
