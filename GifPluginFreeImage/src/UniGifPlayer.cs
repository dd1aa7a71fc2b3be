/*
 * Schedules animated GIF playback so that no more than MaxTaskCount images are counted as playing
 * at once. AddGif loads an image and registers it with UniGifManager, then hands auto-play images
 * to Play, which queues them and starts the PlayTask coroutine. PlayTask gives each queued image
 * its own GifLoop task; any image beyond the limit has its task paused and parked in the slave
 * list. Each time MaxTaskCount loops finish, SlaveLoop resumes up to that many parked tasks in
 * arrival order. Loader callbacks reach Unity objects only through Loom.QueueOnMainThread, and all
 * counters and lists are shared by these coroutines and the public methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PRIRAVEXCommon;

namespace GifPlugin.FreeImage
{
    /// <summary>
    /// Lazily created singleton; every caller shares one queue, one set of task lists and one set
    /// of counters.
    /// </summary>
    public class UniGifPlayer
    {
        #region Constructor
        /// <summary>
        /// Created on the first Instance read; never reset to null.
        /// </summary>
        private static UniGifPlayer _instance;

        /// <summary>
        /// Holds the most recently created GifLoop task; RemoveGif stops whichever task this holds,
        /// whatever ID is being removed.
        /// </summary>
        private Task plyTask;

        public static UniGifPlayer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UniGifPlayer();
                }
                return _instance;
            }

        }
        #endregion

        #region Release

        /// <summary>
        /// Resets the counters, empties the queue and both task lists, and stops the player task;
        /// tasks held in the lists are dropped from tracking but not stopped here.
        /// </summary>
        public void Release()
        {
            _totalTaskNum = 0;
            _runningTaskNum = 0;

            if (_gifSlaveSet != null)
            {
                _gifSlaveSet.Clear();
            }

            if (_gifTaskDic != null)
            {
                _gifTaskDic.Clear();
            }

            if (_playerTask != null)
            {
                _playerTask.Stop();
            }
            // Nulling the player task lets the next Play call start a fresh PlayTask.
            _playerTask = null;

            if (_playerQueue != null)
            {
                _playerQueue.Clear();
            }
        }
        #endregion

        #region Add and Remove Gif
        /// <summary>
        /// Builds a UniGif, starts its load and registers it under id; playback is scheduled only
        /// when bAutoPlay is true and bFirstFrame is false, otherwise the image shows just what the
        /// first load renders.
        /// </summary>
        public UniGif AddGif(string id, string gifName, string gifPath, bool bLoop, bool bAutoPlay, 
                                           string cachePath, UniGifComponent compl, RawImage rawImg = null,
                                           MeshRenderer meshRenderer = null, bool bFirstFrame = false, 
                                           Action<int, UniGifFrame> frameCallback = null,
                                           Action<int, UniGifFrame> completeCallback = null,
                                           Action<string> errorCallback = null)
        {
            UniGif gif = new UniGif();
            gif.GifPath = gifPath;
            gif.GifName = gifName;
            gif.bLoop = bLoop;
            gif.bAutoPlay = bAutoPlay;
            gif.GifRenderer.RImage = rawImg;
            gif.GifRenderer.MRenderer = meshRenderer;
            gif.UniGifCompl = compl;

            Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGifPlayer func:AddGif info: gif id " + id);

            // Init runs before LoadGif so the image has its ID and cache path when the load
            // starts.
            gif.Init(id, cachePath);

            gif.LoadGif(id, true,
                (c, info, frame) =>
                {
                    // The frame callback may run off the main thread, so adding the frame and
                    // rendering it are deferred to the main thread, where RawImage and
                    // MeshRenderer may be touched.
                    Loom.QueueOnMainThread(() =>
                        {
                            // Looks the image up through the manager by the callback's info rather
                            // than using the captured gif.
                            UniGif tempGif = UniGifManager.Instance.GetGif(info);
                            byte[] curData = tempGif.GetCacheData(1);

                            if (frame != null)
                            {
                                tempGif.GifFrameSet.Add(frame);
                                tempGif.RenderGifFrame(curData, frame.Width, frame.Height);
                            }

                            if (frameCallback != null)
                            {
                                frameCallback(c, frame);
                            }
                        }
                    );

                },

                (c, info, frame) =>
                {
                    if (completeCallback != null)
                    {
                        completeCallback(c, frame);
                    }
                }, errorCallback);

            if (_playerQueue != null)
            {
                // Auto-playing images are queued unless only the first frame is wanted; the others
                // keep the first frame that the load above shows.
                if (bAutoPlay && bFirstFrame == false)
                {
                    _playerQueue.Enqueue(gif);
                }
            }

            UniGifManager.Instance.AddGif(id, gif);

            // Play skips images already in the queue, so an image enqueued just above is not
            // queued twice.
            if (UniGifManager.Instance.GetGifNum() >= 1 && bAutoPlay && bFirstFrame == false)
            {
                Play(gif);
            }
            return gif;
        }

        /// <summary>
        /// Stops the image's task in either the main or the slave list, then removes it from the
        /// manager, whose callback runs Release and clears all scheduling state.
        /// </summary>
        public void RemoveGif(string id)
        {
            // Lowered on every call, whether or not the ID has a counted task.
            _totalTaskNum -= 1;

            // Find returns a default pair with a null Value when no entry matches, so the null
            // check covers unknown IDs.
            KeyValuePair<string, Task> matchTask = _gifTaskDic.Find(t => t.Key.Equals(id));
            if (matchTask.Value != null)
            {
                matchTask.Value.Stop();
            }

            KeyValuePair<string, Task> matchSlaveTask = _gifSlaveSet.Find(t => t.Key.Equals(id));
            if (matchSlaveTask.Value != null)
            {
                matchSlaveTask.Value.Stop();
            }

            UniGifManager.Instance.RemoveGif(id, () =>
            {
                Release();
            });

            if (plyTask != null)
            {
                plyTask.Stop();
            }
        }



        #endregion

        #region Start, Pause and Resume


        /// <summary>
        /// Counts the image again and unpauses its task if that task is still in the main list and
        /// paused.
        /// </summary>
        public void ResumeGif(UniGif gif)
        {
            _totalTaskNum += 1;
            if (gif != null)
            {
                gif.Resume();

                KeyValuePair<string, Task> t = _gifTaskDic.Find(e => e.Key.Equals(gif.ID));
                if (t.Value != null && t.Value.Paused)
                {
                    t.Value.Unpause();
                }
            }
        }

        /// <summary>
        /// Lowers the count and pauses the image itself; its task is left running.
        /// </summary>
        public void PauseGif(UniGif gif)
        {
            _totalTaskNum -= 1;

            if (gif != null)
            {
                gif.Pause();
            }
        }


        #endregion

        #region Play Task


        /// <summary>
        /// Images waiting for PlayTask to give them a GifLoop task, served first in, first out.
        /// </summary>
        private Queue<UniGif> _playerQueue = new Queue<UniGif>();

        /// <summary>
        /// The coroutine that drains the queue; it ends once the queue is empty.
        /// </summary>
        private Task _playerTask = null;

        /// <summary>
        /// The coroutine that resumes parked tasks; Play's callback creates a new one only when
        /// none is running.
        /// </summary>
        private Task _slaveTask = null;

        /// <summary>
        /// Tasks of playing images keyed by image ID, kept as a list of pairs, so lookups use Find
        /// and a repeated ID keeps every entry.
        /// </summary>
        private List<KeyValuePair<string, Task>> _gifTaskDic = new List<KeyValuePair<string, Task>>();

        /// <summary>
        /// Tasks paused because the limit was reached, resumed by SlaveLoop from index 0 first.
        /// </summary>
        private List<KeyValuePair<string, Task>> _gifSlaveSet = new List<KeyValuePair<string, Task>>();

        /// <summary>
        /// Limit on counted tasks, and also the batch size SlaveLoop resumes and the number of
        /// finished loops that triggers it.
        /// </summary>
        public int MaxTaskCount = 3;

        /// <summary>
        /// Number of tasks counted as playing; PlayTask keeps it at or below MaxTaskCount after
        /// each admission.
        /// </summary>
        private int _totalTaskNum = 0;

        /// <summary>
        /// Finished GifLoop count since the last SlaveLoop start; reset to 0 when it reaches
        /// MaxTaskCount.
        /// </summary>
        private int _runningTaskNum = 0;

        public void Play(UniGif gif)
        {
            if (!_playerQueue.Contains(gif))
            {
                _playerQueue.Enqueue(gif);
            }
                

            // Starts a new PlayTask only if none exists or the previous one has finished draining.
            if (_playerTask == null || (_playerTask != null && _playerTask.Running == false))
            {

                _playerTask = Task.CreateTask(PlayTask(), true);
            }


        }

        /// <summary>
        /// Handles one queued image per frame: creates its GifLoop task, records it, and parks it
        /// if that pushes the count over the limit.
        /// </summary>
        private IEnumerator PlayTask()
        {

            Debug.Log("## Uni Output ## component: GifPlugin cls:UniGifPlayer func:Loop info: player queue num " + _playerQueue.Count);

            // The queue is read again on each pass, so images queued while this runs are handled
            // in the same run.
            while (_playerQueue != null && _playerQueue.Count > 0)
            {
                UniGif uGif = _playerQueue.Dequeue();

                Debug.Log("## Uni Output ## component: GifPlugin cls:UniGifPlayer func:Loop info: dequeue ready gif " + uGif.ID);

                if (_gifTaskDic != null)
                {
                    plyTask = Task.CreateTask(GifLoop(uGif, (code, id) =>
                    {
                        // With MaxTaskCount 3, the third finished loop raises _runningTaskNum to
                        // 3, starts SlaveLoop, and resets the count to 0 for the next batch.
                        if (_runningTaskNum >= MaxTaskCount)
                        {
                            if (_slaveTask == null || (_slaveTask != null && _slaveTask.Running == false))
                            {
                                _slaveTask = Task.CreateTask(SlaveLoop(), true);
                            }
                            _runningTaskNum = 0;
                        }
                    }), true);

                    // The task is recorded and counted before the limit check, so the newest entry
                    // is the one that can exceed it.
                    _gifTaskDic.Add(new KeyValuePair<string, Task>(uGif.ID, plyTask));
                    _totalTaskNum += 1;

                    Debug.Log("## Uni Output ## component: GifPlugin cls:UniGifPlayer func:PlayTask info: current main task num " + _totalTaskNum);

                    // Example with MaxTaskCount 3: the fourth image raises the count to 4, so its
                    // own task at the last index is paused and parked, and the count returns to 3.
                    if (_totalTaskNum > MaxTaskCount)
                    {
                        int lastIndex = _gifTaskDic.Count - 1;

                        KeyValuePair<string, Task> oldTask = _gifTaskDic[lastIndex];

                        if (oldTask.Value != null)
                        {
                            oldTask.Value.Pause();
                        }

                        UniGif gif = UniGifManager.Instance.GetGif(_gifTaskDic[lastIndex].Key);

                        if (gif != null)
                        {
                            gif.Pause();
                        }

                        if (_gifSlaveSet != null)
                        {
                            // The pair is moved before RemoveAt so the parked task stays reachable
                            // for SlaveLoop and RemoveGif.
                            _gifSlaveSet.Add(oldTask);
                        }

                        Debug.Log("## Uni Output ## component: GifPlugin cls:UniGifPlayer func:Loop info: slave gif task id " + _gifTaskDic[lastIndex].Key);

                        _gifTaskDic.RemoveAt(lastIndex);
                        _totalTaskNum -= 1;
                    }
                }

                // Yielding between images spreads task creation over frames.
                yield return null;
            }
        }

        /// <summary>
        /// Resumes at most MaxTaskCount parked tasks, oldest first, waiting two frames between
        /// each; resumed tasks are not put back into the main list, so GifLoop's lookups by ID no
        /// longer find them.
        /// </summary>
        private IEnumerator SlaveLoop()
        {
            Debug.Log("## Uni Output ## module:GifPlugin cls:UniGifPlayer func:SlaveLoop info: Start Slave Loop ");
            Debug.Log("## Uni Output ## module:GifPlugin cls:UniGifPlayer func:SlaveLoop info: current Main Task Num " + _totalTaskNum);

            int slaveNum = _gifSlaveSet.Count;

            Debug.Log("## Uni Output ## module:GifPlugin cls:UniGifPlayer func:SlaveLoop info: slave Task Num " + slaveNum);

            int slaveTaskNum = 0;

            while (_gifSlaveSet.Count > 0 && slaveTaskNum < MaxTaskCount)
            {
                KeyValuePair<string, Task> t = _gifSlaveSet[0];

                if (t.Value != null)
                {
                    t.Value.Unpause();
                }

                UniGif gif = UniGifManager.Instance.GetGif(t.Key);

                Debug.Log(" ## Uni Output ## module:GifPlugin cls:UniGifPlayer func:SlaveLoop info: Resume slave Task ID " + (gif != null ? gif.GifName : t.Key));

                if (gif != null)
                {
                    gif.Resume();
                }

                if (_gifSlaveSet != null)
                {
                    _gifSlaveSet.RemoveAt(0);
                }

                slaveTaskNum += 1;

                yield return null;
                yield return null;

            }

            Debug.Log("## Uni Output ## module: GifPlugin cls:UniGifPlayer func:SlaveLoop info: all slave done !! ");
        }



        /// <summary>
        /// Waits for the first frame, reloads the image's frames, optionally starts playback, then
        /// tracks pause state until the frame set reaches TotalCount, and finally removes its own
        /// task and reports completion through callback.
        /// </summary>
        private IEnumerator GifLoop(UniGif uGif, Action<int, string> callback = null)
        {
            if (uGif == null)
            {
                yield break;
            }

            // Waits for the first load in AddGif to deliver a frame before clearing the set.
            while (uGif.GifFrameSet.Count <= 0)
            {
                yield return null;
            }

            // Second load of the same ID, this time passing false; it delivers every frame from
            // the first, so the set is emptied of the first load's frame before they are appended.
            uGif.GifFrameSet.Clear();
            uGif.LoadGif(uGif.ID, false,
                (state, info, f) =>
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        if (uGif.GifFrameSet != null && f != null)
                        {
                            uGif.GifFrameSet.Add(f);
                        }
                    });
                }, null, null);


            // Playback starts right after the reload is requested, without waiting for further
            // frames.
            if (uGif.bAutoPlay)
            {
                Debug.Log(" ## Uni Output ##  module: Gif Plugin  cls:UniGifPlayer func:GifLoop info: gif play " + uGif.ID);
                uGif.Play(uGif.ID);
            }

            // Keeps the task alive while the frame set is empty or smaller than TotalCount, and
            // mirrors the image's pause flag onto its task every frame.
            while (uGif.TotalCount > uGif.GifFrameSet.Count || uGif.GifFrameSet.Count == 0)
            {
                if (uGif.bPausedFlag)
                {
                    if (_gifTaskDic != null)
                    {
                        KeyValuePair<string, Task> t = _gifTaskDic.Find(e => e.Key.Equals(uGif.ID));
                        if (t.Value != null && !t.Value.Paused)
                        {
                            t.Value.Pause();

                            Debug.Log("## Uni Output ## component: GifPlugin cls:UniGifPlayer func:GifLoop info: pause gif " + t.Key);
                        }
                    }
                }
                else
                {
                    if (_gifTaskDic != null)
                    {
                        KeyValuePair<string, Task> t = _gifTaskDic.Find(e => e.Key.Equals(uGif.ID));
                        if (t.Value != null && t.Value.Paused)
                        {
                            t.Value.Unpause();

                            Debug.Log("## Uni Output ## component: GifPlugin cls:UniGifPlayer func:GifLoop info: unpause gif " + t.Key);
                        }
                    }
                }
                yield return null;
            }

            // Stops and removes this image's own entry from the main list once loading has
            // finished.
            if (_gifTaskDic != null)
            {
                KeyValuePair<string, Task> matchTask = _gifTaskDic.Find(t => t.Key.Equals(uGif.ID));
                if (matchTask.Value != null)
                {
                    Debug.Log(" ## Uni Output ##  module: Gif Plugin  cls:UniGifPlayer func:Loop info: stop gif task !!! " + matchTask.Key);
                    matchTask.Value.Stop();
                }
                // Find returns a pair with a null key and value when the ID is absent, so removal
                // is guarded; the counter is lowered only for a task still counted in the list.
                if (_gifTaskDic.Contains(matchTask))
                {
                    _gifTaskDic.Remove(matchTask);
                    _totalTaskNum -= 1;
                }
            }
            // Counted for every finished loop, whether or not its task was still in the main list,
            // so parked tasks resumed by SlaveLoop also count toward the next batch.
            _runningTaskNum += 1;

            if (callback != null)
            {
                // Code 1 reports a finished loop; the handler in PlayTask ignores the code and ID
                // and only checks the running count.
                callback(1, uGif.ID);
            }

            Debug.Log(" ## Uni Output ##  module: Gif Plugin  cls:UniGifPlayer func:Loop info: gif play done  " + uGif.ID);

        }




        #endregion
    }
}
