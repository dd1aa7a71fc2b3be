using System;
using System.Collections.Generic;

namespace drabeNia.Common
{
    /// <summary>
    /// 并行队列：所有步骤同时开始，全部成功或第一个失败时回调
    /// </summary>
    public class AsyncSpawn
    {
        public int count
        {
            get
            {
                return _actions.Count;
            }
        }
        private Action<AsyncResult> _onComplete;

        private readonly List<AsyncQueueCallback> _actions = new List<AsyncQueueCallback>();

        public AsyncSpawn(Action<AsyncResult> completeCb)
        {
            _onComplete = completeCb;
        }

        public void Add(AsyncQueueCallback action)
        {
            _actions.Add(action);
        }

        /// <summary>
        /// Starts every step. Completion comes once: with Success after the last step succeeds, or
        /// with the first failure; later results are ignored.
        /// </summary>
        public void Do()
        {
            int left = _actions.Count;
            bool done = false;
            if (left == 0)
            {
                _onComplete?.Invoke(AsyncResult.Success);
                return;
            }
            foreach (var action in _actions.ToArray())
            {
                action((result) =>
                {
                    if (done)
                        return;
                    if (!result.IsSuccess || --left == 0)
                    {
                        done = true;
                        _onComplete?.Invoke(result);
                    }
                });
            }
        }
    }
}
