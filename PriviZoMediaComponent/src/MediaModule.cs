/*
 * A lazily created singleton that serves as the entry point for media items. CreateVideo and
 * CreateAudio copy caller-supplied interface data into concrete item data, build the item under an
 * optional parent and return its root object, while GetVideo and GetAudio look items up through
 * ItemManager. The host program plugs in delegates for the current selection and the camera area,
 * and pixel sizes are derived from that area. The constructor subscribes to the selection-change
 * event, so the player controls of media items that are not selected get hidden.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.Events;
namespace PriviZo.MediaComponent
{
    public class MediaModule
    {
        /// <summary>
        /// Only the Instance getter calls this private constructor, so the selection listener is
        /// registered once per created instance.
        /// </summary>
        private MediaModule()
        {
            MediaModuleEvent.OnSelectedObjListChangeEvent.AddListener(OnSelectedObjListChange);
            
        }
        private static MediaModule instance = null;
        public static MediaModule Instance
        {
            get
            {
                if(instance==null)
                {
                    instance = new MediaModule();
                }
                return instance;
            }
        }

        /// <summary>
        /// Set by the host. When it is unset, CurrentSelectedObjList returns null rather than an
        /// empty list.
        /// </summary>
        public Func<List<GameObject>> GetCurrentSelectedObjListAction;
        public List<GameObject> CurrentSelectedObjList { 
            get {
                if (GetCurrentSelectedObjListAction != null)
                {
                    return GetCurrentSelectedObjListAction();
                }
                else return null; 
            }
        }

        private Font _customFont;
        public Font CustomFont
        { get { return _customFont; } }

        /// <summary>
        /// Optional override for the viewport rect. Without it, MainCamFullRect falls back to
        /// Camera.main.rect, which is normalized to the 0..1 range.
        /// </summary>
        public Func<Rect> GetMainCamFullRectAction;
        public Rect MainCamFullRect
        {
            get
            {
                if (GetMainCamFullRectAction == null) { return Camera.main.rect; }
                else return GetMainCamFullRectAction();
            }
        }

        public float AreaWidth
        {
            get
            {
                // Converts the normalized width to pixels. For example, a width of 0.5 on a
                // 1920-pixel screen gives 960.
                return MainCamFullRect.width*Screen.width;
            }
        }

        public float AreaHeight
        {
            get
            {
                return MainCamFullRect.height*Screen.height;
            }
        }


        private PPT_MODE _curPPTState = PPT_MODE.EDIT_MODE;
        public PPT_MODE CurPPTState
        {
            get { return _curPPTState; }
            set { _curPPTState = value; }
        }

        /// <summary>
        /// Only hides controls and never shows them. Selected items keep whatever visibility they
        /// already had.
        /// </summary>
        private void OnSelectedObjListChange(List<GameObject> objList)
        {
            
            // A null or empty selection counts as nothing selected, so the controls of every
            // registered audio and video item are hidden.
            if (objList == null || objList.Count==0)
            {
                
                foreach (var item in ItemManager.Instance.DicItemAudio.Keys)
                {
                    ItemManager.Instance.DicItemAudio[item].SetMediaPlrCtrlsVisible(false);
                }

                foreach (var item in ItemManager.Instance.DicItemVideo.Keys)
                {
                    ItemManager.Instance.DicItemVideo[item].SetMediaPlrCtrlsVisible(false);
                }
            }
            else
            {
                
                // Skips keys that are in the new selection, so only items outside it are hidden.
                foreach (var item in ItemManager.Instance.DicItemAudio.Keys)
                {
                    if (objList.Contains(item)) continue;
                    ItemManager.Instance.DicItemAudio[item].SetMediaPlrCtrlsVisible(false);
                }
                foreach (var item in ItemManager.Instance.DicItemVideo.Keys)
                {
                    if (objList.Contains(item)) continue;
                    ItemManager.Instance.DicItemVideo[item].SetMediaPlrCtrlsVisible(false);
                }
            }
        }


        public void Initialize(string abPath)
        {
            // Both bundle file names are joined to the caller's folder. For example, "Assets/AB"
            // becomes "Assets/AB/3dppt_media.ab" on a platform that uses "/" as its separator.
            EnvironmentConfig.ABBundlePath = Path.Combine(abPath, "3dppt_media.ab");
            EnvironmentConfig.ABStyleModelPath = Path.Combine(abPath, "3dppt_media_style.ab");
        }

        public void SetCustomFont(Font font)
        {
            _customFont = font;
        }
 
        public void Load()
        {
          
        }
        public void UnLoad()
        {
            // Destroys the shared media objects held in MediaResources. Unity's GameObject.Destroy
            // takes effect at the end of the current frame, not immediately.
            GameObject.Destroy(MediaResources.UIFollow);
            GameObject.Destroy(MediaResources.MediaCamera);
            GameObject.Destroy(MediaResources.FullScreenCanvas);
        }


        /// <summary>
        /// Copies each field from the interface into a new ItemDataVideo, so later changes to
        /// itemVideoData do not reach the created item.
        /// </summary>
        public GameObject CreateVideo(IItemVideoData itemVideoData,GameObject objVideoParent = null, UnityAction onVideoCreateCompletedCallback = null, string name= "default_video")
        {
            ItemDataVideo data = new ItemDataVideo
            {
                StartSetting = itemVideoData.StartSetting,
                MediaMode = itemVideoData.MediaMode,
                FullScreenMode = itemVideoData.FullScreenMode,
                bLoop = itemVideoData.BLoop,
                IsSwitchEffect = itemVideoData.IsSwitchEffect,
                bCtrlsHide = itemVideoData.BCtrlsHide,
                bRewindAfterEnding = itemVideoData.BRewindAfterEnding,
                volumn = itemVideoData.Volumn,
                Height = itemVideoData.Height,
                Width = itemVideoData.Width,
                LocalPosition = itemVideoData.LocalPosition,
                LocalRotation = itemVideoData.LocalRotation,
                LocalScale = itemVideoData.LocalScale,
                videoStyleID = itemVideoData.VideoStyleID
            };

            ItemVideo itemVideo = new ItemVideo(data, onVideoCreateCompletedCallback);
            // Root is renamed right after Create, so Create must have assigned Root by the time it
            // returns.
            itemVideo.Create(objVideoParent);
            itemVideo.Root.name = name;
            return itemVideo.Root;
        }

        /// <summary>
        /// Returns whatever ItemManager has mapped to this object.
        /// </summary>
        public ItemVideo GetVideo(GameObject objVideo)
        {
            return ItemManager.Instance.GetItemVideo(objVideo);
        }

        public GameObject CreateAudio(IItemAudioData itemAudioData,GameObject objAudioParent = null, UnityAction OnAudioCreateCompleted = null, string name= "default_audio")
        {
            // Builds the audio data the same way, field by field, from the interface values.
            ItemDataAudio data = new ItemDataAudio
            {
                isCrossPPTPlay = itemAudioData.IsCrossPPTPlay ,
                isHideWhenPlay = itemAudioData.IsHideWhenPlay,
                isLoop = itemAudioData.IsLoop,
                startType = itemAudioData.StartType,
                volume = itemAudioData.Volume,
                controlTimer = itemAudioData.ControlTimer,
                LocalPosition = itemAudioData.LocalPosition,
                LocalRotation = itemAudioData.LocalRotation,
                LocalScale = itemAudioData.LocalScale,
                fileTitle = itemAudioData.FileTitle
            };

            ItemAudio itemAudio = new ItemAudio(data, OnAudioCreateCompleted);
            itemAudio.Create(objAudioParent);
            // Each created audio root gets the given name, which defaults to "default_audio".
            // Repeated calls without a name produce objects with the same name.
            itemAudio.Root.name = name;
            return itemAudio.Root;
        }

        public ItemAudio GetAudio(GameObject objAudio)
        {
            return ItemManager.Instance.GetItemAudio(objAudio);
        }

        //设置FullScreen画布与摄像机z轴距离
        public void SetFullScreenCanvasPlaneDistance(float distance)
        {
            // Passes the distance straight to MediaResources.
            MediaResources.SetFullScreenCanvasPlaneDistance(distance);
        }
    }
}
