/*
 * Plain data holders for a display template: its id, type, resource locations and thumbnail, plus
 * a nested layout of scenes, each holding tracks, each holding PlaceInfo entries.
 */
using System.Collections.Generic;
using PriviZo.PPTFile;
namespace EltaTix
{
    class DisplayTemplateInfo
    {
        public string id = string.Empty;
        public string type = string.Empty;
        public string templateDirectory = string.Empty;
        public string templateResName = string.Empty;
        public string templateThumbnail = string.Empty;
        /// <summary>
        /// Left null until filled, unlike the nested lists, which start out empty.
        /// </summary>
        public List<ScenePlaceInfo> listSceneInfos = null;
    }
    //场景的放置信息
    class ScenePlaceInfo
    {
        public string sceneId = string.Empty;
        public List<TrackPlaceInfo> listTrackInfos = new List<TrackPlaceInfo>();
    }
    //轨道的放置信息
    class TrackPlaceInfo
    {
        /// <summary>
        /// -1 until an index is assigned.
        /// </summary>
        public int trackIndex = -1;
        public List<PlaceInfo> listPlaceInfos = new List<PlaceInfo>();
    }

}
