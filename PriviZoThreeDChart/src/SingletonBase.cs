/*
 * Each closed type SingletonBase<T> creates one T through new T() in its static field initializer,
 * and Instance always returns that same object.
 */
using UnityEngine;

namespace PriviZo.ThreeDChart
{
    public abstract class SingletonBase<T> where T : class ,new () {
        private static T _instance = new T();

        public static T Instance
        {
            get { return _instance; }
        }

        protected SingletonBase()
        {
        }
    }
}
