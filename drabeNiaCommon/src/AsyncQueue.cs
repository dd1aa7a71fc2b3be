/*
 * Runs a chain of asynchronous steps one after another; each step receives a next callback and
 * must call it before the following step can start. Do pulls the next non-null step and passes
 * itself as that callback, and once the queue is empty it fires the completion callback given at
 * construction. The overloads that take plain Actions wrap each one into a step that runs it and
 * then continues immediately.
 */
using System;
using System.Collections.Generic;

namespace drabeNia.Common
{
    /// <summary>
    /// 异步异步队列
    /// </summary>
    public class AsyncQueue
    {
        public int count
        {
            get
            {
                return _queue.Count;
            }
        }
        private Action _onComplete;

        private Queue<Action<Action/*next*/>> _queue = new Queue<Action<Action>>();

        public AsyncQueue(Action completeCb = null)
        {
            _onComplete = completeCb;
        }

        public void Add(Action<Action> action)
        {
            _queue.Enqueue(action);
        }

        /// <summary>
        /// Drains the other queue's steps into this one, leaving the other queue empty, and appends
        /// a step that fires its completion callback before continuing.
        /// </summary>
        public void Add(AsyncQueue aq)
        {
            while (aq != null && aq._queue.Count > 0)
                _queue.Enqueue(aq._queue.Dequeue());

            _queue.Enqueue((cb) =>
            {
                aq._onComplete?.Invoke();
                cb?.Invoke();
            });
        }

        public void Add(IEnumerable<Action<Action>> actions)
        {
            foreach (var action in actions)
                _queue.Enqueue(action);
        }

        public void Add(Action action)
        {
            _queue.Enqueue((cb) =>
            {
                action?.Invoke();
                cb?.Invoke();
            });
        }

        public void Add(IEnumerable<Action> actions)
        {
            foreach (var action in actions)
            {
                var act = action;
                _queue.Enqueue((cb) =>
                {
                    act?.Invoke();
                    cb?.Invoke();
                });
            }
        }

        public void Do()
        {
            Action<Action> act = null;
            while (_queue.Count > 0 && act == null)
            {
                act = _queue.Dequeue();
            }

            if (act != null)
            {
                // A step that never calls its argument stalls the queue here.
                act?.Invoke(Do);
            }
            else
            {
                _onComplete?.Invoke();
            }
        }

        /// <summary>
        /// A next call made later by a running step then ends silently, because the queue is empty
        /// and no completion callback remains.
        /// </summary>
        public void Break()
        {
            _queue.Clear();
            _onComplete = null;
        }
    }
}
