/*
 * Holds shared protocol constants: nested enums give the first-, second- and third-level order
 * codes carried in UniTcpPackage headers. CheckNewVersion inspects a packet's 4-byte length
 * prefix, and UniTcpPackage.Parse uses it to reject packets. IsPortInUse checks the machine's
 * active TCP listeners. TcpModule dispatches on the same numeric values these enums define.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace PriviZo.TcpModule
{
	public partial class SocketHelper
	{
		/// <summary>
		/// First-level codes read from UniTcpPackage.FirstOrder. Implicit numbering gives
		/// ACTION_TRANSFER_FILE_CONTINU_V2 the value 9, which TcpModule both switches on and sends
		/// in its acknowledgements. MOBILE_HEARTBEAT gets 10, and 6 is unassigned.
		/// </summary>
		public enum FIRST_ORDER
		{
			ACTION_USER = 1,//用户
			ACTION_CONTROL,//控制
			ACTION_PUSH_DATA,//推送数据
			ACTION_SYNC_DATA, //同步数据
			ACTION_TRANSFER_FILE,//文件传输
			ACTION_PROTOCOL = 7,//接收服务器所支持协议版本信息
			ACTION_TRANSFER_FILE_CONTINU,//文件续传
			ACTION_TRANSFER_FILE_CONTINU_V2,//文件续传 快传
			MOBILE_HEARTBEAT,//手机端心跳

		}
		/// <summary>
		/// Returns true whenever the first three bytes are zero, because the two checks together
		/// accept any fourth byte. Null input or fewer than 4 bytes returns false. Read as a
		/// little-endian Int32, such a prefix is 0 or a multiple of 16,777,216. Example: 00 00 00
		/// 05 gives true; 10 00 00 00 gives false.
		/// </summary>
		public static bool CheckNewVersion(byte[] data)
		{
			bool isValid = false;
			if (data == null || (data != null && data.Length < 4))
			{
				return isValid;
			}
			if (data[0] == 0x00 && data[1] == 0x00 && data[2] == 0x00 && data[3] == 0x00)
			{
				isValid = true;
			}
			if (data[0] == 0x00 && data[1] == 0x00 && data[2] == 0x00 && data[3] > 0x00)
			{
				isValid = true;
			}
			return isValid;
		}

		//控制参数
		public enum ACTION_CONTROL
		{

			/// <summary>
			/// Second-level codes under ACTION_CONTROL. TcpModule acts on 1 (third order 1 starts
			/// play mode) and 28 (third order 4 carries JSON text).
			/// </summary>
			CONTROL_M2P_PPT = 1,//移动端控制pptv主程序
			CONTROL_M2P_LASER = 2,//激光控制(老的)
			CONTROL_M2P_BRUSH = 3,//画笔控制
			CONTROL_M2P_3D = 4,//虚拟教具控制
			CONTROL_M2P_IMAGE = 5,
			CONTROL_M2P_MOUSE_TOUCH = 26,//触控板控制
			CONTROL_M2P_AI_ASSISTANT = 28,//AI助手接口请求指令


		}
		//文件传输
		public enum ACTION_TRANSFER_FILE
		{
			/// <summary>
			/// Third-level codes for the older file transfer; value 8 is not assigned.
			/// </summary>
			TRANSFER_FILE_START = 1,
			TRANSFER_FILE_END = 2,
			TRANSFER_FILE_DATA = 3,
			TRANSFER_FILE_CANCEL = 4,
			TRANSFER_FILE_CHECK_EXISTS = 5,
			TRANSFER_FILE_CHECK_RESULT = 6,
			TRANSFER_FILE_ALL_FINISH = 7,
			/**
			 * 获取上传文件列表
			 */
			GET_UPLOAD_FILE = 9,

			GET_UPLOAD_FILE_RESULT = 10
		}
		public enum ACTION_TRANSFER_FILE_CONTINU_V2
		{
			/// <summary>
			/// Third-level codes for resumable transfer. TcpModule handles 5 as the file header, 1
			/// and 3 as data, 2 as end and 4 as cancel. It replies with 6, 8 or 9.
			/// </summary>
			TFC_TRANSFER_FILE_START = 1,
			TFC_TRANSFER_FILE_END = 2,
			TFC_TRANSFER_FILE_DATA = 3,   //发送数据协议指令  包含续传方式2650指令（修改内容含（大小））方式交接  
			TFC_TRANSFER_FILE_CANCEL = 4,
			TFC_TRANSFER_FILE_CHECK_EXISTS = 5,
			TFC_TRANSFER_FILE_CHECK_RESULT = 6,
			TFC_TRANSFER_FILE_INTERRUPT = 7,
			TFC_TRANSFER_FILE_DATA_RESPONSE = 8,
			TFC_TRANSFER_FILE_END_RESPONSE = 9

		}
		public enum ACTION_USER
		{
			/// <summary>
			/// A login (SecondOrder 1) makes TcpModule raise its connected event and send a logon
			/// confirmation.
			/// </summary>
			USER_LOGON = 1,//登入
		   NDUSER_LOGON_INFO = 11,// 口语反馈结果
		}


		/// <summary>
		/// 控制命令 图片
		/// </summary>
		public enum CONTROL_M2P_IMAGE
		{
			IMGCTL_OPEN = 1,
			IMGCTL_CLOSE = 5,
			IMGCTL_BATCH_START = 6,//批量发送图片开始
			IMGCTL_BATCH_FINISH = 7,//批量发送图片结束
			IMGCTL_BATCH_CANCEL = 8,//批量发送图片中断
			IMGCTL_INSERT_ENABLE = 9,

		}
		/// <summary>
		/// 控制命令
		/// </summary>
		public enum CONTROL_M2P_PPT
		{
			/// <summary>
			/// PPTCTL_PLAY is the third order that TcpModule answers with a play-mode packet.
			/// </summary>
			PPTCTL_PLAY = 1,
			PPTCTL_STOP = 2,
			PPTCTL_PREV = 3,
			PPTCTL_NEXT = 4,
			PPTCTL_GOTO = 5,
			PPTCTL_BLACK_BACKGROUND = 7,//黑屏
			PPTCTL_CANCEL_BLACK_BACKGROUND = 8,//取消黑屏
			PPTCTL_HANDLCLAP = 11,//掌声
			PPTCTL_CAIDAI = 12,//彩带
			PPTCTL_CONFETTI = 13,//纸屑
			PPTCTL_CALC = 14,//手机展台 原为实物展台
			PPTCTL_CANCEL_CALC = 19,//取消 手机展台 原为取消实物展台
			PPTCTL_PLAY_VIDEO = 20,//视频播放
			PPTCTL_PAUSE_VIDEO = 21,//视频暂停
		}

		public enum MOUSE_TOUCH_TYPE
		{
			MOUSE_TOUCH_NONE = 0,

			//光标打开
			MOUSE_TOUCH_OPEN = 1,

			//光标关闭
			MOUSE_TOUCH_CLOSE = 2,

			//移动光标
			MOUSE_TOUCH_MOVE = 3,

			//光标拖拽
			MOUSE_TOUCH_DRAY = 4,

			//鼠标左键按下
			MOUSE_TOUCH_LEFT_DOWN = 5,

			//鼠标左键释放
			MOUSE_TOUCH_LEFT_UP = 6,

			//左键单击
			MOUSE_TOUCH_LEFT_SINGLE_CLICK = 7,

			//右键单击
			MOUSE_TOUCH_RIGHT_SINGLE_CLICK = 8,

			//左键双击
			MOUSE_TOUCH_LEFT_DOUBLE_CLICK = 9,

			//滚轮上
			MOUSE_TOUCH_WHEEL_UP = 10,

			//滚轮下
			MOUSE_TOUCH_WHEEL_DOWN = 11
		}


    /// <summary>
    /// 控制命令AI助手功能
    /// </summary>
    public enum CONTROL_M2P_AI_ASSISTANT
    {
      /// <summary>
      /// M2P_JSON_PROTOCOL_PARAM matches TcpModule's SecondOrder 28 / ThirdOrder 4 branch, which
      /// forwards the JSON text to onReceiveMsg.
      /// </summary>
      M2P_AI_NONE = 0,
      M2P_AI_OPEN = 1,
      M2P_AI_CLOSE = 2,
      M2P_DOWNLOAD_3D_RESOURCE = 3,
      M2P_JSON_PROTOCOL_PARAM = 4,
      M2P_OPEN_SPEECH = 5,
      M2P_CLOSE_SPEECH= 6,
    }
    /// <summary>
    /// 控制命令
    /// </summary>
    public enum CONTROL_M2P_SUBJECTTOOLS
		{
			/// <summary>
			/// 学科工具 打开
			/// </summary>
			SUBJECTTOOL_CTRL_OPEN = 1,
			/// <summary>
			/// 学科工具 关闭
			/// </summary>
			SUBJECTTOOL_CTRL_CLOSE = 2,
			/// <summary>
			/// 学科工具 AI
			/// </summary>
			SUBJECTTOOL_CTRL_AI = 3
		}



		/// <summary>
		/// 手机 操作
		/// </summary>
		public enum MOBILE_OPERATION
		{

			/// <summary>
			/// 控制命令
			/// </summary>
			CONTROL_M2P_PPT = 1,

			/// <summary>
			/// 画笔参数
			/// </summary>
			CONTROL_M2P_BRUSH = 3,

			/// <summary>
			/// 虚拟教具命令
			/// </summary>
			CONTROL_M2P_3D = 4,

			/// <summary>
			/// Codes 1, 3, 4, 5 and 26 repeat the ACTION_CONTROL values. CONTROL_M2P_SUBJECTTOOLS
			/// (11) is the second order whose ThirdOrder 3 TcpModule forwards as text.
			/// </summary>
			CONTROL_M2P_IMAGE = 5,
			/**
			 * 跟班上黑板，板书
			 */
			CONTROL_M2P_WHITE_BOARD = 6,
			/**
			 * 手机联系到手机
			 */
			CONTROL_P2M_MOBILE = 7,
			/**
			 * 回复手机联系指令
			 */
			CONTROL_P2M_RESPONSE = 8,
			/**
			 * 放大镜指令
			 */
			CONTROL_M2P_MAGNIFIER = 9,

			/**
			 * 聚光灯指令
			 */
			CONTROL_M2P_SPOTLIGHT = 10,
			/**
			 * 学科工具
			 */
			CONTROL_M2P_SUBJECTTOOLS = 11,
			CONTROL_M2P_INTERACTCLASS = 12,
			/**
			 * 修改图片
			 * */
			CONTROL_M2P_IMAGE_MODIFY = 13,
			/**
			 * 插入的图片的画笔
			 * */
			CONTROL_M2P_IMAGE_BRUSH = 14,
			/**
			 * 激光笔 2.6
			 * */
			CONTROL_M2P_LASER_V2 = 15,
			/**
			 * 录制课程
			 * */
			CONTROL_M2P_RECORD_CLASS = 16,
			/**
			 * 手机投屏
			 * */
			CONTROL_M2P_MOBILE_SCREEN = 18,
			/**
			 * 打开或关闭放映中PPT左右滑动翻页
			 * */
			CONTROL_M2P_SLIDE_OPER = 19,
			CONTROL_M2P_VIDEO_OPER = 22,
			CONTROL_M2P_MAGNIFIER_V2 = 24,//s手机端新增放大镜参数
			//触控板
			CONTROL_M2P_MOUSE_TOUCH  = 26,
			/**
			 * 常用工具统计
			 * */
			CONTROL_M2P_STATISTICS = 27
		}


		/// <summary>
		/// 验证端口是否被占用
		/// </summary>
		/// <param name="port"></param>
		/// <returns></returns>
		public static bool IsPortInUse(int  port)
		{
			// Only listening TCP endpoints are compared, so a port held by UDP or by an outgoing
			// connection reports false. The scan stops at the first match.
			bool isInUse = false;
			IPGlobalProperties ipProperties = IPGlobalProperties.GetIPGlobalProperties();
			IPEndPoint[] ipEndPoints = ipProperties.GetActiveTcpListeners();


			foreach (IPEndPoint endPoint in ipEndPoints)
			{
				if (endPoint.Port == port)
				{
					isInUse = true;
					break;
				}
			}
			return isInUse;
		}
	}
}
