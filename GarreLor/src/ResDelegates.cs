using System.Collections.Generic;

namespace GarreLor
{
    /// <summary>
    /// Gives the cached copies of local files: resource id to the cached file's path.
    /// </summary>
    public delegate void AddLocalResourcesFinish(Dictionary<string, string> resDic, string errMsg);

    public delegate void CheckResExistFinish(bool result);

    public delegate void GetListFilesFinished(bool success);

    public delegate void GetFilesFinished(List<DownloadData> datas);

    public delegate void GetFileBytesFinished(FilesByteSize sizes);

    public delegate void GetDataFinished(ContinueDatas datas);

    public delegate void GetInfoFinish(DataInfo data);
}
