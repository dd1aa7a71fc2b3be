/*
 * Builds request authorization data from the shared Authorization singleton. InitAuthorization
 * must be called first. Until it sets the static IsInit flag, getJsonHeader returns only a
 * Content-Type header and getHeader returns an empty dictionary. Each Authorization value is
 * computed per call from the HTTP method, the path with query, and the host.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VLAuthorization;

namespace ResClassify.Scripts {
    public class Authentication {
        /// <summary>
        /// Set once by InitAuthorization and never cleared in this class. It decides whether the
        /// header builders add Authorization.
        /// </summary>
        static bool IsInit = false;
        public static void InitAuthorization(string accessToken, string Mac, DateTime serverTime, DateTime clientTime) {
            Authorization.Instance.Init(accessToken, Mac, serverTime, clientTime);
            IsInit = true;
        }

        public static Dictionary<string, string> getJsonHeader(string method, Uri uri) {
            Dictionary<string, string> l_Header = new Dictionary<string, string>();
            // When initialized this returns four headers; otherwise it returns Content-Type alone.
            if (IsInit == true) {
                l_Header.Add("Authorization", Authorization.Instance.GetAuthorization(method, uri.PathAndQuery, uri.Host));
                l_Header.Add("Accept", "application/json");
                l_Header.Add("Content-Type", "application/json");
                l_Header.Add("bysyskey", "YOUR_SYSTEM_KEY");
            } else {
                l_Header.Add("Content-Type", "application/json");
            }
            return l_Header;
        }

        /// <summary>
        /// Unlike the two header builders, this does not check IsInit. It calls Authorization
        /// directly and returns the values as form fields.
        /// </summary>
        public static WWWForm getAuthentication(string method, string url, string host) {
            WWWForm l_WWWForm = new WWWForm();
            l_WWWForm.AddField("Authorization", Authorization.Instance.GetAuthorization(method, url, host));
            l_WWWForm.AddField("Accept", "application/json");
            l_WWWForm.AddField("bysyskey", "YOUR_SYSTEM_KEY");
            return l_WWWForm;
        }

        public static string GetAuthentication(string method, string url, string host) {
            return Authorization.Instance.GetAuthorization(method, url, host);
        }

        public static Dictionary<string, string> getHeader(string method, Uri uri) {
            Dictionary<string, string> l_Header = new Dictionary<string, string>();
            // Same as getJsonHeader, but without Content-Type.
            if (IsInit==true) {
                l_Header.Add("Authorization", Authorization.Instance.GetAuthorization(method, uri.PathAndQuery, uri.Host));
                l_Header.Add("Accept", "application/json");
                l_Header.Add("bysyskey", "YOUR_SYSTEM_KEY");
            }
            return l_Header;
        }
    }
}
