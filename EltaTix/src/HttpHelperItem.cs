/*
 * Runs one HTTP request on a coroutine using Unity's WWW class: a GET when no form is given,
 * otherwise a POST of the form. On success the callback receives either the bytes or the text,
 * depending on responseType. On error it receives the string "error". isDone turns true only after
 * the request is disposed, so callers can poll it.
 */
using UnityEngine;
using System.Collections;
using System;

namespace EltaTix
{
    class HttpHelperItem : MonoBehaviour
    {
        public bool isDone;

        Action<object> callback;

        string responseType;

        string url;

        WWWForm formData;
        public void Request(string url,WWWForm formData,Action<object> callback,string responseType)
        {
            this.callback = callback;
            this.responseType = responseType;
            this.url = url;
            this.formData = formData;
            isDone = false;
            StartCoroutine(StartRequest(url, formData));
        }

        IEnumerator StartRequest(string url, WWWForm formData)
        {
            WWW www;
            if (formData == null)
            {
                www = new WWW(url);
            }
            else
            {
                www = new WWW(url, formData);
            }

            yield return www;

            // With a responseType other than BYTE or TEXT, a successful response calls back
            // nothing.
            if (www.isDone && string.IsNullOrEmpty(www.error))
            {
                if (responseType == ResponseTypeInfo.BYTE)
                {
                    if(callback!=null) callback(www.bytes);
                }
                else if (responseType == ResponseTypeInfo.TEXT)
                {
                    if (callback!=null) callback(www.text); 
                }
            }
            else
            {
                if (callback != null) callback("error");
            }
            www.Dispose();

            StopCoroutine("StartRequest");
            isDone = true;
        } 
    }
}
