/*
 * Builds one weather-system scene object from a JSON configuration and reuses it. Load fetches the
 * config by resource id, and LoadFromLocal reads it from disk. Both parse it into
 * WeatherSystemData. A new weather system is fetched and opened only when the resource GUID
 * changed or no module object is alive; otherwise the new data goes to the existing
 * WeatherSystemControl. The constructor points WeatherSystemManager at an asset cache backed by
 * NdrAssetLoader. The created object gets a component that exits the weather system when it is
 * destroyed.
 */
using CustomTypeInterface;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using drabeNia.Common;
using drabeNia.Tenkoku;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Tomato.Modularity;
using Tenkoku.Core;
using quadario.Weather.Tenkoku;
using UnityEngine;
using GarreLor;
using Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace WeatherModule
{
	[Module(ModuleName = "WeatherModule", OnDemand = true)]
	public class WeatherFactory : ICustomTypeFactory, IModule
	{
		/// <summary>
		/// Marks every property of type Transform as ignored, so any JSON value for such a property
		/// is left unassigned.
		/// </summary>
		private class IgnoreTransformResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty jsonProperty = base.CreateProperty(member, memberSerialization);
				if (jsonProperty.PropertyType == typeof(Transform))
				{
					jsonProperty.Ignored = true;
				}
				return jsonProperty;
			}
		}

		/// <summary>
		/// GUID of the resource behind the current module. Each new config's resourceGUID is
		/// compared with it to choose between rebuilding and updating. It is reset to null when
		/// opening fails, so the next load retries.
		/// </summary>
		private string _weatherResGuid;

		private GameObject _moduleGo = null;

		/// <summary>
		/// Used on the update-only path, which assumes it was set by an earlier successful open.
		/// </summary>
		private WeatherSystemControl _control;
		/// <summary>
		/// Created lazily without locking. Because the constructor is public, other instances can
		/// also exist.
		/// </summary>
		public static WeatherFactory Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new WeatherFactory();
				}
				return _instance;
			}
		}

		private string _downloadPath = string.Format("{0}/cache/file/", Application.streamingAssetsPath);
		private TenkokuModule _tenkokuModule = null;
		/// <summary>
		/// Maps each created module object to the config id that built it. Update-only loads leave
		/// an existing entry as it was.
		/// </summary>
		private readonly Dictionary<GameObject, string> _objectDict = new Dictionary<GameObject, string>();
		private static WeatherFactory _instance;

		public WeatherFactory()
		{
			// Each new instance initializes WeatherSystemManager again, with a cache whose loader
			// resolves ids through ResFactory.
			WeatherSystemManager.Init(null, new AssetCacheManager(new NdrAssetLoader(), null));
		}

		public void Load(string resID, Action<bool, GameObject> loadFinished, Action<float> loadProgress, object loadData = null)
		{
			// Times the whole load, including downloads and opening. The time is logged only after
			// a successful creation.
			var sw = new Stopwatch();
			sw.Start();
			ResFactory.Instance.GetAssetFile(resID, delegate (DownloadData res)
			{
				if (string.IsNullOrEmpty(res.LocalPath))
				{
					Debug.LogError("天气系统创建失败");
					loadFinished?.Invoke(false, null);
				}
				else
				{
					var json = File.ReadAllText(res.LocalPath);
					// The JSON is deserialized twice: once here as a check that swallows
					// exceptions, then for real. Malformed JSON or a literal null ends in the
					// failure callback.
					if (TryParseJsonType<WeatherSystemData>(json))
					{
						var data = JsonConvert.DeserializeObject<WeatherSystemData>(json, new JsonSerializerSettings
						{
							ContractResolver = new IgnoreTransformResolver()
						});
						// Rebuild when no GUID is recorded, when the GUID differs, or when the
						// module object was destroyed (Unity null). Example: the first load
						// rebuilds; a second config with the same GUID and a live object only
						// updates.
						if (_weatherResGuid == null || _weatherResGuid != data.resourceGUID || _moduleGo == null)
						{
							// The GUID must resolve to a local path before the weather system is
							// opened by that GUID.
							PrepareResourceFile(data.resourceGUID, delegate (bool succ, string localPath)
							{
								if (!succ)
								{
									Debug.LogError("天气系统创建失败");
									loadFinished?.Invoke(false, null);
								}
								else
								{
									// Recorded before opening completes, and cleared in the
									// callback if no module comes back.
									_weatherResGuid = data.resourceGUID;
									WeatherSystemManager.OpenWeatherSystemNdr(data.resourceGUID,
										(module) =>
										{
											if (module == null)
											{
												_weatherResGuid = null;
												Debug.LogError("天气系统创建失败");
												loadFinished?.Invoke(false, null);
												return;
											}

											_tenkokuModule = module;
											var go = module.gameObject;
											_moduleGo = go;
											// Adds the destroy watcher only if the returned object
											// doesn't already carry one.
											if (_moduleGo.GetComponent<WeatherDestoryCheck>() == null)
											{
												_moduleGo.AddComponent<WeatherDestoryCheck>();
											}
											_objectDict[go] = resID;
											_control = new WeatherSystemControl(module);
											_control.UpdateWeatherSystem(data);
											Debug.Log($"天气创建结束，耗时{sw.ElapsedMilliseconds}ms");
											loadFinished?.Invoke(true, go);
										}, null);
								}
							});
						}
						else
						{
							// Same GUID and live object, so the settings are applied to the
							// existing module without reopening it.
							_control.UpdateWeatherSystem(data);
							loadFinished?.Invoke(true, _moduleGo);
						}
					}
					else
					{
						Debug.LogError("天气系统创建失败");
						loadFinished?.Invoke(false, null);
					}
				}
			}, null, false, "CONFIG_FILE");
		}

		public void LoadFromLocal(string resID, string localPath, Action<bool, GameObject> loadFinished,
			Action<float> loadProgress, object loadData = null)
		{
			// A missing file fails at once, without logging.
			if (!File.Exists(localPath))
			{
				loadFinished?.Invoke(false, null);
				return;
			}
			var sw = new Stopwatch();
			sw.Start();
			var json = File.ReadAllText(localPath);
			if (TryParseJsonType<WeatherSystemData>(json))
			{
				var data = JsonConvert.DeserializeObject<WeatherSystemData>(json, new JsonSerializerSettings
				{
					ContractResolver = new IgnoreTransformResolver()
				});
				// Same rebuild rule as Load, applied to a config read from disk.
				if (_weatherResGuid == null || _weatherResGuid != data.resourceGUID || _moduleGo == null)
				{
					PrepareResourceFile(data.resourceGUID, delegate(bool succ, string path)
					{
						if (!succ)
						{
							Debug.LogError("天气系统创建失败");
							loadFinished?.Invoke(false, null);
						}
						else
						{
							_weatherResGuid = data.resourceGUID;
							WeatherSystemManager.OpenWeatherSystemNdr(data.resourceGUID,
								(module) =>
								{
									if (module == null)
									{
										_weatherResGuid = null;
										Debug.LogError("天气系统创建失败");
										loadFinished?.Invoke(false, null);
										return;
									}

									_tenkokuModule = module;
									var go = module.gameObject;
									_moduleGo = go;
									if (_moduleGo.GetComponent<WeatherDestoryCheck>() == null)
									{
										_moduleGo.AddComponent<WeatherDestoryCheck>();
									}
									_objectDict[go] = resID;
									_control = new WeatherSystemControl(module);
									_control.UpdateWeatherSystem(data);
									Debug.Log($"天气创建结束，耗时{sw.ElapsedMilliseconds}ms");
									loadFinished?.Invoke(true, go);
								}, null);
						}
					});
				}
				else
				{
					_control.UpdateWeatherSystem(data);
					loadFinished?.Invoke(true, _moduleGo);
				}
			}
			else
			{
				Debug.LogError("天气系统创建失败");
				loadFinished?.Invoke(false, null);
			}
		}
		
		/// <summary>
		/// Returns the config id recorded at creation, or null for objects this factory did not
		/// build.
		/// </summary>
		public string GetBuildParam(GameObject obj)
		{
			if (_objectDict.ContainsKey(obj))
			{
				return _objectDict[obj];
			}
			return null;
		}
		/// <summary>
		/// Always returns a new empty list.
		/// </summary>
		public List<string> GetDependResourceIDs(GameObject go)
		{
			return new List<string>();
		}

		public void Initialize(object parameter)
		{
			Debug.Log("<color=yellow>Weather Factory Initialize</color>");
		}

		/// <summary>
		/// True only when deserialization succeeds and yields a non-null value. The input "null"
		/// gives false.
		/// </summary>
		private bool TryParseJsonType<T>(string json)
		{
			try
			{
				var data = JsonConvert.DeserializeObject<T>(json, new JsonSerializerSettings
				{
					ContractResolver = new IgnoreTransformResolver()
				});
				if (data != null)
				{
					return true;
				}
			}
			catch
			{
				// ignored
			}

			return false;
		}

		/// <summary>
		/// Looks up resId as a CONFIG_FILE and reports either true with the local path or false
		/// with an empty string.
		/// </summary>
		private void PrepareResourceFile(string resId, Action<bool, string> callback)
		{
			ResFactory.Instance.GetAssetFile(resId, delegate (DownloadData res)
			{
				if (!string.IsNullOrEmpty(res.LocalPath))
				{
					callback.Invoke(true, res.LocalPath);
				}
				else
				{
					callback.Invoke(false, "");
				}
			}, null, false, "CONFIG_FILE");
		}

		/// <summary>
		/// Does nothing until a module has been opened. The hour and minute are assigned as given,
		/// with no range checks.
		/// </summary>
		public void RefreshWeatherByTime(int hour, int minute)
		{
			if (_tenkokuModule != null)
			{
				_tenkokuModule.currentHour = hour;
				_tenkokuModule.currentMinute = minute;
			}
		}
	}
	/// <summary>
	/// Lives on the module object, so destroying that object shuts down the weather system. After
	/// destruction _moduleGo compares equal to null, which makes the next load rebuild.
	/// </summary>
	public class WeatherDestoryCheck : MonoBehaviour
	{
		public void OnDestroy()
		{
			WeatherSystemManager.ExitWeatherSystem();
		}
	}
}
