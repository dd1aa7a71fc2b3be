/*
 * Builds a fixed, in-code catalogue of video styles grouped by VideoStyleType, each style carrying
 * display data, model scale, screen ratio and offset, an asset bundle name and optional animation
 * frames. VideoStyleData is a singleton created on first access, whose constructor fills the
 * dictionary once through loadConfig. Lookups by type, as one flat list or by id all read that
 * dictionary, and GetAllStyleAsDictionary hands out the same instance, so callers share it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PriviZo.MediaComponent
{
	/// <summary>
	///  风格配置信息
	/// </summary>
	public class VideoStyle
	{
		/// <summary>
		/// Used by getStyleByID; the configured ids are 0, 1, 2, 4 and 7 to 14, so they are not
		/// consecutive.
		/// </summary>
		public int id = 0;
		public string name = "";
		public VideoStyleType videoStyleType;
		public string icon = "";
		public Vector3 modelScaleBase;
		public Vector2 screenRatio;
		public Vector3 screenOffset;
		public string abName;
		/// <summary>
		/// Only the Concept style sets this, to 1.5; all others keep 0.
		/// </summary>
		public float animationTime = 0;
		/// <summary>
		/// Only the style with id 13 sets a rotation, (-143.8, 0, 180); the rest keep zero.
		/// </summary>
		public Vector3 screenRotation = Vector3.zero;
		/// <summary>
		/// Only the Concept style fills this, with 23 frame paths; for all others it stays null.
		/// </summary>
		public string[] gifs = null;
		
		public VideoStyle(){}

		/// <summary>
		/// 更新Data时要注意传过来的参数类型正确否，按ut编写顺序输入
		/// </summary>
		/// <param name="_id">Identifier.</param>
		/// <param name="_name">Name.</param>
		/// <param name="_videoStyleType">Video style type.</param>
		/// <param name="_icon">Icon.</param>
		/// <param name="_modelScaleBase">Model scale base.</param>
		/// <param name="_screenRatio">Screen ratio.</param>
		/// <param name="_screenOffset">Screen offset.</param>
		/// <param name="_abName">Ab name.</param>
		/// <param name="_animationTime">Animation time.</param>
		/// <param name="_screenRotation">Screen rotation.</param>
		/// <param name="_gifs">_gifs.</param>
		public VideoStyle(int _id, string _name, VideoStyleType _videoStyleType, string _icon, Vector3 _modelScaleBase, Vector2 _screenRatio, Vector3 _screenOffset, string _abName, float _animationTime = 0, Vector3 _screenRotation = default(Vector3), string[] gifs = null)
		{
			// Values are stored as given with no checks; the optional rotation defaults to
			// default(Vector3), which is (0, 0, 0).
			this.id = _id;
			this.name = _name;
			this.videoStyleType = _videoStyleType;
			this.icon = _icon;
			this.modelScaleBase = _modelScaleBase;
			this.screenRatio = _screenRatio;
			this.screenOffset = _screenOffset;
			this.abName = _abName;
			this.animationTime = _animationTime;
			this.screenRotation = _screenRotation;
			this.gifs = gifs;
		}
	}
	
	
	
	public class VideoStyleData
	{
		/// <summary>
		/// Holds exactly the three keys NoneStyle, Entity and Concept, each added once by
		/// loadConfig.
		/// </summary>
		private readonly Dictionary<VideoStyleType, List<VideoStyle>> _dicShape = new Dictionary<VideoStyleType, List<VideoStyle>>();
		/// <summary>
		/// Created on first read of Instance and kept from then on.
		/// </summary>
		private static VideoStyleData _shapeInfo;
		
		private VideoStyleData()
		{
			loadConfig();
		}
		
		public static VideoStyleData Instance
		{
			get
			{
				if (_shapeInfo == null)
				{
					_shapeInfo = new VideoStyleData();
				}
				return _shapeInfo;
			}
		}
		
		/// <summary>
		/// 装饰物体数据封装成Dictionary
		/// </summary>
		/// <returns></returns>
		public Dictionary<VideoStyleType, List<VideoStyle>> GetAllStyleAsDictionary()
		{
			// The live dictionary, not a copy, so changes by a caller are seen by every other
			// user.
			return _dicShape;
		}

		/// <summary>
		/// Order is NoneStyle, then Entity, then Concept, and within each type the order of
		/// AddVideoStyleConfig: ids 0, then 1, 2, 4, 8 to 14, then 7.
		/// </summary>
		public List<VideoStyle> getAllStyleAsList()
		{
			List<VideoStyle> list = new List<VideoStyle>();
			list.AddRange(_dicShape[VideoStyleType.NoneStyle]);
			list.AddRange(_dicShape[VideoStyleType.Entity]);
			list.AddRange(_dicShape[VideoStyleType.Concept]);
			return list;
		}

		
		public List<VideoStyle> getStyleByType(VideoStyleType type)
		{
			// The aliases of VideoStyleType share the values of the three keys, so AnyTime gives
			// the Entity list; any other value throws KeyNotFoundException.
			return _dicShape[type];
		}
		
		/// <summary>
		/// Linear search over the flat list that returns the first match, or null when none, for
		/// example id 3.
		/// </summary>
		public VideoStyle getStyleByID(int id)
		{
			List<VideoStyle> list = getAllStyleAsList();
			foreach (VideoStyle style in list)
			{
				if (style.id == id)
					return style;
			}
			
			return null;
		}
		
		/// <summary>
		/// 风格配置数据接口
		/// </summary>
		private void loadConfig()
		{
			// The keys must exist before any AddVideoStyleConfig call, since that indexes the
			// dictionary directly.
			this._dicShape.Add(VideoStyleType.NoneStyle, new  List<VideoStyle>());
			this._dicShape.Add(VideoStyleType.Entity, new  List<VideoStyle>());
			this._dicShape.Add(VideoStyleType.Concept, new  List<VideoStyle>());
			
			VideoStyle noneStyle = new VideoStyle(0, "无样式", VideoStyleType.NoneStyle, "normal", 
			                                      new Vector3(1f, 1f, 0), new Vector2(1f, 1f), Vector3.zero, "");
			VideoStyle dsj_CRT = new VideoStyle(1, "旧电视机", VideoStyleType.Entity, "DSJ-CRT", 
			                                    new Vector3(0.8f, 0.7f, 0.55f), new Vector2(0.667f, 0.68f), new Vector3(-0.05f, 0.03f, -0.22f), "DSJ-CRT");
			VideoStyle monitor = new VideoStyle(2, "显示器", VideoStyleType.Entity, "Monitor", 
			                                    new Vector3(0.7056462f, 0.5290568f, 0.1990651f), new Vector2(0.95f, 0.68f), new Vector3(0,0.125f,0.06f), "Monitor");
			VideoStyle phone = new VideoStyle(4, "电视机", VideoStyleType.Entity, "DSJ-LED",
			                                  new Vector3(1.4f, 0.88f ,0.05f), new Vector2(0.98f ,0.9f), new Vector3(0f, 0.05f, -0.25f), "DSJ-LED");
			
			// The one Concept style: it lists 23 frame paths and has an animation time of 1.5.
			VideoStyle juanzhou = new VideoStyle(7, "卷轴", VideoStyleType.Concept, "juanzhou/juanzhou_001",
			                                   new Vector3(1.05f, 0.5f, 0.04f), new Vector2(0.8f, 0.8f), new Vector3(0f, 0f, -0.09f), "JuanZhou", 1.5f, Vector3.zero, new string[]
			                                                     {"juanzhou/juanzhou_001" ,
				 "juanzhou/juanzhou_002","juanzhou/juanzhou_003","juanzhou/juanzhou_004","juanzhou/juanzhou_005",
				 "juanzhou/juanzhou_006","juanzhou/juanzhou_007","juanzhou/juanzhou_008","juanzhou/juanzhou_009",
				 "juanzhou/juanzhou_010","juanzhou/juanzhou_011","juanzhou/juanzhou_012","juanzhou/juanzhou_013",
				 "juanzhou/juanzhou_014","juanzhou/juanzhou_015","juanzhou/juanzhou_016","juanzhou/juanzhou_017",
				 "juanzhou/juanzhou_018","juanzhou/juanzhou_019","juanzhou/juanzhou_020","juanzhou/juanzhou_021",
				 "juanzhou/juanzhou_022","juanzhou/juanzhou_023"});

            VideoStyle huakuang01 = new VideoStyle(8, "相框1", VideoStyleType.Entity, "huakuang01",
                                               new Vector3(1f, 1f, 0.03f), new Vector2(0.505f, 0.36f), new Vector3(0f, 0f, -0.02f), "huakuang01");

            VideoStyle huakuang02 = new VideoStyle(9, "相框2", VideoStyleType.Entity, "huakuang02",
                                               new Vector3(1f, 1f, 0.05f), new Vector2(0.37f, 0.37f), new Vector3(0f, 0f, -0.03f), "huakuang02");
            VideoStyle xiangkuang2 = new VideoStyle(10, "相框3", VideoStyleType.Entity, "xiangkuang2",
									new Vector3(1f, 1f, 0.03f), new Vector2(0.71f, 0.57f), new Vector3(0f, -0.05f, -0.03f), "xiangkuang2");
			
			
			
			VideoStyle Billboard = new VideoStyle(11, "广告牌", VideoStyleType.Entity, "Billboard2",
			                                      new Vector3(4.106778f, 2.352691f ,0.9368514f), new Vector2(0.87f ,0.62f), new Vector3(0f, 0.152f, -0.013f), "Billboard2");
			
			VideoStyle standingBillboard = new VideoStyle(12, "落地广告牌", VideoStyleType.Entity, "Billboard1",
			                                              new Vector3(3.957851f, 1.670371f , 0.6994684f), new Vector2(0.96587f ,0.891f), new Vector3(0f, 0.015f, 0.29f), "Billboard1");
			   
			VideoStyle blackboard = new VideoStyle(13, "画板", VideoStyleType.Entity, "Blackboard1",
			                                       new Vector3(0.7264972f, 1.418967f, 0.5206923f), new Vector2(0.8322f, 0.62f), new Vector3(0, 0.1554f, -0.166f), "Blackboard1", 0, new Vector3(-143.8f, 0, 180));
			       
			VideoStyle displayBoard = new VideoStyle(14, "展板", VideoStyleType.Entity, "GuangGaoPai_03",
			                                         new Vector3(0.3764766f, 0.7019562f, 0.1567872f), new Vector2(0.79f ,0.658f), new Vector3(0.005f, 0.037f, 0.012f), "GuangGaoPai_03");

			// Call order sets the order within each type's list and so the order getAllStyleAsList
			// returns.
			AddVideoStyleConfig(noneStyle);
			//类别1
			AddVideoStyleConfig(dsj_CRT);
			AddVideoStyleConfig(monitor);
			AddVideoStyleConfig(phone);
			//类别2
			AddVideoStyleConfig(juanzhou);

            AddVideoStyleConfig(huakuang01);
            AddVideoStyleConfig(huakuang02);
			AddVideoStyleConfig(xiangkuang2);

            AddVideoStyleConfig(Billboard);
			AddVideoStyleConfig(standingBillboard);
			AddVideoStyleConfig(blackboard);
			AddVideoStyleConfig(displayBoard);
	}
		// 添加一个风格
		private void AddVideoStyleConfig(VideoStyle style)
		{
			// Duplicate styles or ids are not checked, so adding one twice lists it twice.
			_dicShape[style.videoStyleType].Add(style);
		}
	}
}
