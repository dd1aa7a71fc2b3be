/*
 * Saves a list of ResCacheData records to the file ResCacheData.xml under a given path, and loads
 * them back. Writing builds a root element with one Data element per record and one child element
 * per field. Reading walks the same structure using the same XMLKey names. Both public methods
 * report failure by returning the exception message instead of throwing, and return an empty
 * string on success. On reading, the stored platform is kept only for records whose category is
 * NONE.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace GarreLor
{
    class ResCacheXmlParse
    {
        const string XMLFile = "ResCacheData.xml";

        public ResCacheXmlParse()
        {

        }

        /// <summary>
        /// destPath is joined to the file name by plain concatenation, so it needs a trailing
        /// separator. xmlDoc.Save replaces any existing file at that path.
        /// </summary>
        public string WriteResCacheToXML(string destPath, List<ResCacheData> listResCache)
        {
            string sRet = "";
            try
            {
                //create xml document
                XmlDocument xmlDoc = new XmlDocument();

                //create root node
                XmlElement rootnode = xmlDoc.CreateElement(XMLKey.ResCacheDatas);

                for (int iResCache = 0; iResCache < listResCache.Count; iResCache++)
                {
                    ResCacheData cacheData = listResCache[iResCache];
                    XmlElement dataNode = xmlDoc.CreateElement(XMLKey.Data);
                    SetDataNode(xmlDoc, dataNode, XMLKey.TaskID, cacheData.m_TaskID);
                    SetDataNode(xmlDoc, dataNode, XMLKey.ResID, cacheData.m_ResID);
					SetDataNode(xmlDoc, dataNode, XMLKey.LodValue, cacheData.m_LodValue);
                    SetDataNode(xmlDoc, dataNode, XMLKey.Style, cacheData.m_Style);
                    SetDataNode(xmlDoc, dataNode, XMLKey.Category, cacheData.m_Category);
                    SetDataNode(xmlDoc, dataNode, XMLKey.Platform, cacheData.m_Platform);
					SetDataNode(xmlDoc, dataNode, XMLKey.FilePath, cacheData.m_FilePath);
					SetDataNode(xmlDoc, dataNode, XMLKey.Version, cacheData.m_Version);
					// Uses the same pattern that GetDateTimeValue is set up with, including
					// milliseconds, so reading the value back keeps the time down to the
					// millisecond.
					SetDataNode(xmlDoc, dataNode, XMLKey.CreateTime, cacheData.m_CreateTime.ToString("yyyy-MM-dd HH:mm:ss.fff"));
					SetDataNode(xmlDoc, dataNode, XMLKey.MD5Code, cacheData.m_MD5);
                    // bool.ToString gives "True" or "False", and GetBoolValue reads back only
                    // "False" as false.
                    SetDataNode(xmlDoc, dataNode, XMLKey.IsLogo, cacheData.m_IsLogo.ToString());
                    SetDataNode(xmlDoc, dataNode, XMLKey.IsLocal, cacheData.m_IsLocal.ToString());
                    rootnode.AppendChild(dataNode);
                }
                xmlDoc.AppendChild(rootnode);

                string xmlFilePath = GetXmlFilePath(destPath);
                xmlDoc.Save(xmlFilePath);
            }
            catch (Exception e)
            {
                sRet = e.Message;
            }

            return sRet;
        }


        /// <summary>
        /// listResCache is always assigned. It is empty when the file is missing, and if an
        /// exception stops the loop it keeps only the records read so far.
        /// </summary>
        public string ReadResCacheFromXML(string srcPath, out List<ResCacheData> listResCache)
        {
            string sRet = "";
            listResCache = new List<ResCacheData>();

            string xmlFilePath = GetXmlFilePath(srcPath);
            if (!File.Exists(xmlFilePath))
            {
                return "资源缓存信息文件不存在";
            }

            try
            {
                string sPlatform = GetDefaultPlatform().ToString();
                XmlDocument xmlDoc = new XmlDocument();
                // A null resolver stops Load from fetching external resources such as DTDs
                // referenced by the file.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(xmlFilePath);
                // If the root element is absent, RootNode is null and reading ChildNodes throws;
                // the catch below turns that into the returned message.
                XmlNode RootNode = xmlDoc.SelectSingleNode(XMLKey.ResCacheDatas);

                XmlNodeList itemlist = RootNode.ChildNodes;
                foreach(XmlElement itemNode in itemlist)
                {
                    ResCacheData cacheData = new ResCacheData();
                    cacheData.m_TaskID      = GetCacheNode(itemNode, XMLKey.TaskID);
                    cacheData.m_ResID       = GetCacheNode(itemNode, XMLKey.ResID);
					cacheData.m_LodValue    = GetCacheNode(itemNode, XMLKey.LodValue);
                    cacheData.m_Style       = GetCacheNode(itemNode, XMLKey.Style);
                    cacheData.m_Category    = GetCacheNode(itemNode, XMLKey.Category);
                    // For any category other than NONE, the Platform stored in the file is
                    // replaced by the running platform. For example, a record written on Windows
                    // with another category reads back as "ANDROID" on an Android device.
                    if(cacheData.m_Category == FileCategory.NONE.ToString())
                    {
                        cacheData.m_Platform = GetCacheNode(itemNode, XMLKey.Platform);
                    }
                    else
                    {
                        cacheData.m_Platform = sPlatform;
                    }
                    cacheData.m_FilePath    = GetCacheNode(itemNode, XMLKey.FilePath);
                    cacheData.m_Version     = GetCacheNode(itemNode, XMLKey.Version);
                    // A missing CreateTime element gives an empty string, which Convert.ToDateTime
                    // cannot parse. The resulting exception ends the whole read.
                    cacheData.m_CreateTime  = GetDateTimeValue(GetCacheNode(itemNode, XMLKey.CreateTime));
					cacheData.m_MD5         = GetCacheNode(itemNode, XMLKey.MD5Code);
                    cacheData.m_IsLogo      = GetBoolValue(GetCacheNode(itemNode, XMLKey.IsLogo));
                    cacheData.m_IsLocal     = GetBoolValue(GetCacheNode(itemNode, XMLKey.IsLocal));
                    listResCache.Add(cacheData);
                }

            }
            catch (Exception e)
            {
                {
                    sRet = e.Message;
                }
            }
            return sRet;
        }

        /// <summary>
        /// For example, "C:/cache/" gives "C:/cache/ResCacheData.xml", while "C:/cache" gives
        /// "C:/cacheResCacheData.xml".
        /// </summary>
        public string GetXmlFilePath(string destPath)
        {
            return destPath + XMLFile;
        }

        private void SetDataNode(XmlDocument xmlDoc, XmlElement xmlNode, string key, string value)
        {
            XmlElement xmlKey = xmlDoc.CreateElement(key);
            xmlKey.InnerText = value;
            xmlNode.AppendChild(xmlKey);
        }

        /// <summary>
        /// Returns an empty string, not null, when the element is missing, so fields absent from
        /// older files still read as empty strings.
        /// </summary>
        private string GetCacheNode(XmlElement xmlNode, string key)
        {
            string result = "";
            XmlNode tag = xmlNode.SelectSingleNode(key);
            if (tag != null)
            {
                return tag.InnerText;
            }
            return result;
        }

        /// <summary>
        /// Only the exact text "False" counts as false. An empty string, "false" or any other text
        /// returns true, so a missing element reads as true.
        /// </summary>
        private bool GetBoolValue(string strBOOL)
        {
            if(strBOOL == "False")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The format info carries the pattern used when writing and is passed to
        /// Convert.ToDateTime as its format provider.
        /// </summary>
        private DateTime GetDateTimeValue(string strTime)
        {
            DateTimeFormatInfo dateFormat = new DateTimeFormatInfo();
            dateFormat.ShortDatePattern = "yyyy-MM-dd HH:mm:ss.fff";
            return Convert.ToDateTime(strTime, dateFormat);
        }

        /// <summary>
        /// macOS editor, macOS player and iPhone all map to IOS. Any platform not checked here,
        /// including Windows and Linux, falls through to WINDOWS.
        /// </summary>
        private Platform GetDefaultPlatform()
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                return Platform.ANDROID;
            }
            else if(Application.platform == RuntimePlatform.PS4)
            {
                return Platform.PS4;
            }
            else if(Application.platform == RuntimePlatform.OSXEditor ||
                Application.platform == RuntimePlatform.OSXPlayer||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return Platform.IOS;
            }
        
            return Platform.WINDOWS;
            
        }

    }
}
