/*
 * Loads an animated GIF with FreeImage on a background thread, copies each page's raw pixels into
 * an ImageDB cache keyed by frame index, and plays it back on a second thread. LoadGif starts the
 * loader thread, which opens the multi-page bitmap in _dib and hands pages to LoadFrames and
 * LoadGifFrame; frame callbacks run on the loader thread, while the completion callback is queued
 * through Loom.QueueOnMainThread. Play walks _gifFrameSet, waits out each frame's delay, reads its
 * pixels back from the cache and queues RenderGifFrame, which uploads them into _cacheTexture and
 * passes it to the renderer. The threads and callers coordinate through _bLoadCompletedFlag,
 * _bRenderCompletedFlag, _bPausedFlag and two AutoResetEvents. Init should run first, because it
 * creates the cache and the texture that caching and rendering use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using FreeImageAPI;
using LordeMex;
using SQLitePlugin;
using UnityEngine;

namespace GifPlugin.FreeImage
{
	using FreeImage = FreeImageAPI.FreeImage;
	using Debug = UnityEngine.Debug;
	/// <summary>
	/// Each instance handles one GIF at a time: a new LoadGif stops the previous loader thread and
	/// closes its bitmap before starting again.
	/// </summary>
	public class UniGif
	{
		/// <summary>
		/// Code passes 1 as the code and the gif id as info.
		/// </summary>
		public delegate void OnCompletedDelegate(int code, string info, UniGifFrame tex2D);
		public delegate void OnFrameDelegate(int code, string info, UniGifFrame tex2D);

		private Thread _gifThread = null;
		private string _gifPath;
		private string _gifName;
		/// <summary>
		/// Counts pages handed to LoadGifFrame. After the increment it is also the 1-based index
		/// stored in each frame and used as its cache key.
		/// </summary>
		private int _curIndex = 0;
		/// <summary>
		/// Page count of the open bitmap, set by the loader thread; Play loops up to it.
		/// </summary>
		private int _totalCount = 0;
		private bool _bLoop;
		private bool _bAutoPlay;
		private bool _bFirstFrame;	// 首帧标志
		private Texture2D _cacheTexture;
		/// <summary>
		/// Set to 1 to stop the loader, or once the last frame has been delivered, and reset to 0
		/// by LoadGif. LoadFrames, the outer load loop and the frame callbacks all check it.
		/// </summary>
		private int _bLoadCompletedFlag = 0;
		private List<UniGifFrame> _gifFrameSet = new List<UniGifFrame>();
		private UniGifRenderer _gifRenderer = new UniGifRenderer();
		private ImageDB _imgCache;
		private Thread _playingThread = null;
		private bool _bRenderCompletedFlag = false;
		private bool _bPausedFlag = false;
		/// <summary>
		/// The loader and player block on these only while _bPausedFlag is set. Resume signals
		/// both.
		/// </summary>
		private AutoResetEvent _pausePlaying = new AutoResetEvent(false);
		private AutoResetEvent _pauseLoading = new AutoResetEvent(false);
		private string _id;
		/// <summary>
		/// Not read: each queued render action keeps the data of its own frame.
		/// </summary>
		private byte[] imgData = new byte[1];
		/// <summary>
		/// These hold actions queued on Loom that have not run yet, so stopping can withdraw them
		/// with DequeueOnMainThread. Each action removes itself when it runs. Access is under a
		/// lock on the list.
		/// </summary>
		private List<Action> _cacheRenderActs = new List<Action>();
		private List<Action> _cacheLoadActs = new List<Action>();
		public UniGifComponent UniGifCompl;
		private bool _bunityEditor = false;
		/// <summary>
		/// Cleared while LoadFrames runs and set again when it returns or completes, so the outer
		/// load loop skips work until the current pass ends.
		/// </summary>
		private bool _threadFlag = false;
		private float _loadFrameTime = 0f;
		/// <summary>
		/// The open multi-page bitmap, shared by the loader thread, its completion callback,
		/// LoadGif and Release. Each of these closes it and sets it to null.
		/// </summary>
		private FIMULTIBITMAP _dib;

		public string GifPath
		{
			get { return _gifPath; }
			set { _gifPath = value; }
		}

		public string GifName
		{
			get { return _gifName; }
			set { _gifName = value; }
		}

		public int CurIndex
		{
			get { return _curIndex; }
		}

		public int TotalCount
		{
			get { return _totalCount; }
		}

		public bool bLoop
		{
			get { return _bLoop; }
			set { _bLoop = value; }
		}

		public bool bAutoPlay
		{
			get { return _bAutoPlay; }
			set { _bAutoPlay = value; }
		}

		public bool bFirstFrame
		{
			get { return _bFirstFrame; }
		}

		public Texture2D CacheTexture
		{
			get { return _cacheTexture; }
		}

		public List<UniGifFrame> GifFrameSet
		{
			get { return _gifFrameSet; }
			set { _gifFrameSet = value; }
		}

		public UniGifRenderer GifRenderer
		{
			get { return _gifRenderer; }
			set { _gifRenderer = value; }
		}

		public bool bPausedFlag
		{
			get { return _bPausedFlag; }
		}

		public string ID
		{
			get { return _id; }
		}

		// 资源初始化
		public void Init(string id, string cachePath)
		{
			_bunityEditor = Application.isEditor;
			// The 100x100 size is only a starting point; RenderGifFrame resizes the texture to
			// each frame.
			_cacheTexture = new Texture2D(100, 100, TextureFormat.BGRA32, false);
			_cacheTexture.wrapMode = TextureWrapMode.Clamp;
			_cacheTexture.filterMode = FilterMode.Bilinear;
			_imgCache = new ImageDB();
			_id = id;

			string dbName = _id + ".db";

			Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGif func:Init info: gif id " + id);

			// The cache database, named "<id>.db" with table "ImgTable", is only opened when
			// cachePath names an existing directory.
			if (!string.IsNullOrEmpty(cachePath) && Directory.Exists(cachePath))
			{
				_imgCache.Init(cachePath, dbName, "ImgTable");
			}
		}

		public void Release()
		{
			float time1 = Time.realtimeSinceStartup;

			// A paused thread is blocked in WaitOne. The completion flags are set before
			// signalling, so each woken thread sees them and exits instead of continuing. The
			// events are closed only on this paused path.
			if(_bPausedFlag && _pausePlaying !=null)
			{
				_bRenderCompletedFlag = true;
				_pausePlaying.Set();
				_pausePlaying.Close();
			}

			Debug.Log(" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: pause playing thread time "+(Time.realtimeSinceStartup - time1));
			time1 = Time.realtimeSinceStartup;

			if(_bPausedFlag && _pauseLoading != null)
			{
				_bLoadCompletedFlag = 1;
				_pauseLoading.Set();
				_pauseLoading.Close();
			}
			Debug.Log (" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: pause loading thread time "+(Time.realtimeSinceStartup - time1));
			time1 = Time.realtimeSinceStartup;

			_bRenderCompletedFlag = true;

			// Join comes after _bRenderCompletedFlag is set, so the playing loop can reach its
			// exit check.
			if (_playingThread != null) 
			{
				_playingThread.Join();
				_playingThread.Abort();
			}
			_playingThread = null;

			if (_cacheRenderActs != null) 
			{
				_cacheRenderActs.Clear();
			}

			Debug.Log(" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: stop playing thread time "+(Time.realtimeSinceStartup - time1));
			time1 = Time.realtimeSinceStartup;

			if (_imgCache != null) 
			{
				_imgCache.Release();
			}

			Debug.Log(" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: release img cache time "+(Time.realtimeSinceStartup - time1));
			time1 = Time.realtimeSinceStartup;

			if (_cacheTexture) 
			{
				UnityEngine.Object.Destroy(_cacheTexture);
				_cacheTexture = null;
			}

			Debug.Log(" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: destroy texture time "+(Time.realtimeSinceStartup - time1));

			_curIndex = 0;
			_totalCount = 0;
			_bLoadCompletedFlag = 1;

			time1 = Time.realtimeSinceStartup;

			// _bLoadCompletedFlag was set to 1 just above, which makes LoadFrames and the outer
			// load loop break before this Join.
			if (_gifThread != null) 
			{
				_gifThread.Join();
				_gifThread.Abort();
			}
			_gifThread = null;
			time1 = Time.realtimeSinceStartup;

			if (_gifFrameSet != null) 
			{
				for (int i = 0; i < _gifFrameSet.Count; i++) 
				{
					if (_gifFrameSet [i] != null)
						_gifFrameSet [i].Release ();
				}
			}

			Debug.Log(" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: release gif frame time "+(Time.realtimeSinceStartup - time1));

			if (_cacheLoadActs != null) 
			{
				_cacheLoadActs.Clear ();
			}

			Debug.Log(" ## Uni Output ## module: GifPlugin cls:UniGif func:Release info: stop main gif thread time "+(Time.realtimeSinceStartup - time1));


			_bPausedFlag = false;

			// The bitmap is closed last, after both threads have been joined, so no frame is still
			// reading pages from it.
			if (!_dib.IsNull) 
			{
				FreeImage.CloseMultiBitmapEx(ref _dib);
				_dib.SetNull ();
			}

		}

		// 加载gif
		public void LoadGif(string id, bool bFirstFrame, Action<int, string, UniGifFrame> fCallback = null, Action<int, string, UniGifFrame> cCallback = null, Action<string> errorCallback = null)
		{
			_bFirstFrame = bFirstFrame;

			Debug.Log("## Uni Output ## module: GifPlugin cls: UniGif func:LoadGif info: load gif name " + _gifName);

			if (string.IsNullOrEmpty (_gifName)) 
			{
				if (errorCallback != null) 
				{
					errorCallback ("_gifName IsNullOrEmpty");
				}

				return;

			}

			// The path and name are joined with nothing between them, so _gifPath must end with
			// its separator. A doubled "//" is collapsed afterwards.
			string fullPath = _gifPath + _gifName;

			if (!File.Exists (fullPath)) 
			{
				if (errorCallback != null)
					errorCallback ("fullPath not Exists");

				return;
			}

			if (fullPath.Contains ("//")) 
			{
				fullPath = fullPath.Replace ("//", "/");
			}

			Debug.Log ("## Uni Output ## module: Gif Plugin cls: UniGif func:LoadGif info: Start Load Gif " + fullPath);


			try 
			{
				// Any previous loader is stopped in the same way as in Release: set the flag, wake
				// it if paused, then join it, abort it and close the old bitmap. Only after that
				// is the flag reset to 0 for the new load.
				if (_gifThread != null) 
				{
					_bLoadCompletedFlag = 1;
					if (_bPausedFlag)
					{
						_pauseLoading.Set ();
					}
					_gifThread.Join ();
					_gifThread.Abort ();
					if (!_dib.IsNull)
					{
						FreeImage.CloseMultiBitmapEx(ref _dib);
						_dib.SetNull();
					}
				}

				_bLoadCompletedFlag = 0;

				_gifThread = new Thread(() =>
					{
						FREE_IMAGE_FORMAT fileType = FREE_IMAGE_FORMAT.FIF_UNKNOWN;



						if (!_bunityEditor) 
						{
							byte[] bytes = Encoding.UTF8.GetBytes (fullPath);

							if (bytes != null)
							{         
								byte[] result = Encoding.Convert (Encoding.UTF8, Encoding.Unicode, bytes, 0, bytes.Length);
								fullPath = Encoding.Unicode.GetString (result);
							}
						}

						fileType = FreeImage.GetFileType(new StringBuilder(fullPath,0, fullPath.Length, fullPath.Length), 0);

						// The error callback runs on the loader thread here, with an empty
						// message.
						if (fileType == FREE_IMAGE_FORMAT.FIF_UNKNOWN) 
						{
							if (errorCallback != null)
							{
								errorCallback (string.Empty);
							}

							return;
						}


						if ( fileType != FREE_IMAGE_FORMAT.FIF_UNKNOWN && FreeImage.FIFSupportsReading(fileType)) 
						{
							// An already open bitmap is reused; it is cleared by completion,
							// Release, or a later LoadGif stopping this loader.
							if (_dib.IsNull) 
							{
								_dib = new FIMULTIBITMAP();

								_dib = FreeImage.OpenMultiBitmapU(fileType, new StringBuilder(fullPath), false, true, false, FREE_IMAGE_LOAD_FLAGS.GIF_PLAYBACK);

							}

							if (!_dib.IsNull) 
							{
									// _totalCount keeps the real page count even in first-frame
									// mode, where only page 0 is loaded. The last-page completion
									// in LoadGifFrame therefore fires in first-frame mode only
									// when the GIF has a single page.
									int pages = FreeImage.GetPageCount(_dib);
									_totalCount = pages;
									_curIndex = 0;
									if (pages > 0) 
									{
										if (_bFirstFrame) 
										{
											pages = 1;
										}
										Debug.Log("## Uni Output ## module: GifPlugin cls:UniGif func:LoadGif info: load gif total Count " + pages);

										_threadFlag = true;

										// LoadFrames is called with beginIndex as its start and
										// pages as its end, and it advances _curIndex once per
										// page. A full run therefore finishes the outer loop after
										// one pass. A later pass happens only when LoadFrames
										// broke off early, and that pass then takes the stop path
										// below.
										int step = 1;
										int beginIndex = 0;
										while (_curIndex < pages) 
										{
											// On a stop, load actions still queued on Loom are
											// withdrawn, so no completion callback runs after the
											// stop.
											if (_bLoadCompletedFlag == 1) 
											{
												_threadFlag = true;

												//清空消息队列
												if (_cacheLoadActs != null)
												{
													lock (_cacheLoadActs)
													{
														for (int i = 0; i < _cacheLoadActs.Count; i++) 
														{
															Loom.DequeueOnMainThread (_cacheLoadActs[i]);
														}

														_cacheLoadActs.Clear ();
													}
												}


												break;
											}

											if (!_threadFlag) 
											{
												continue;
											}

											_threadFlag = false;
											LoadFrames(id, beginIndex, pages, step, (int s, string info, UniGifFrame f)=> {
												if(bFirstFrame)
												{
													_loadFrameTime = f.LoadTime;
												}

												if(fCallback!=null)
												{
													fCallback(s, info ,f);
												}

											}, (int s, string info, UniGifFrame f)=> {

												if(cCallback!=null)
													cCallback(s ,info ,f);

												// The completion callback closes the shared bitmap,
												// so a later LoadGif or Release finds _dib null and
												// skips closing it again.
												FreeImage.CloseMultiBitmapEx(ref _dib);
												_dib.SetNull();

											});

											beginIndex++;
										}


										Thread.Sleep(5);
									}
									else 
									{
										Debug.LogWarning(" ## Uni Output ## cls:UniGif func:LoadGif info: not support gif " + fullPath);
									}
								}

						}
						else 
						{
							Debug.LogWarning(" ## Uni Output ## cls:UniGif func:LoadGif info: not support gif " + fullPath);
						}

						Thread.Sleep(100);
					});

								_gifThread.IsBackground = true;
								_gifThread.Start();


					} catch (Exception ex) 
					{
						if (errorCallback != null)
							errorCallback(ex.ToString());
						Debug.Log ("## Uni Output ## cls:UniGif func:LoadGif info: Load gif Exception " + ex.StackTrace);
					}
		}

		// 加载gif多帧
		private void LoadFrames(string id, int startIndex, int endIndex, int step = 1, Action<int, string, UniGifFrame> fCallback = null, Action<int, string, UniGifFrame> cCallback = null)
		{

			// Each page reaches LoadGifFrame in order. The stop flag is checked before every page,
			// and a pause blocks at this point until Resume or Release signals.
			for (int i = startIndex; i < endIndex; i += step) 
			{
				if (_bLoadCompletedFlag == 1) 
				{
					break;
				}

				if (_bPausedFlag) 
				{
					_pauseLoading.WaitOne ();
				}

				// The counter is incremented before the page is loaded. For example, page 0
				// becomes frame 1, and the last page i = n-1 makes _curIndex equal n, which
				// triggers completion in LoadGifFrame.
				_curIndex++;
				LoadGifFrame(id, _dib, i, (c1, info, frame)=> {
					if (_bLoadCompletedFlag == 1)
						return ;

					// The loader waits 30 ms per frame, then copies the pixels into the cache
					// before the caller's frame callback sees the frame.
					Thread.Sleep(30);
					CacheFrame(info, frame);

					if(fCallback!=null )
					{
						fCallback(1, info, frame);
					}


					// This bFirstFrame is the property, not the LoadGif parameter. Setting the
					// flag here stops LoadFrames after the first page.
					if (bFirstFrame)
					{
						_bLoadCompletedFlag = 1;
					}

				}, (c2, info, frame)=> {
					// Runs from the queued completion action. It marks loading complete and aborts
					// the loader thread if one exists.
					_bLoadCompletedFlag = 1;

					Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGif func:LoadGif info: Load Img Frame All Finished " + _gifName);


					if(cCallback!=null)
					{
						cCallback(1, id ,frame);
					}

					Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGif func:LoadGif info: Load Img Frame All Finished 00 " + _gifName);
					if (_gifThread != null) 
					{
						_threadFlag = true;
						_gifThread.Abort();
					}
					else
						Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGif func:LoadGif info: Load Img Frame All Finished 00 " + _gifName);

				});

				Thread.Sleep(0);
			}

			_threadFlag = true;


		}

		// 加载gif中的每一帧
		private void LoadGifFrame (string id, FIMULTIBITMAP pages, int index, OnFrameDelegate fCallback = null, OnCompletedDelegate cCallback = null)
		{

			// A null bitmap or a negative index returns without calling either callback.
			if (pages.IsNull || index < 0)
				return;

			try
			{


				Stopwatch sp = new Stopwatch ();
				sp.Start ();

				UniGifFrame gifFrame = null;

				FIBITMAP dib = FreeImage.LockPage(pages, index);
				if (!dib.IsNull) 
				{
					uint pgHeight = FreeImage.GetHeight(dib);
					uint pgWidth = FreeImage.GetWidth(dib);
					uint pgPitch = FreeImage.GetPitch(dib);
					IntPtr bits = FreeImage.GetBits (dib);
					int pgDelay = 0;

					FITAG frameTimeTag;

					// The delay comes from the FrameTime animation tag. A stored 0 becomes 100,
					// and a missing tag leaves 0.
					if (FreeImage.GetMetadata(FREE_IMAGE_MDMODEL.FIMD_ANIMATION, dib,"FrameTime", out frameTimeTag)) 
					{
						unsafe
						{
							int* ds = (int*)FreeImage.GetTagValue (frameTimeTag);
							pgDelay = *ds == 0 ? 100 : (*ds);
						}
					}

					if (fCallback != null) 
					{
						// A frame object is built only when there is a frame callback. Its Index
						// is _curIndex, not the page index.
						gifFrame = new UniGifFrame (_curIndex, pgHeight, pgWidth, pgPitch, pgDelay, bits);
						fCallback (1, id, gifFrame);
					}

					// Only the last page, where _curIndex equals _totalCount, queues the
					// completion action. It is also recorded in _cacheLoadActs, so a stop can
					// dequeue it before it runs.
					if (_curIndex == _totalCount && cCallback != null) 
					{
						Action act = null;

						act = () => {

							//判断是否执行过最后一帧
							if (fCallback != null && gifFrame == null && _totalCount != 1) 
							{
								fCallback (1, id, new UniGifFrame (_curIndex, pgHeight, pgWidth, pgPitch, pgDelay, bits));
							}

							cCallback (1, id, new UniGifFrame (_curIndex, pgHeight, pgWidth, pgPitch, pgDelay, bits));

							lock (_cacheLoadActs)
							{
								if (_cacheLoadActs.Contains (act)) 
								{
									_cacheLoadActs.Remove (act);
									Loom.DequeueOnMainThread (act);
								}
							}


							_bLoadCompletedFlag = 1;

						};

						Loom.QueueOnMainThread (act);

						lock (_cacheLoadActs)
						{
							if (!_cacheLoadActs.Contains (act)) 
							{
								_cacheLoadActs.Add (act);
							}
						}

					}

					// The page is unlocked only when it was locked successfully.
					FreeImage.UnlockPage(pages, dib, true);
				}
				else 
				{
					Debug.LogError("## Uni Output ## cls:UniGif func:LoadGifFrame info: load Pgs Failed !! ");
				}

				if (gifFrame != null)
					gifFrame.LoadTime = sp.ElapsedMilliseconds;

				sp.Stop ();

			}
			catch(Exception e)
			{
				Debug.Log("## Uni Output ## cls:UniGif func:LoadGifFrame info: Load gif frame exception " + e.StackTrace);
			}
		}

		// 缓存
		private void CacheFrame(string id, UniGifFrame frame)
		{

			if (frame == null)
				return;

			if (_imgCache != null) 
			{
				try
				{
					// Pitch times Height bytes are copied out of FreeImage memory and stored under
					// the frame's 1-based Index, together with its size and delay.
					byte[] bytes = GetUnmanagedData (frame.frameData, frame.Pitch, frame.Height);
					_imgCache.CacheImageData (frame.Index, frame.Width, frame.Height, frame.Delay, bytes);
				}
				catch(Exception e)
				{
					Debug.Log("## Uni Output ## cls:UniGif func:CacheFrame info: cache frame exception " + e.StackTrace);
				}
			}

		}

		public byte[] GetCacheData(int index)
		{
			byte[] imgData = null;

			if (_imgCache != null) 
			{
				imgData = _imgCache.GetCacheImgData (index);
			}

			return imgData;
		}

		// 渲染
		public void RenderGifFrame(byte[] data, int width, int height)
		{

			if (data == null)
				return;

			try
			{
				if (_cacheTexture != null) 
				{
					// The texture is resized to each frame before the upload. The data must be
					// large enough for the BGRA32 format at that size; if it is not,
					// LoadRawTextureData throws, and the exception is only logged.
					_cacheTexture.Resize (width, height);
					_cacheTexture.LoadRawTextureData(data);
					_cacheTexture.Apply ();
				}
				if (_gifRenderer != null) 
				{
					_gifRenderer.Render (_cacheTexture);
				}
			}
			catch(Exception e)
			{
				Debug.Log("## Uni Output ## cls:UniGif func:RenderGifFrame info: render gif Frame Exception " + e.StackTrace);

			}

		}

		private unsafe byte[] GetUnmanagedData(IntPtr srcPtr, int pitch, int height)
		{
			byte[] bytes = null;
			try
			{
				if(srcPtr == IntPtr.Zero)
				{
					return bytes;
				}


				// Pitch is bytes per row including padding. For example, a 100-pixel-wide 32-bit
				// page has pitch 400, so 50 rows copy 20000 bytes.
				bytes = new byte[pitch * height];

				byte* pixels = (byte*)srcPtr;
				for(int i = 0; i < bytes.Length; i++)
				{
					bytes[i] = pixels[i];
				}
			}
			catch(Exception e)
			{
				Debug.Log("## Uni Output ## cls:UniGif func:CacheFrame info: cache frame exception " + e.StackTrace);
			}

			return bytes;
		}


		// 播放/暂停/停止
		public void Play(string id)
		{
			// Play is ignored while _playingThread is set. Only Release sets it back to null.
			if (_playingThread != null)
				return;

			_playingThread = new Thread(() =>
				{
					_bRenderCompletedFlag = false;
					while (true)
					{
						if (_bRenderCompletedFlag)
						{
							if (_cacheRenderActs != null)
							{
								lock (_cacheRenderActs)
								{
									for (int k = 0; k < _cacheRenderActs.Count; k++)
									{
										Loom.DequeueOnMainThread(_cacheRenderActs[k]);
									}
									_cacheRenderActs.Clear();
								}
							}

							_playingThread.Abort();
							return;
						}


						// Pause is checked once per pass over the frames, so a pass that is
						// already running finishes before the thread blocks.
						if (_bPausedFlag) 
						{
							_pausePlaying.WaitOne ();
						}


						int i = 0;
						while (i < _totalCount)
						{
							if (_bRenderCompletedFlag)
							{
								break;
							}

							// An index not yet present in _gifFrameSet makes the thread wait in 10
							// ms steps. Playback follows frames as they arrive and does not skip
							// them.
							if (i < _gifFrameSet.Count && _gifFrameSet.Count > 0)
							{
								UniGifFrame gifFrame = _gifFrameSet[i];
								if (gifFrame != null)
								{
									// The thread sleeps the frame delay plus 10 ms before reading
									// the cache, so a Delay of 100 waits 110 ms. The pixels are
									// read here on the playing thread; only the texture upload is
									// queued for Loom.
									Thread.Sleep((int)gifFrame.Delay + 10);
									byte[] imgData = _imgCache.GetCacheImgData(gifFrame.Index);

									Action act = null;
									act = () => 
									{
										if (imgData != null)
										{
											RenderGifFrame(imgData, gifFrame.Width, gifFrame.Height);
										}

										lock (_cacheRenderActs)
										{
											if (_cacheRenderActs.Contains(act))
											{
												_cacheRenderActs.Remove(act);
												Loom.DequeueOnMainThread(act);
											}
										}

									};

									Loom.QueueOnMainThread(act);

									lock (_cacheRenderActs)
									{
										if (!_cacheRenderActs.Contains(act))
										{
											_cacheRenderActs.Add(act);
										}
									}
									i++;
								}

							}
							else
							{
								Thread.Sleep(10);
							}
						}


						// Without looping, one pass through the frames ends playback and leaves
						// _bRenderCompletedFlag set.
						if (!bLoop)
						{
							_bRenderCompletedFlag = true;
							break;
						}
						Thread.Sleep(0);
					}
				});

			_playingThread.IsBackground = true;
			_playingThread.Start();

		}

		public void Stop()
		{
			// The flag is checked before each frame and at the top of each pass, and render
			// actions still queued are withdrawn there.
			_bRenderCompletedFlag = true;

			// A paused playing thread is woken so it can see the flag.
			if (_bPausedFlag)
				_pausePlaying.Set();

			if (_playingThread != null)
				_playingThread.Join();
		}

		public void Pause()
		{
			Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGif func:Pause info: gif Path " + _gifPath + _gifName);
			// Only sets the flag; each thread blocks at its next check.
			_bPausedFlag = true;
		}


		public void Resume()
		{
			Debug.Log("## Uni Output ## module: Gif Plugin cls: UniGif func:Resume info: gif Path " + _gifPath + _gifName);
			_bPausedFlag = false;

			// AutoResetEvent keeps a signal that had no waiter, so after a Resume the next single
			// WaitOne, even one after a later Pause, returns at once.
			_pauseLoading.Set ();
			_pausePlaying.Set ();
		}
	}
}
