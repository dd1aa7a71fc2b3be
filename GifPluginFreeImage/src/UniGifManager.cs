/*
 * Process-wide registry of UniGif instances by id, created lazily on first use of Instance;
 * Release releases every registered gif and empties the map.
 */
using System;
using System.Collections.Generic;
namespace GifPlugin.FreeImage
{
	public class UniGifManager
	{
		private static UniGifManager _instance;

		public static UniGifManager Instance
		{
			get 
			{
				if (_instance == null)
				{
					_instance = new UniGifManager ();
				}
				return _instance;
			}
		}

		private Dictionary<string, UniGif> _gifDic = new Dictionary<string, UniGif>();

		public void AddGif (string id, UniGif gif)
		{
			if (_gifDic != null) 
			{
				// Dictionary.Add throws on an id that is already registered.
				_gifDic.Add (id, gif);
			}

		}

		public int GetGifNum ()
		{
			int ret = 0;
			if (_gifDic != null)
			{
				ret = _gifDic.Count;
			}
			return ret;
		}

		public UniGif GetGif (string id)
		{
			UniGif ret = null;

			if (_gifDic != null && _gifDic.ContainsKey (id)) 
			{
				ret = _gifDic[id];
			}

			return ret;
		}

		public void RemoveGif(string id, Action callback)
		{
			if (_gifDic == null)
				return;
			
			if (_gifDic.ContainsKey (id)) 
			{
				_gifDic.Remove (id);
			}

			// The callback runs whenever the map is empty after the call, even when the id was not
			// registered.
			if (_gifDic.Count == 0) 
			{
				if (callback != null)
				{
					callback ();
				}
			}

		}

		public void Release()
		{
			if (_gifDic != null) 
			{
				// Each gif is released in turn while the keys are enumerated; the map itself is
				// cleared only after the loop.
				foreach (string key in _gifDic.Keys) 
				{
					_gifDic[key].Release();
				}

				_gifDic.Clear ();
			}
		}
	}
}
