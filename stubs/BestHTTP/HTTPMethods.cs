using System;

using BestHTTP.Forms;

namespace BestHTTP
{
    /// <summary>
    /// The order of the values is part of the enum. NDHttpManager.dicts maps each one explicitly.
    /// </summary>
    [Obsolete]
    public enum HTTPMethods
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
