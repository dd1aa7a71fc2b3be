/*
 * Holds the XML element names that ResCacheXmlParse uses both when writing and when reading, so
 * the two stay in step. Changing a value here stops existing files from reading that field,
 * because a missing element reads back as an empty string.
 */
using System;

namespace GarreLor
{
    class XMLKey
    {
        /// <summary>
        /// Name of the single root element. Each record sits under it as a Data element.
        /// </summary>
        public const string ResCacheDatas               = "ResCacheDatas";
        public const string Data                        = "Data";
        public const string TaskID                      = "TaskID"                      ;
        public const string ResID                       = "ResID"                       ;
        public const string LodValue                    = "LodValue"                    ;
        public const string Category                    = "Category"                    ;
        public const string Platform                    = "Platform"                    ;
        public const string FilePath                    = "FilePath"                    ;
        public const string Version                     = "Version"                     ;
        public const string CreateTime                  = "CreateTime"                  ;
        /// <summary>
        /// The constant is named MD5Code, but the element written and read is "MD5".
        /// </summary>
        public const string MD5Code                     = "MD5"                         ;
        public const string IsLogo                      = "IsLogo"                      ;
        public const string IsLocal                     = "IsLocal"                     ;
        public const string Style                       = "Style"                       ;      
    }
}
