/*
 * Resolves an asset id to a path under a fixed root with Path.Combine; root res and id a.png give
 * res/a.png, joined with the platform separator.
 */
using UnityEngine;

using System.IO;

namespace drabeNia.Common
{
    public class LocalPathFinder : ILocalPathFinder
    {

        public string rootPath
        {
            get; private set;
        }

        public LocalPathFinder(string rootPath)
        {
            this.rootPath = rootPath;
        }

        public string GetAssetPath(string guid)
        {
            return Path.Combine(rootPath, guid);
        }
    }
}
