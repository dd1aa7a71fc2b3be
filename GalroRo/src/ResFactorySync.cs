using System.Collections.Generic;
using System.Linq;
using PriviZo.PPTFile;
using PriviZo.PPTPage;

namespace GalroRo
{
    /// <summary>
    /// Records, under a guid, where each asynchronous resource copy was started (ResSpot).
    /// Closing a file or removing a page drops its spots, so a late callback inserts nothing.
    /// </summary>
    public class ResFactorySync
    {
        private static readonly ResFactorySync m_Instance = new ResFactorySync();

        public static ResFactorySync Instance
        {
            get { return m_Instance; }
        }

        private readonly Dictionary<string, ResSpot> m_Spots = new Dictionary<string, ResSpot>();

        public void AddResSpot(string guid, List<string> resFiles, FileInstance file, PageInstance page)
        {
            lock (m_Spots)
            {
                m_Spots[guid] = new ResSpot(resFiles, file, page);
            }
        }

        /// <summary>
        /// The spot recorded under guid, or null when none is (any more).
        /// </summary>
        public ResSpot GetResSpot(string guid)
        {
            lock (m_Spots)
            {
                ResSpot spot;
                return guid != null && m_Spots.TryGetValue(guid, out spot) ? spot : null;
            }
        }

        public void ClearResSpot(string guid)
        {
            lock (m_Spots)
            {
                if (guid != null)
                {
                    m_Spots.Remove(guid);
                }
            }
        }

        public void ClearResSpot(FileInstance file)
        {
            RemoveWhere(spot => spot.File == file);
        }

        public void ClearResSpot(PageInstance page)
        {
            RemoveWhere(spot => spot.Page == page);
        }

        private void RemoveWhere(System.Func<ResSpot, bool> match)
        {
            lock (m_Spots)
            {
                foreach (string guid in m_Spots.Where(pair => match(pair.Value)).Select(pair => pair.Key).ToList())
                {
                    m_Spots.Remove(guid);
                }
            }
        }
    }
}
