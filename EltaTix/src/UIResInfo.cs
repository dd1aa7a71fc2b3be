/*
 * Custom attribute holding a resource path, a resource name, a manifest path and a Single flag,
 * all settable.
 */
using System;
using UnityEngine;


namespace EltaTix
{
    public class UIResInfo : Attribute
    {
        public string ResPath
        {
            get { return resPath; }
            set { resPath = value; }
        }

        public bool Single
        {
            get { return single; }
            set { single = value; }
        }

        public string ResName
        {
            get { return resName; }
            set { resName = value; }
        }

        private string resPath = "";
        /// <summary>
        /// Single defaults to true; resPath and resName start empty, while manifestPath has no
        /// initializer and stays null until set.
        /// </summary>
        private bool single = true;
        private string resName = "";

        public string ManifestPath
        {
            get { return manifestPath; }
            set { manifestPath = value; }
        }

        //清单文件路径
        private string manifestPath;
    }
  
}
