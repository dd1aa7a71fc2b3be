/*
 * Reads two layout ratios from a JSON object into a PPTRatioData instance that is created with
 * both ratios at 1 and exposed through Data.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace EltaTix
{
    public class PPTRatio
    {
        private PPTRatioData _data;

        public PPTRatioData Data
        {
            get { return _data; }
        }

        public PPTRatio()
        {
            _data = new PPTRatioData();
        }

        /// <summary>
        /// A null object only logs and returns; a missing key keeps the field's current value,
        /// while a key whose text fails float.TryParse sets the field to 0.
        /// </summary>
        public void Parse(JObject jobj)
        {
            if(jobj == null)
            {
                Debug.Log("## Uni Output ## module:3DPPTEditor cls:PPTRatio func:Parse info: parse json null ");
                return;
            }
            JToken token = null;
            if (jobj.TryGetValue("LeftMenuRatio", out token))
            {
                float value = 0;
                float.TryParse(token.ToString(), out value);
                _data.LeftMenuRatio = value;
            }

            if (jobj.TryGetValue("PPTPageRatio", out token))
            {
                float value = 0;
                float.TryParse(token.ToString(), out value);
                _data.PPTPageRatio = value;
            }
        }
    }

    public class PPTRatioData
    {
        public float LeftMenuRatio;
        public float PPTPageRatio;

        /// <summary>
        /// Both ratios start at 1, so keys absent from the JSON leave a ratio of 1.
        /// </summary>
        public PPTRatioData()
        {
            LeftMenuRatio = 1;
            PPTPageRatio = 1;
        }
    }
}
