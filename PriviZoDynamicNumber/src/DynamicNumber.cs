/*
 * Abstract MonoBehaviour base for animated number displays. It holds the DynamicNumberData, the
 * play state and the three play events, and it gives subclasses CreateText, which builds centred,
 * unwrapped digit text through FlyingText. Subclasses implement the display lifecycle: start text,
 * play, pause, resume, stop, collider and child cleanup. SetData must come before any CreateText
 * call, because CreateText reads _data.textInfo. An optional sound helper loads a clip from
 * StreamingAssets and tracks pause separately from stop.
 */
using DG.Tweening;
using PriviZo.FlyingText3D;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using TextAnchor = UnityEngine.TextAnchor;

namespace PriviZo.DynamicNumber {
    public abstract class DynamicNumber : MonoBehaviour {
        /// <summary>
        /// A concrete subclass of the generic UnityEvent, so that listeners can receive the
        /// number's data.
        /// </summary>
        public class PlayEvent : UnityEvent<DynamicNumberData> { }

        private PlayEvent _onPlayOver = new PlayEvent();
        private PlayEvent _onPlayStop = new PlayEvent();
        private PlayEvent _onPlayUpdate = new PlayEvent();

        private AudioSource _audio;
        private bool _isPauseAudio = false;

        private AnimationState _aniState = AnimationState.Stop;

        protected DynamicNumberData _data;

        public PlayEvent onPlayOver { get => _onPlayOver; set => _onPlayOver = value; }

        public PlayEvent onPlayStop { get => _onPlayStop; set => _onPlayStop = value; }

        public PlayEvent onPlayUpdate { get => _onPlayUpdate; set => _onPlayUpdate = value; }

        public virtual DynamicNumberType numberType {
            get {
                if (_data == null) {
                    // Before any data is set, the type reads as Unknow.
                    return DynamicNumberType.Unknow;
                }
                return _data.type;
            }
        }

        public AnimationState aniState { get => _aniState; protected set => _aniState = value; }

        public virtual void SetData(DynamicNumberData data) {
            _data = data;
            // Removes the previous display, so old digits do not stay under the new data.
            DestroyDNChild();
        }

        public virtual bool IsValid() {
            // Only checks that data is set; the end value can still be empty or non-numeric.
            return _data != null;
        }

        #region DynamicNumber System

        protected GameObject CreateText(string t, GameObject root = null) {
            return CreateText(t, root, transform);
        }

        /// <summary>
        /// With no root, or a root without TextObjectInfo, the data's TextInfo is cloned so that
        /// setting the text does not change the shared data; otherwise the root's own style is
        /// parsed and reused.
        /// </summary>
        protected GameObject CreateText(string t, GameObject root, Transform parent) {
            TextInfo ti;
            if (root == null) {
                ti = (TextInfo)_data.textInfo.Clone();
            }
            else {
                TextObjectInfo rootTextInfo = root.GetComponent<TextObjectInfo>();
                if (rootTextInfo == null) {
                    ti = (TextInfo)_data.textInfo.Clone();
                }
                else {
                    ti = TextInfo.ParseTextInfo(rootTextInfo);
                }
            }
            ti.text = t;
            return CreateText(ti, root, parent);
        }

        //此处生成的文本是作为数值生成，需要符合数值的1、阴影设置与3D文本完全契合，2、不折行，3、全节点被隐藏
        protected GameObject CreateText(TextInfo textInfo, GameObject root = null, Transform parent = null) {
            textInfo.paragraphInfo = null;
            textInfo.paragraphExtend.justify = Justify.Left;        //均以左对齐计算
            textInfo.isInfinityLineWidth = true;                    //无限宽度，不折行
            textInfo.paragraph = 0;
            textInfo.paragraphCount = 1;
            Attribute attribute = FlyingText.ParseToAttribute(textInfo);
            //隐藏节点，并且计算尺寸
            TextDataConversionUtility.Conversion(ref attribute);
            textInfo.isInfinityLineWidth = false;
            textInfo.textWidth = attribute.realWidth + attribute.padding.Horizontal;
            textInfo.textHeight = attribute.realHeight + attribute.padding.Vertical;
            textInfo.paragraphExtend.justify = Justify.Center;      //所有数值均以居中计算

            GameObject ret = FlyingText.GetObject(root, null, textInfo);
            if (parent != null) {
                ret.transform.SetParent(parent, false);
            }

            // The child collider is disabled; the parent's collider is sized from it in
            // UpdateCollider.
            BoxCollider boxCollider = ret.GetComponent<BoxCollider>();
            if (boxCollider != null) {
                boxCollider.enabled = false;
            }
            // The object is named after its text, for example "000" or "7".
            ret.name = textInfo.text;

            return ret;
        }

        public abstract void ShowStartText();
        public abstract void UpdateCollider();
        public abstract void Play();
        public abstract void Pause();
        public abstract void Resume();
        public abstract void Stop();
        
        public abstract void DestroyDNChild();
       
        #endregion

        #region  AudioSource System

        /// <summary>
        /// Loads the configured clip from StreamingAssets into a non-looping AudioSource that does
        /// not play on awake, reusing the component if it already exists. On Windows the file is
        /// checked first and a missing file is logged; other platforms load the path directly. With
        /// isSound off, only the reference is cleared and any existing AudioSource component stays.
        /// </summary>
        protected virtual void LoadAudioSource() {
            if (_data.isSound) {
                AudioClip clip = null;
                if (string.IsNullOrEmpty(_data.soundPath)) {
                    Debug.LogError("Dynamic number sound path is null." + _data.type);
                }
                else {
                    string absolutePath = Path.Combine(Application.streamingAssetsPath, _data.soundPath);
                    if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer) {
                        if (File.Exists(absolutePath)) {
                            clip = WWWUtility.LoadAudioSync(absolutePath);
                        }
                        else {
                            Debug.LogError("Can't find dynamic number sound resource." + absolutePath);
                        }
                    }
                    else {
                        clip = WWWUtility.LoadAudioSync(absolutePath);
                    }

                    if (clip != null) {
                        _audio = gameObject.GetComponent<AudioSource>();
                        if (_audio == null) {
                            _audio = gameObject.AddComponent<AudioSource>();
                        }
                        _audio.loop = false;
                        _audio.clip = clip;
                        _audio.playOnAwake = false;
                    }
                }
            }
            else {
                _audio = null;
            }
        }

        protected void PlayAudio() {
            _isPauseAudio = false;
            if (_audio != null) {
                _audio.Play();
            }
        }

        protected void PauseAudio() {
            if (_audio != null && _audio.isPlaying) {
                // The flag separates a paused clip from one that has finished, so ResumeAudio only
                // unpauses after a real PauseAudio.
                _isPauseAudio = true;
                _audio.Pause();
            }
        }

        protected void ResumeAudio() {
            if (_audio != null && _isPauseAudio) {
                _isPauseAudio = false;
                _audio.UnPause();
            }
        }

        protected void StopAudio() {
            _isPauseAudio = false;
            if (_audio != null) {
                _audio.Stop();
            }
        }
        #endregion

        protected Vector3 GetRealSize(TextObjectInfo textInfo, Vector3 size) {
            // A zero minimum size returns the size unchanged. Otherwise each axis takes the
            // largest of the minimum, the content plus padding, and the given size; for example
            // minimum 2, content 1.5 plus padding 0.2 and size 1.8 give 2.
            if (textInfo.minSize == Vector2.zero) {
                return size;
            }
            return GetMaxVector(textInfo, size);
        }

        private Vector3 GetMaxVector(TextObjectInfo textInfo, Vector3 v2) {
            if (textInfo == null) {
                Debug.LogError("DynamicNumber: textInfo can't null.");
                return v2;
            }
            v2.x = Mathf.Max(Mathf.Max(textInfo.minSize.x, textInfo.realWidth + textInfo.padding.Horizontal), v2.x);
            v2.y = Mathf.Max(Mathf.Max(textInfo.minSize.y, textInfo.realHeight + textInfo.padding.Vertical), v2.y);
            return v2;
        }
    }
}
