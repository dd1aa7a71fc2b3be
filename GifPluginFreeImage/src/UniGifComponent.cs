/*
 * Unity component that ties a gif playback entry to the RawImage on its own GameObject. Init
 * stores the settings, makes an id and registers the gif with UniGifPlayer.Instance.AddGif,
 * keeping the returned UniGif. Pause and Resume go through the player, while enabling and
 * disabling the component resumes or pauses the UniGif directly. On destroy, the entry is removed
 * from the player by id and then released. Until Init has run, _uniGif is null and the lifecycle
 * hooks do nothing.
 */
using UnityEngine.UI;
using System;
using UnityEngine;

namespace GifPlugin.FreeImage
{
    [RequireComponent(typeof(RawImage))]
    public class UniGifComponent : MonoBehaviour
    {
        public string GifPath = string.Empty;
        public string GifName = string.Empty;
        public bool   bAutoPlay   = false;
        public bool   bFirstFrame = false;
        public bool   bLoop       = false;
        private string ID;

        private UniGif     _uniGif;
        private RawImage _rawImgCompl;

        public RawImage RawImgCompl { get { return _rawImgCompl; } set { _rawImgCompl = value; } }

        public void Init(string path, string name, bool bautoPlay, bool bfirstFrame, bool bloop,  string cachePath , Action<int, UniGifFrame> frameCallback = null, Action<string> errorCallback = null)
        {
            // Each Init call makes a fresh id, which OnDestroy later passes to RemoveGif.
            ID       = Guid.NewGuid().ToString();
            GifPath  = path;
            GifName  = name;
            bAutoPlay = bautoPlay;
            bFirstFrame = bfirstFrame;
            bLoop = bloop;
            Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGifComponent func:Init info: gif Name "+name);
            Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGifComponent func:Init info: gif Path "+path);
            // Looked up again because Awake does not run on an inactive GameObject, so the player
            // still gets the RawImage.
            _rawImgCompl = gameObject.GetComponent<RawImage>();
            _uniGif = UniGifPlayer.Instance.AddGif(ID, name, path, bLoop, bAutoPlay, cachePath, this,
                _rawImgCompl, null, bFirstFrame, frameCallback, null, errorCallback);
        }

        public void Pause()
        {
            UniGifPlayer.Instance.PauseGif(_uniGif);
        }

        public void Resume()
        {
            UniGifPlayer.Instance.ResumeGif(_uniGif);
        }

        public void Delete()
        {
            // Destroy is deferred to the end of the frame; in the editor the object is removed at
            // once instead.
            if (Application.isEditor) {
                DestroyImmediate(gameObject);
            } else {
                Destroy(gameObject);
            }
        }

        private void Awake()
        {
            _rawImgCompl = gameObject.GetComponent<RawImage>();
        }

        private void OnEnable()
        {
            if (_uniGif != null )
            {
                Debug.Log("## Uni Output ## module: GifPlugin cls: UniGifComponent func:OnEnable info: Enable gif Compl "+_uniGif.GifPath+_uniGif.GifName);
                _uniGif.Resume();
            }
        }

        private void OnDisable()
        {
            if (_uniGif != null)
            {
                _uniGif.Pause();
            }
        }

        private void OnDestroy()
        {
            if (_uniGif != null)
            {
                // Removed from the player before Release, so the player no longer holds the
                // released gif.
                UniGifPlayer.Instance.RemoveGif(_uniGif.ID);
                _uniGif.Release();
            }
        }
    }
}
