using System;

namespace drabeNia.Common
{
    /// <summary>
    /// One step of an AsyncSequence or AsyncSpawn: it reports its result through the given callback.
    /// </summary>
    public delegate void AsyncQueueCallback(Action<AsyncResult> cb);
}
