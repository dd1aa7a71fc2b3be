/*
 * Sends a statistics event when a note-bar control is clicked, choosing the event by the name of
 * the clicked object. NoteInputTextFocus also treats clicks on children of this component's object
 * as not ending note editing.
 */
using PriviZo.Statistic;
using UnityEngine;
using UnityEngine.EventSystems;


namespace EltaTix
{
    /// <summary>
    /// 备注监听Tog
    /// </summary>
    public class NoteTogListener : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// 点击事件
        /// </summary>

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the names BtnArrow, BtnNote and ShowOrHideNote send an event, and matching is
            // exact and case-sensitive.
            if (eventData.pointerPress.name == "BtnArrow")
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_NoteMenuPanelClick]);
            }
            if (eventData.pointerPress.name == "BtnNote")
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_NoteClick]);
            }
            if (eventData.pointerPress.name == "ShowOrHideNote")
            {
                StatisticManager.Instance.StatisticEvent(StatisticEventImpl.Instance.statisticData[StatisticEventType.SoftwareBottomFunction_ShowOrHideNotePanel]);
            }
        }
    }

}
