/*
 * Plain data holder: an overall active flag plus a per-key boolean map.
 */
using SylaTec;
using System.Collections.Generic;

namespace EltaTix
{
    /// <summary>
    /// 背景板状态信息
    /// </summary>
    public class DlgActiveInfo
    {
        public bool Active;
        public Dictionary<string, bool> Items;
    }
}
