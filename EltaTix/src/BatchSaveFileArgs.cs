using System;
using System.Collections.Generic;
using PriviZo.PPTFile;

namespace EltaTix
{
    public class BatchSaveFileArgs : EventArgs
    {
        public BatchOperationResult Result { get; set; }

        public List<FileInstance> Files { get; set; }
    }
}
