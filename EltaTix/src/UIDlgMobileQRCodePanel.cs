using PriviZo.MobileControl;
using UnityEngine.UI;

namespace EltaTix
{
    // 手机连接二维码面板 (play mode): shows the code a phone scans to connect; closed once a phone has
    // connected.
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/uidlgmobileqrcodepanel.ab")]
    public class UIDlgMobileQRCodePanel : DlgBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();
            RawImage rawQRCode = transform.FindDeepChildComponent<RawImage>("QRCodeImage");
            if (rawQRCode != null)
            {
                rawQRCode.texture = MobileControlMgr.Instance.GetQRCodeTexture();
            }
        }
    }
}
