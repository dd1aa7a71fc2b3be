namespace PriviZo.TcpModule
{
	public partial class SocketHelper
	{
		/// <summary>
		/// User: second order, as ACTION_USER.USER_LOGON
		/// </summary>
		public enum ACTION_USER_SECOND_ORDER
		{
			user_logon = 1,
		}

		/// <summary>
		/// User: third order of the logon reply (as TcpModule's logon confirmation)
		/// </summary>
		public enum ACTION_USER_THIRD_ORDER
		{
			init_status = 1,
		}

		/// <summary>
		/// Control: second orders, from ACTION_CONTROL (CONTROL_M2P_PPT, CONTROL_M2P_MOUSE_TOUCH)
		/// </summary>
		public enum ACTION_CONTROL_SECOND_ORDER
		{
			to_tool = 1,
			tool_to_play = 1,
			send_mouse_data = 26,
		}

		/// <summary>
		/// Control: third order, as CONTROL_M2P_PPT.PPTCTL_PLAY
		/// </summary>
		public enum ACTION_CONTROL_THIRD_ORDER
		{
			open_ppt = 1,
		}

		/// <summary>
		/// Mobile screen: second order as MOBILE_OPERATION.CONTROL_M2P_MOBILE_SCREEN
		/// </summary>
		public enum SCREEN_CAPTURE_SECOND_ORDER
		{
			client_asking_screen_data = 18,
		}

		public enum SCREEN_CAPTURE_THIRD_ORDER
		{
			client_asking_screen_data = 1,
		}

		/// <summary>
		/// Resumed transfer: third order of the file info package (answered with TFC_TRANSFER_FILE_CHECK_RESULT)
		/// </summary>
		public enum ACTION_TRANSFER_FILE_CONTINU_THIRD_ORDER
		{
			file_data = 5,
		}

		/// <summary>
		/// Field names of the file confirmation JSON
		/// </summary>
		public static class FILE_DOWNLOAD_CONTINU
		{
			public const string File_isExist = "File_isExist";
			public const string File_CRC = "File_CRC";
			public const string Start_Pos = "Start_Pos";
			public const string Receive_Pos = "Receive_Pos";
			public const string File_name = "File_name";
			public const string task_id = "task_id";
			public const string File_Size = "File_Size";
			public const string Transfer_Type = "Transfer_Type";
			public const string Recevie_bSucessful = "Recevie_bSucessful";
		}
	}
}
