/*
 * Note panel dialog loaded from the asset bundle path in its attribute; it adds nothing to the
 * base enter and exit behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace EltaTix
{
    [UIResInfo(ResPath = "ThirdPlugins/3DPPTExternalAB/Note/dlgnoteview.ab")]
    public class NotePanelView : DlgModelBase
    {
        protected override void OnEnter()
        {
            base.OnEnter();

        }
        protected override void OnExit()
        {
            base.OnExit();

        }
    }
}
