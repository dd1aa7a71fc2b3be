/*
 * Contact dialog that, on enter, finds its child widgets by name, reads ContractUs.json into
 * ContractUsData and fills the view from it. The weixin code image is loaded once; each QQ entry
 * is cloned from one of two templates into QqQunGroup, and clicking an open group shows its code
 * image in a second panel. The two toggles show an UnCheckedTip while off, BtnBack returns from
 * the code panel to the group list, and BtnClose closes the dialog through UIManager.
 */
using SylaTec;
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    /// <summary>
    /// 联系我们
    /// </summary>
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgcontractus.ab")]
    public class DlgContractUs : DlgModelBase
    {
        private Button _btnClose;
        private Toggle _toggleWeixin;
        private Toggle _toggleQQ;
        private RawImage _codeWeixin;
        private Transform _qqPanel1;
        private GameObject _qqQunElement;
        private GameObject _qqQunElementFull;
        private Transform _qqQunGroup;
        private Transform _qqPanel2;
        private RawImage _codeQq;
        private Button _btnBack;
        protected override void OnEnter()
        {
            Transform panel = transform.Find("Panel")?.GetComponent<Transform>();
            panel.AddComponent<UIMiddleCenterAdapter>();

            _toggleWeixin = transform.FindDeepChildComponent<Toggle>("WeixinToggle", true);
            _toggleQQ = transform.FindDeepChildComponent<Toggle>("QQToggle", true);
            _btnClose = transform.FindDeepChildComponent<Button>("BtnClose", true);
            _qqPanel1 = transform.FindDeepChild("QqPanel1", true);
            _qqPanel2 = transform.FindDeepChild("QqPanel2", true);

            _codeWeixin = transform.FindDeepChildComponent<RawImage>("CodeWeixin", true);
            // The QQ lookups are scoped to their panels, so CodeQq and BtnBack are searched only
            // within QqPanel2.
            _codeQq = _qqPanel2.FindDeepChildComponent<RawImage>("CodeQq", true);
            _qqQunGroup = _qqPanel1.FindDeepChild("QqQunGroup", true);
            // QqQunElement and QqQunElementFull are templates cloned once per QQ entry and
            // destroyed after the loop.
            _qqQunElement = _qqQunGroup.FindDeepChild("QqQunElement", true).gameObject;
            _qqQunElementFull = _qqQunGroup.FindDeepChild("QqQunElementFull", true).gameObject;
            _btnBack = _qqPanel2.FindDeepChildComponent<Button>("BtnBack", true);

            // The path starts with '/' because ReadJson appends it directly to the StreamingAssets
            // path.
            ContractUsData data = DataUtil.ReadJson<ContractUsData>("/ThirdPlugins/ContractUs/ContractUs.json");

            Texture texture = DataUtil.LoadTexture(data.weixin.codePath);
            _codeWeixin.texture = texture;

            foreach (ContractUsData.QQData qq in data.qqs)
            {
                GameObject go = null;
                if (qq.number != "")
                {
                    // Open groups get the clickable template; each of its buttons loads that
                    // entry's code image into CodeQq and swaps QqPanel1 for QqPanel2.
                    if (!qq.isfull)
                    {
                        go = GameObject.Instantiate(_qqQunElement, _qqQunGroup);
                        var buttons = go.GetComponentsInChildren<Button>();
                        foreach (var button in buttons)
                        {
                            // The lambda captures the foreach variable qq, which since C# 5 is a
                            // fresh variable per iteration, so each button keeps its own entry.
                            button.onClick.AddListener(() =>
                            {
                                _codeQq.texture = DataUtil.LoadTexture(qq.codePath);
                                _qqPanel1.gameObject.SetActive(false);
                                _qqPanel2.gameObject.SetActive(true);
                            });
                        }
                    }
                    else
                    {
                        go = GameObject.Instantiate(_qqQunElementFull, _qqQunGroup);
                    }

                    // Label text is index, "群：" and number, e.g. index 1 and number 12345 give
                    // "1群：12345".
                    go.transform.FindDeepChildComponent<Text>("Lable", true).text = qq.index + "群：" + qq.number; ;


                }
                else
                {
                    // An empty number marks a group not yet open: the full template is used with
                    // its first two Texts overwritten, e.g. index 3 gives "3群（未开放）" and a blank
                    // second text.
                    go = GameObject.Instantiate(_qqQunElementFull, _qqQunGroup);
                    Text[] txtLables = go.GetComponentsInChildren<Text>();
                    txtLables[0].text = qq.index + "群（未开放）";
                    txtLables[1].text = string.Empty;
                }
            }

            // Templates are removed after cloning so only the generated entries remain in the
            // group.
            GameObject.Destroy(_qqQunElement);
            GameObject.Destroy(_qqQunElementFull);

            Transform weixinUnCheckedTip = _toggleWeixin.transform.Find("UnCheckedTip");
            Transform qqUnCheckedTip = _toggleQQ.transform.Find("UnCheckedTip");
            // Each toggle's UnCheckedTip child is visible only while that toggle is off.
            _toggleWeixin.onValueChanged.AddListener(delegate (bool isOn)
            {
                weixinUnCheckedTip.gameObject.SetActive(!isOn);
            });

            _toggleQQ.onValueChanged.AddListener(delegate (bool isOn)
            {
                qqUnCheckedTip.gameObject.SetActive(!isOn);

                if (!isOn)
                {
                    // Turning the QQ toggle off runs BtnBack's handlers, resetting to the group
                    // list so QqPanel1 shows when QQ is selected again.
                    _btnBack.onClick.Invoke();
                }
            });

            _btnClose.onClick.AddListener(() =>
            {
                UIManager.Instance.Close(this);
            });

            _btnBack.onClick.AddListener(() =>
            {
                _qqPanel1.gameObject.SetActive(true);
                _qqPanel2.gameObject.SetActive(false);
            });

        }

    }
}
