/*
 * Dropdown that runs OnDeselect right after every OnSelect, so it never keeps the selected state
 * between multi-select interactions.
 */
using UnityEngine.EventSystems;

namespace EltaTix
{
    public class UIDropDown : UnityEngine.UI.Dropdown
    {
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            //多选时，放掉一次会带出下面的 MultiSelectBehaviour 的脚本里的 OnDeselect 方法
            //因为设置了 EventSystem.current.SetSelectedGameObject(null);会去触发下面的OnDeselect方法，但多选时必须每一次多选都需要失焦所以写这个方法
            OnDeselect(eventData);
        }
    }
}
