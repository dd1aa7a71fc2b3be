using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.ExtendFileData
{
	/// <summary>
	/// 对象缓存工具
	/// </summary>
	class ObjectPool<T> where T : Object
	{
		/// <summary>
		/// Shared by all users of the same T; one name maps to one object, and adding again
		/// replaces it.
		/// </summary>
		static Dictionary<string, T> _pools = new Dictionary<string, T>();

		/// <summary>
		/// 缓存对象
		/// </summary>
		/// <param name="name">对象名字</param>
		/// <param name="t">对象</param>
		public static void Add(string name, T t)
		{
			_pools[name] = t;
		}

		/// <summary>
		/// 获取缓存对象
		/// </summary>
		/// <param name="name">对象名字</param>
		public static T Get(string name)
		{
			T t;
			// A missing name gives null.
			_pools.TryGetValue(name, out t);
			return t;
		}

		/// <summary>
		/// 移除对象
		/// </summary>
		/// <param name="name">对象名字</param>
		public static void Remove(string name)
		{
			if (_pools.ContainsKey(name))
			{
				_pools.Remove(name);
			}
		}

		/// <summary>
		/// 清理缓存
		/// </summary>
		public static void Clear()
		{
			_pools.Clear();
		}
	}
}
