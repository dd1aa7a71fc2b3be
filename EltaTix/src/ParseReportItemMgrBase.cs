/*
 * Keeps one manager of type T per file id in a static map, separate for each closed T, and creates
 * it on first request.
 */
namespace EltaTix
{
	using System.Collections.Generic;

	class ParseReportItemMgrBase<T> where T : new()
	{
		private static Dictionary<string, T> _mgrDic = new Dictionary<string, T>();
		protected string FileId;

		private static readonly object _locker = new object();

		public static T GetInstance(string fileId)
		{
			if (!_mgrDic.ContainsKey(fileId))
			{
				lock (_locker)
				{
					if (!_mgrDic.ContainsKey(fileId))
					{
						var inst = new T();
						(inst as ParseReportItemMgrBase<T>).FileId = fileId;
						_mgrDic[fileId] = inst;
					}
				}
			}
			return _mgrDic[fileId];
		}

		public static bool RemoveInstance(string fileId)
		{
			return _mgrDic.Remove(fileId);
		}

		public static void Release()
		{
			_mgrDic.Clear();
		}
	}
}
