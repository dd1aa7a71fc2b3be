/*
 * Runs asynchronous steps in order like AsyncQueue, but each step reports an AsyncResult to its
 * continuation. Do with a successful result starts the next non-null step and passes Do as that
 * step's continuation; when no steps remain, the completion callback gets the last result. A
 * failed result stops the run at once: the completion callback receives it, and the remaining
 * steps stay queued.
 */
using System;
using System.Collections.Generic;

namespace drabeNia.Common
{
    /// <summary>
    /// 时序队列
    /// </summary>
    public class AsyncSequence
    {
        public int count
        {
            get
            {
                return _queue.Count;
            }
        }
        private Action<AsyncResult> _onComplete;

        private Queue<AsyncQueueCallback> _queue = 
            new Queue<AsyncQueueCallback>();

        /// <summary>
        /// 时序控制器，完成后会有回调
        /// </summary>
        public AsyncSequence()
        {
            _onComplete = (cb) => { };
        }
        /// <summary>
        /// 时序控制器，完成后会有回调
        /// </summary>
        public AsyncSequence(Action<AsyncResult> completeCb)
        {
            _onComplete = completeCb;
        }

        public void Add(AsyncQueueCallback action)
        {
            _queue.Enqueue(action);
        }
        
        public void Add(IEnumerable<AsyncQueueCallback> actions)
        {
            foreach (var action in actions)
                _queue.Enqueue(action);
        }

        public void Add(Action action)
        {
            _queue.Enqueue((cb) =>
            {
                action?.Invoke();
                cb?.Invoke(AsyncResult.Success);
            });
        }

        /// <summary>
        /// Moves the nested sequence's steps in and appends its completion. That completion is
        /// reached only if every moved step succeeded, so it is always told Success; after a
        /// failure it is not called at all.
        /// </summary>
        public void Add(AsyncSequence aq)
        {
            while (aq != null && aq._queue.Count > 0)
                _queue.Enqueue(aq._queue.Dequeue());
            
            _queue.Enqueue((cb) =>
            {
                var result = AsyncResult.Success;
                aq._onComplete?.Invoke(result);
                cb?.Invoke(result);
            });
        }

        public void Do()
        {
            Do(AsyncResult.Success);
        }

        public void Do(AsyncResult result)
        {
            if (result.IsSuccess)
            {

                AsyncQueueCallback act = null;
                while (_queue.Count > 0 && act == null)
                {
                    act = _queue.Dequeue();
                }

                if (act != null)
                {
                    act(Do);
                }
                else
                {
                    _onComplete?.Invoke(result);
                }
            }
            else
            {
                // Failure skips the remaining steps without clearing them, so calling Do again
                // resumes from the next queued step.
                _onComplete?.Invoke(result);
            }
        }

        public void Break()
        {
            _queue.Clear();
            _onComplete = null;
        }
    }
}
