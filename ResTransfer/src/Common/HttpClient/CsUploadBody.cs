namespace ResTransfer.Common.HttpClient
{
    /// <summary>
    /// 内容服务上传应答
    /// </summary>
    public class CsUploadBody
    {
        public string dentry_id;
        public string path;
        public string file_path;
        public Inode inode;

        public class Inode
        {
            public string mime;
            public string md5;
            public string ext;
            public long size;
        }
    }
}
