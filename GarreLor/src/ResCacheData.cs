/*
 * Holds the stored metadata for one cached resource and decides whether a BasicModel refers to it.
 * ExactMatch compares the resource id, style, LOD and category. FuzzyMatch compares only the
 * resource id.
 */
using System;
using UnityEngine;

namespace GarreLor
{
    class ResCacheData
    {
        public string m_TaskID              { get; set; }
        public string m_ResID               { get; set; }
        public string m_LodValue            { get; set; }
        public string m_Category            { get; set; }
        public string m_Platform            { get; set; }
        public string m_FilePath            { get; set; }
        public string m_Version             { get; set; }
        public DateTime m_CreateTime        { get; set; }
        public string m_MD5                 { get; set; }
        public bool m_IsLogo                { get; set; }
        public bool m_IsLocal               { get; set; }
        public string m_Style               { get; set; }

        public ResCacheData()
        {

        }

        /// <summary>
        /// Changes the caller's model first: a null or empty Category becomes "NONE". Style and Lod
        /// are compared through ToString, so the stored strings must be in that same text form.
        /// </summary>
        public bool ExactMatch(BasicModel model)
        {
            bool bRet = false;
            if(string.IsNullOrEmpty(model.Category))
            {
                model.Category = "NONE";
            }
            if (m_ResID == model.ResourceId &&
                m_Style == model.resStyle.ToString() &&
                m_LodValue == model.Lod.ToString() &&
                m_Category == model.Category)
            {
                bRet = true;
            }
            return bRet;
        }

        /// <summary>
        /// Style, LOD and category are ignored here, so any record with the same resource id
        /// matches.
        /// </summary>
        public bool FuzzyMatch(BasicModel model)
        {
            bool bRet = false;
            if(model.ResourceId == m_ResID)
            {
                bRet = true;
            }
            return bRet;
        }

    }
}
