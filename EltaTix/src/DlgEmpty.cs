/*
 * An empty dialog, opened through the UI manager from its bundle path and closed with the manager
 * when its object is destroyed.
 */
using UnityEngine;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTEditor/dlgempty.ab")]
    public class DlgEmpty : DlgBase
    {

        public static DlgEmpty Create()
        {
            return UIManager.Instance.Open<DlgEmpty>();
        }
        private void Awake()
        {
        }
        private void OnDestroy()
        {
            UIManager.Instance.Close(this);
        }
    }

}
