/*
 * Forwards pointer click, enter and exit on a UI element to three UnityEvents, each raised with
 * the element's current id of type T. A subclass fixes T, and callers set the id through SetData
 * and subscribe to the events, so every later pointer event carries whatever id was set last.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace EltaTix
{
    abstract class BtnItemBase<T> : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        //元素id
        public T id;

        //点击事件
        public class TypeEvent : UnityEngine.Events.UnityEvent<T> { };
        /// <summary>
        /// The three events exist from construction, so handlers can be added before any pointer
        /// event arrives; replacing one through its property drops the listeners already on it.
        /// </summary>
        private TypeEvent _onClick = new TypeEvent();
        private TypeEvent _onEnter = new TypeEvent();
        private TypeEvent _onExit = new TypeEvent();

        internal TypeEvent onClickEvent { get => _onClick; set => _onClick = value; }
        internal TypeEvent onEnterEvent { get => _onEnter; set => _onEnter = value; }
        internal TypeEvent onExitEvent { get => _onExit; set => _onExit = value; }

        /// <summary>
        /// 设置数据
        /// </summary>
        /// <param name="id"></param>
        public void SetData(T id)
        {
            this.id = id;
        }

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerClick(PointerEventData eventData)
        {
            onClickEvent.Invoke(id);
        }

        /// <summary>
        /// 鼠标移入事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerEnter(PointerEventData eventData)
        {
            onEnterEvent.Invoke(id);
        }

        /// <summary>
        /// 鼠标移出事件
        /// </summary>
        /// <param name="eventData"></param>
        public void OnPointerExit(PointerEventData eventData)
        {
            onExitEvent.Invoke(id);
        }
    }
}
