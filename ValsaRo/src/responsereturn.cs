/*
 * Keeps a stack of return-key listeners in which only the most recently registered one receives
 * OnReturn. Registering again moves a listener to the top, and an empty stack ignores the press.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
namespace ValsaRo
{
    class ResponseReturn
    {
        private static List<IReturn> _returnList = new List<IReturn>();
        public static void Register(IReturn i)
        {
            if (_returnList.Contains(i))
            {
                _returnList.Remove(i);
            }
            _returnList.Add(i);
        }

        public static void Unregister(IReturn i)
        {
            if (_returnList.Contains(i))
            {
                _returnList.Remove(i);
            }
        }
        public static void OnReturn()
        {
            if (_returnList.Count > 0)
            {
                _returnList[_returnList.Count - 1].OnReturn();
            }
        }
    }
}
