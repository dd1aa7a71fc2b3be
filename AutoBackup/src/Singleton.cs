/*
 * Gives one lazily created instance of T per closed generic type, using a double-checked lock so
 * that concurrent first reads build it only once. If T's constructor throws, the error is logged,
 * null is returned and the next read tries again.
 */
using System;
using UnityEngine;

namespace AutoBackup{
	public class Singleton<T> where T : class,new()
	{
	    private static object locker = new object();
		protected static T instance = default(T);

		protected Singleton(){
		}

		public static T Instance{
			get {
				if (Singleton<T>.instance == null) {
					lock (locker) {
						if (Singleton<T>.instance == null) {
							try {
                                Singleton<T>.instance = new T ();
							} catch (Exception ex) { 
                                Debug.LogError("[Singleton] New Instance exception:" + ex.Message);

                                return default(T);
							}
						}
					}
				}
				return Singleton<T>.instance;
			}
		}
	}
}
