/*
 * Builds upload addresses for a content service and runs uploads through HttpClientAdapt. SetHost
 * must be called first, since the static host is the start of every upload address. UploadToCS
 * works out the remote folder from the file and logo tags and starts the upload. It turns the
 * service's reply into an UploadFileResult for the finished callback, while progress values are
 * passed straight on.
 */
using System;
using System.IO;
using ResTransfer.Common.HttpClient;
using UnityEngine;
using HTTPClient.Module;
using ResTransfer.RequestService;

namespace ResTransfer.RequestInterface
{
    /// <summary>
    /// CS请求地址
    /// </summary>
    class CSRequestInterface
    {
        static string m_csHost = "";

        /// <summary>
        /// 设置host
        /// </summary>
        /// <param name="host"></param>
        public static void SetHost(string host)
        {
            m_csHost = host;
        }

        /// <summary>
        /// 获取api地址
        /// </summary>
        /// <param name="sessionID"></param>
        /// <returns></returns>
        public static Uri GetRealUploadUrl(string sessionID, bool bRename = false)
        {
            // For session "abc" and bRename true, the address ends in
            // "/v0.1/upload?session=abc&rename=true"; ToLower turns bool's "True" into "true".
            return new Uri(string.Format("{0}/v0.1/upload?session={1}&rename={2}", m_csHost, sessionID, bRename.ToString().ToLower()));
        }

        public static NDCsHttpRequest UploadToCS(Uri uri, UploadData data, UploadFileFinished finished, HttpClientAdapt.Progress uploadProgress)
        {
            // The tags are copied into the result before the upload, so both failure and success
            // reports carry them.
            UploadFileResult result = new UploadFileResult();
            result.FileUploadErrMsg = "";
            if (!string.IsNullOrEmpty(data.FileTag))
            {
                result.FileTag = data.FileTag;
            }
            if (!string.IsNullOrEmpty(data.LogoTag))
            {
                result.LogoTag = data.LogoTag;
            }
            string uploadDistPath = GetCSDistDir(data.DistPath, data.LocalPath, data.FileTag, data.LogoTag);
            return HttpClientAdapt.UploadToCS<CsUploadBody>(uri, data.LocalPath, uploadDistPath, data.Scope.ToString(), (CsUploadBody csBody) =>
             {
                 //上传出错
                 if (csBody == null || string.IsNullOrEmpty(csBody.dentry_id))
                 {
                     // A missing body or an empty dentry_id counts as failure, and the callback
                     // still fires with bSuccess false.
                     result.bSuccess = false;
                     result.FileUploadErrMsg = "上传出错";
                     finished(result);
                     return;
                 }

                 result.DentryId = csBody.dentry_id;
                 result.FileMime = csBody.inode.mime;
                 result.FileMD5 = csBody.inode.md5;
                 result.FileExt = csBody.inode.ext;
                 result.FileServerPath = GetCSDisPath(csBody);
                 result.FileSize = csBody.inode.size;
                 result.bSuccess = true;
                 finished(result);
             }, (float progress) =>
             {
                 uploadProgress(progress);

             });



        }

        public void DownloadFromCS()
        {

        }

        /// <summary>
        /// 获取CS上传路径
        /// </summary>
        /// <param name="distPath"></param>
        /// <param name="localPath"></param>
        /// <param name="fileTag"></param>
        /// <param name="logoTag"></param>
        /// <returns></returns>
        private static string GetCSDistDir(string distPath, string localPath, string fileTag, string logoTag)
        {
            FileInfo localFileInfo = new FileInfo(localPath);
            string fileTagDir = "";
            string previewDir = "preview";
            // The folder comes from fileTag when it is set. Otherwise a logo tag of "png", or no
            // logo tag at all, means "preview", and any other logo tag names the folder itself.
            if (!string.IsNullOrEmpty(fileTag))
            {
                fileTagDir = fileTag;
            }
            else
            {
                if (!string.IsNullOrEmpty(logoTag))
                {
                    if (logoTag == "png")
                    {
                        fileTagDir = previewDir;
                    }
                    else
                    {
                        fileTagDir = logoTag;
                    }
                }
                else
                {
                    fileTagDir = previewDir;
                }
            }
            // Trailing slashes on distPath are trimmed so exactly one separator remains: distPath
            // "/res/", logoTag "png" and local file "C:/a/b.png" give "/res/preview/b.png".
            return distPath.TrimEnd('/') + "/" + fileTagDir + "/" + localFileInfo.Name;
        }

        /// <summary>
        /// 获取CS全路径
        /// </summary>
        /// <returns></returns>
        private static string GetCSDisPath(CsUploadBody csBody)
        {
            string baseRefPath = "${ref-path}";
            string CSPath = "";
            // file_path is preferred over path, and the chosen value gets the ${ref-path} prefix:
            // "/a/b.png" becomes "${ref-path}/a/b.png". A value that already starts with the
            // prefix is not taken, and if neither field qualifies the result is empty.
            if (!string.IsNullOrEmpty(csBody.file_path) && !csBody.file_path.StartsWith(baseRefPath))
            {
                CSPath = baseRefPath + csBody.file_path;
            }
            else if (!string.IsNullOrEmpty(csBody.path) && !csBody.path.StartsWith(baseRefPath))
            {
                CSPath = baseRefPath + csBody.path;
            }
            return CSPath;
        }
    }
}
