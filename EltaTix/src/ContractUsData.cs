/*
 * Serializable shape of the contact-us JSON: one weixin code image path plus a list of QQ group
 * entries, read by DlgContractUs through DataUtil.ReadJson.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EltaTix
{
    /// <summary>
    /// 联系我们 数据类
    /// </summary>
    [Serializable]
    public class ContractUsData
    {
        public WeixinData weixin;
        public List<QQData> qqs;

        [Serializable]
        public class WeixinData
        {
            public string codePath;
        }

        [Serializable]
        public class QQData
        {
            public int index;
            public string number;
            /// <summary>
            /// When true the dialog builds the full-group template, which gets no click handler for
            /// the code image.
            /// </summary>
            public bool isfull;
            public string qqUrl;
            public string codePath;
        }
    }
}
