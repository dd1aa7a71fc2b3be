/*
 * Carries a model file's path, total count, progress, extra data and import type to event handlers
 * through settable properties.
 */
using System;
using UnityEngine;

namespace PriviZo.Model
{
    public class ModelEventArgs : EventArgs
    {
        public string FilePath { get; set; }

        public int nTotalNum { get; set; }

        public float Progress { get; set; }

        public string extData { get; set; }
        
        public ImportTypeEnum ImportType { get; set; }
    }
}
