/*
 * Wraps Unity's JsonUtility. Before parsing, ToObject removes a trailing comma that follows a
 * closing quote and comes just before } or ].
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using BestHTTP;

namespace PriviZo.Network.Json
{
    public class JsonConvert
    {
        public static string ToJson(object obj)
        {
            return JsonUtility.ToJson(obj);
        }

        /// <summary>
        /// For example, {"a":"b", } becomes {"a":"b"} and ["x",] becomes ["x"]. A comma after a
        /// number or a brace is left alone.
        /// </summary>
        public static T ToObject<T>(string str)
        {
            //需要判断res.body.payload[]末尾不带元素的情况
            string jss = Regex.Replace(Regex.Replace(str, "\",\\s*}", "\"}"), "\",\\s*]", "\"]");
            return JsonUtility.FromJson<T>(jss);
        }
       
    }
}
