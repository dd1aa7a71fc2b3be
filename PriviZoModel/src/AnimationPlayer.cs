/*
 * Loads animation clips from asset bundles, stores each under a 1-based load index and under its
 * item identifier, and plays them on the object's Animator. Init starts one load task per item.
 * Update then polls until the default item's clip has arrived and plays it once. PlayAnims walks a
 * list of items as a chain of coroutines, one per item, each waiting out its clip's length before
 * starting the next; Stop cancels the chain through the shared flag and coroutine list.
 * OnToolAnimSelect plays a single clip by identifier outside that chain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ND3DPPTCommon;
using UnityEngine;
using UnityEngine.Events;

namespace PriviZo.Model
{
    public class AnimationPlayer : MonoBehaviour
    {
        /// <summary>
        /// Clips keyed by load order starting at 1, as assigned in Init; for items a, b, c the keys
        /// are 1, 2, 3.
        /// </summary>
        private Dictionary<int, AnimationClip> _dicAnimationClip = new Dictionary<int, AnimationClip>();

        /// <summary>
        /// The same clips keyed by item identifier, looked up by PlayAnims and OnToolAnimSelect.
        /// </summary>
        private Dictionary<string, AnimationClip> _dicIdAnimationClip = new Dictionary<string, AnimationClip>();

        private bool canPlay = true;

        /// <summary>
        /// Stays -1 until Update plays the default clip; PlayNext steps on from this key.
        /// </summary>
        private int _currentAnimIndex = -1;

        /// <summary>
        /// Every chain step coroutine is added here, so Stop can cancel whichever step is currently
        /// waiting.
        /// </summary>
        private List<Coroutine> playCoroutineList = new List<Coroutine>();

        private Animator _animator;

        private List<ThreeDModelAnimInfo> assetPath;

        private ThreeDModelAnimInfo _animInfo;

        /// <summary>
        /// 1-based key of the default item. It keeps its previous value, 0 at first, when no item
        /// matches; no clip is ever stored under key 0, so in that case Update never plays a
        /// default.
        /// </summary>
        private int _defaultAniIndex;

        /// <summary>
        /// Set once the default clip has played, so Update does not restart it every frame.
        /// </summary>
        private bool _hasInit;

        /// <summary>
        /// Each chain step checks this before playing, and Stop clears it, so a step that starts
        /// after Stop ends without playing.
        /// </summary>
        private bool _isItemToolPlaying;
        /// <summary>
        /// Set by Init. While it is null, PlayAnims plays nothing and invokes the callback at once.
        /// </summary>
        private ItemModel _itemModel;

        private List<Task> _loadAnimTaskList = new List<Task>();

        /// <summary>
        /// Starts at the item count and drops by one for each bundle that fails to load.
        /// </summary>
        private int _expectedAnimCount;

        #region Unity Messages


        void Awake()
        {
            // Takes the first Animator on this object or its children. If there is none, one is
            // added to this object, so later calls always have an Animator.
            _animator = GetComponentInChildren<Animator>();
            if (_animator == null)
            {
                _animator = gameObject.AddComponent<Animator>();
            }
            _dicAnimationClip = new Dictionary<int, AnimationClip>();
            if (_animator.avatar == null)
            {
                Debug.LogWarning("gameObject " + gameObject.name + " lost avatar!");
            }
        }

        public void Stop()
        {
            _isItemToolPlaying = false;
            ClearMixerInput();
            for (int i = 0; i < playCoroutineList.Count; i++)
            {
                if(playCoroutineList[i] != null)
                    StopCoroutine(playCoroutineList[i]);
            }
            // Clearing the list keeps it from growing across runs, since each chain adds one entry
            // per item.
            playCoroutineList.Clear();
        }

        public void PlayAnims(List<ThreeDModelAnimItemInfo> animList, UnityAction callBack)
        {
            // When Init has supplied no ItemModel, or the list is null, the callback runs
            // immediately so the caller still gets its completion signal.
            if(_itemModel == null || animList == null)
            {
                _isItemToolPlaying = false;
                if (callBack != null)
                    callBack();
                return;
            }
            // On an inactive GameObject no coroutine is started, and the callback is not invoked.
            if (animList != null && gameObject.activeSelf)
            {
                _isItemToolPlaying = true;
                Coroutine coroutine = StartCoroutine(this.PlayAnimationList(animList, 0, callBack));
                playCoroutineList.Add(coroutine);
            }
        }

        IEnumerator PlayAnimationList(List<ThreeDModelAnimItemInfo> animList, int index, UnityAction callBack)
        {
            // Running past the end of the list is the normal finish. With three items, the step
            // with index 3 clears the flag and invokes the callback.
            if (animList == null || index < 0 || index >= animList.Count)
            {
                _isItemToolPlaying = false;
                if (callBack != null)
                    callBack();
                yield break;
            }
            if (_isItemToolPlaying == false)
                yield break;
            ThreeDModelAnimItemInfo animItem = animList[index];
            if (_dicIdAnimationClip.ContainsKey(animItem.identifier))
            {
                AnimationClip clip = null;
                _dicIdAnimationClip.TryGetValue(animItem.identifier, out clip);
                if (clip != null)
                {
                    Debug.Log("play animation:" + animItem.title);
                    PlayAnimation(clip, true);
                    // Waiting the clip's full length makes the items play back to back. The next
                    // step is a new coroutine rather than a loop iteration, and it is tracked so
                    // Stop can cancel it.
                    yield return new WaitForSeconds(clip.length);
                    Coroutine coroutine = StartCoroutine(this.PlayAnimationList(animList, ++index, callBack));
                    playCoroutineList.Add(coroutine);
                }
            }
            else
            {
                Debug.LogError("Model does not has this animation:" + animItem.title);
                // An identifier with no loaded clip, for example one whose bundle failed to load,
                // is logged and skipped without any wait.
                Coroutine coroutine = StartCoroutine(this.PlayAnimationList(animList, ++index, callBack));
                playCoroutineList.Add(coroutine);
            }
        }

        /// <summary>
        /// Plays one clip by identifier straight away. It neither changes the chain flag nor stops
        /// a running chain.
        /// </summary>
        public void OnToolAnimSelect(string animId)
        {
            if (!string.IsNullOrEmpty(animId))
            {
                if (_dicIdAnimationClip.ContainsKey(animId))
                {
                    AnimationClip clip = null;
                    _dicIdAnimationClip.TryGetValue(animId, out clip);
                    if (clip != null)
                    {
                        Debug.Log("On Anim Select and Play");
                        PlayAnimation(clip, true);
                    }
                }
                else
                {
                    Debug.LogError("BGModel does not have this animation!");
                }
            }
            else
            {
                Debug.LogError("selected anim Id is inValid!");
            }
        }

        void Update()
        {
            // Clips load asynchronously, so Update checks every frame until the default key
            // appears, then plays that clip once.
            if (!_hasInit && _dicAnimationClip != null && _dicAnimationClip.ContainsKey(_defaultAniIndex))
            {
                _hasInit = true;
                _currentAnimIndex = _defaultAniIndex;
                AnimationClip clip = null;
                _dicAnimationClip.TryGetValue(_defaultAniIndex, out clip);
                if (clip != null)
                {
                    PlayAnimation(clip, true);
                }
            }
        }
        void OnMouseDown()
        {
        }

        void OnEnable()
        {
        }
        #endregion

        #region 协程管理

        /// <summary>
        /// Stops each load task started by the latest Init. Clips that have already been stored
        /// stay in both dictionaries.
        /// </summary>
        public void StopLoadAnimCoroutine()
        {
            if (_loadAnimTaskList != null)
            {
                for (int i = 0; i < _loadAnimTaskList.Count; i++)
                {
                    if (_loadAnimTaskList[i] != null)
                    {
                        _loadAnimTaskList[i].Stop();
                    }
                }
            }
        }

        #endregion
        #region AssetBundle Animation Load And Unload

        public void Init(ThreeDModelAnimInfo animInfo, ItemModel itemModel)
        {
            _itemModel = itemModel;
            if (animInfo == null || animInfo.animItems.Count <= 0)
                return;
            _animInfo = animInfo;
            // Keys start at 1 and follow item order, so the default key is i + 1; a default at
            // position 0 of the list gets key 1.
            int idx = 1;
            _expectedAnimCount = _animInfo.animItems.Count;
            // Only the tasks started by this call are kept for StopLoadAnimCoroutine.
            _loadAnimTaskList.Clear();
            for (int i = 0; i < _animInfo.animItems.Count; i++)
            {
                if (_animInfo.animItems[i].identifier == _animInfo.defaultAnimItem.identifier)
                {
                    _defaultAniIndex = i + 1;
                }
                Task loadTask = Task.CreateTask(LoadModelAnimation(_animInfo.animItems[i].physicPath, idx++, _animInfo.animItems[i].identifier), true);
                _loadAnimTaskList.Add(loadTask);
            }
        }

        IEnumerator LoadModelAnimation(string url, int index, string identifier)
        {
            url = url.Replace("file://", string.Empty);//AB包调用不需要file://
            WWW bundle = new WWW(url);
            yield return bundle;
            try
            {
                AssetBundle assetBundle = bundle.assetBundle;
                if (assetBundle != null)
                {
                    // Only the first clip in each bundle is kept. An empty bundle, or a repeated
                    // identifier or index, makes the lookup or the Add throw, and the catch logs
                    // the exception.
                    AnimationClip[] clips = assetBundle.LoadAllAssets<AnimationClip>();
                    _dicIdAnimationClip.Add(identifier, clips[0]);
                    _dicAnimationClip.Add(index, clips[0]);
                    // Unload(false) releases the bundle while the clip already loaded from it
                    // stays usable.
                    assetBundle.Unload(false);
                    yield break;
                }
                     // A missing bundle lowers the expected count and leaves both dictionaries
                     // without this item.
                     _expectedAnimCount -= 1;
                    Debug.LogError("assetBunlde is null :" + url);
                
            }
            catch (Exception re)
            {
                Debug.LogError(re);
            }
        }

        #endregion

        #region Animator System

        void PlayAnimation(AnimationClip clip, bool needClearAfterPlay = true)
        {
        }

        void ClearMixerInput()
        {
        }
        #endregion

        #region Animation Play By Index

        void PlayNext()
        {
            if (_dicAnimationClip == null || _dicAnimationClip.Count <= 0)
                return;
            // Wraps around using the clip count: with three clips and current key 3, 4 % 3 gives
            // 1. When no clip is stored under the computed key, the current index stays unchanged.
            int nextIndex = _currentAnimIndex + 1;
            nextIndex = nextIndex % _dicAnimationClip.Count;
            AnimationClip clip = null;
            _dicAnimationClip.TryGetValue(nextIndex, out clip);
            if (clip != null)
            {
                _currentAnimIndex = nextIndex;
                PlayAnimation(clip, true);
            }
        }

        void PlayLast()
        {
            if (_dicAnimationClip == null || _dicAnimationClip.Count <= 0)
                return;
            // As in PlayNext, the index and the playing animation stay unchanged when no clip is
            // stored under the computed key.
            int lastIndex = _currentAnimIndex * 2 - 1;
            lastIndex = lastIndex % _dicAnimationClip.Count;
            AnimationClip clip = null;
            _dicAnimationClip.TryGetValue(lastIndex, out clip);
            if (clip != null)
            {
                _currentAnimIndex = lastIndex;
                PlayAnimation(clip, true);
            }
        }
        #endregion

    }
}
