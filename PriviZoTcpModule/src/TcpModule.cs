/*
 * Handles decoded packets from the TCP server. It dispatches on FirstOrder, SecondOrder and
 * ThirdOrder, raises UnityAction events and writes reply packets back to the same client. A login
 * raises the connected event and sends a capability reply. Control packets forward their UTF-8
 * JSON text to onReceiveMsg. Resumable-transfer packets drive FilePackageManager through create,
 * write, finish or cancel, keyed by a CRC taken from the packet's JSON, and are acknowledged with
 * first order 9 and second order 2. Replies are built by UniTcpPackage.Serialize and written
 * synchronously to the client's NetworkStream.
 */
using Autofac;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using System.Net.Sockets;
using Newtonsoft.Json;
using System;

namespace PriviZo.TcpModule
{
	[RegisterAttribute(Singleton = true)]
    public class TcpModule : ITcpModule
	{
        public UnityAction<string> OnFileReceivedEvent;
        public UnityAction OnClientConnectedEvent;
        public UnityAction<int, string> OnCommadReceivedEvent;

        public UnityAction<FilePackage> onTransferFileEnd;
        public UnityAction<string> onReceiveMsg;
        /// <summary>
        /// Removing before adding keeps the same delegate from being subscribed twice through these
        /// methods, so repeated registration does not double-invoke it.
        /// </summary>
        public void AddReceiveMsgListener(UnityAction<string> action)
        {
             onReceiveMsg -= action;
             onReceiveMsg += action;
        }

        public void AddTransferFileEndListener(UnityAction<FilePackage> action)
        {
            onTransferFileEnd -= action;
            onTransferFileEnd += action;
        }
        public void AddClientConnectedListener(UnityAction action)
        {
            OnClientConnectedEvent -= action;
            OnClientConnectedEvent += action;
        }

        public void RemoveReceiveMsgListener(UnityAction<string> action)
        {
            onReceiveMsg -= action;
        }


        public void RemoveTransferFileEndListener(UnityAction<FilePackage> action)
        {
            onTransferFileEnd -= action;
        }

        public void RemoveClientConnectedListener(UnityAction action)
        {
            OnClientConnectedEvent -= action;
        }
        /// <summary>
        /// A null package is ignored, and FirstOrder values with no case below produce no action or
        /// reply.
        /// </summary>
        public void OnRecieveMsgListen(TcpClient client, UniTcpPackage package)
        {
            if (package == null)
                return;

			SocketHelper.FIRST_ORDER firstOrder = (SocketHelper.FIRST_ORDER)package.FirstOrder;
			switch (firstOrder)
			{
				case SocketHelper.FIRST_ORDER.ACTION_USER:
					{
						// The connected event fires even for packages that Parse marked invalid,
						// but the logon confirmation is sent only for valid ones.
						if (package.SecondOrder == 1)
						{
							if (OnClientConnectedEvent != null)
								OnClientConnectedEvent();
							if (package.isPackageValid)
								SendUserLogonConfirm(client);
						}
						break;
					}
				case SocketHelper.FIRST_ORDER.ACTION_CONTROL:
					{
						if (package.SecondOrder == 1)
						{
							// ThirdOrder 1 is PPTCTL_PLAY; the reply uses FirstOrder 3, which is
							// ACTION_PUSH_DATA.
							if (package.ThirdOrder == 1)
								SendPPTBeginPlayMode(client);
						}else if(package.SecondOrder == 11)
						{
							// SecondOrder 11 with ThirdOrder 3 carries text that is decoded as
							// UTF-8 and passed to onReceiveMsg only when it is non-empty.
							if (package.ThirdOrder == 3 && package != null && package.JsonData != null)
							{
                                string xml = System.Text.Encoding.UTF8.GetString(package.JsonData);
                                Debug.Log($"## Uni Max Output ## cls:{GetType().Name} func:OnRecieveMsgListen info: {xml} ");
                                if (!string.IsNullOrEmpty(xml))
                                {
                                    if (onReceiveMsg != null)
                                    {
                                        onReceiveMsg.Invoke(xml);
                                    }
                                }
							}
						}else if (package.SecondOrder == 28)
						{
							// AI assistant JSON (28 / 4) is forwarded through the same
							// onReceiveMsg event as the subject-tool text.
							if (package.ThirdOrder == 4)
							{
								
								if (package != null&& package.JsonData != null)
								{
									string cm2PArray = System.Text.Encoding.UTF8.GetString(package.JsonData) ;
									if (!string.IsNullOrEmpty(cm2PArray)) {
										if (onReceiveMsg!= null) {
                                        onReceiveMsg.Invoke(cm2PArray);
										}
									}
								}
							}
						}
						break;
					}
                case SocketHelper.FIRST_ORDER.ACTION_TRANSFER_FILE_CONTINU_V2:
                    {
                        // Every transfer packet must carry JsonData, because Encoding.GetString
                        // throws on null. The CRC derived from this text keys all
                        // FilePackageManager calls below.
                        string  strFileInfo = System.Text.Encoding.UTF8.GetString(package.JsonData);
						uint crc = FilePackageManager.Instance.GetPackageCRC(strFileInfo);
                        // 文件头
                        if (package.ThirdOrder == 5)
                        {
                            // ThirdOrder 5 is the file header: a package is created from the JSON
                            // and answered with 6 only when the packet passed Parse.
                            if (package.isPackageValid)
                            {
                                // 第2总开始到第6总结束
                                var filePackage = FilePackageManager.Instance.CreatePackage(strFileInfo);
								SendPicConfirm(client, 9, 2, 6, filePackage);
							}
						}
                        // 第一种数据到来
                        else if (package.ThirdOrder == 1)
                        {
                            // ThirdOrder 1 appends data without any reply, while ThirdOrder 3
                            // appends and acknowledges with 8.
                            FilePackageManager.Instance.GetPackage(crc);
                            FilePackageManager.Instance.Write2Package(crc, package.Data);
						}else if (package.ThirdOrder == 3)  // 第二种数据
						{
                            var filePackage = FilePackageManager.Instance.GetPackage(crc);

                            FilePackageManager.Instance.Write2Package(crc, package.Data);
                            SendPicConfirm(client, 9, 2, 8, filePackage);
						}
                        else if (package.ThirdOrder == 2)  // 文件结束
						{ 
                            // Assumes an earlier header created a package for this CRC. The
                            // success flag is set before the reply, so the acknowledgement reports
                            // Recevie_bSucessful as true.
                            var filePackage = FilePackageManager.Instance.GetPackage(crc);
							filePackage.CreateFile();
							filePackage.Recevie_bSucessful = true;

							FilePackageManager.Instance.Write2Package(crc, package.Data);

                            SendPicConfirm(client, 9, 2, 9, filePackage);
                            // The package is removed from the manager after the reply. The local
                            // reference is still handed to onTransferFileEnd listeners.
                            FilePackageManager.Instance.RemovePackage(crc);

                     
							FileIOHelper.GetFileType(filePackage.File_name);
                            if (onTransferFileEnd != null)
							{
								onTransferFileEnd(filePackage);
							}
						}
						else if (package.ThirdOrder == 4) // 取消文件
						{ 
							// Cancellation drops the package and sends no acknowledgement.
							FilePackageManager.Instance.RemovePackage(crc);
                    
						}
						break;
                    }
			}
		}

        /// <summary>
        /// 确认连接
        /// </summary>
        /// <param name="client"></param>
        private void SendUserLogonConfirm(TcpClient client)
        {
            // Replies to a login with orders 1/1/1, a 4-byte zero OrderExData block and JSON that
            // reports toolVersion with bits 0 through 7 set through BitHelper.
            if (client == null)
                return;

            UniTcpPackage package = new UniTcpPackage();

            int toolVersion = 0;

            toolVersion = BitHelper.SetBitValue(toolVersion, 0, true);
            toolVersion = BitHelper.SetBitValue(toolVersion, 1, true);
            toolVersion = BitHelper.SetBitValue(toolVersion, 2, true);
            toolVersion = BitHelper.SetBitValue(toolVersion, 3, true);
            toolVersion = BitHelper.SetBitValue(toolVersion, 4, true);
            toolVersion = BitHelper.SetBitValue(toolVersion, 5, true);

            toolVersion = BitHelper.SetBitValue(toolVersion, 6, true);

            toolVersion = BitHelper.SetBitValue(toolVersion, 7, true);

            JObject jObject = new JObject();
            jObject["VersionName"] = string.Empty;
            jObject["VersionType"] = 0;
            jObject["PPTShellType"] = 0;
            jObject["toolVersion"] = toolVersion;


            package.FirstOrder = 1;
            package.SecondOrder = 1;
            package.ThirdOrder = 1;


            byte[] jsonData = System.Text.Encoding.UTF8.GetBytes(jObject.ToString());
            byte[] orderExData = { 0, 0, 0, 0 }; //具体意义查看手机端的服务端文档
            package.OrderExData = orderExData;
            package.JsonData = jsonData;

            byte[] postData = package.Serialize();
            NetworkStream networkStream = client.GetStream();
            // The write is synchronous and blocks the caller. If the stream cannot be written, it
            // is closed and nothing is sent.
            if (networkStream.CanWrite)
            {
                networkStream.Write(postData, 0, postData.Length);
                networkStream.Flush();
            }
            else
            {
                networkStream.Close();
            }
        }

        /// <summary>
        /// Acknowledges a transfer step by echoing the package's current state as JSON, with
        /// File_isExist always 2. No OrderExData is set, so Serialize places the JSON directly
        /// after the order fields.
        /// </summary>
        private void SendPicConfirm(TcpClient client, int firstOrder, int secondOrder, int thirdOrder, FilePackage filePackage)
        {
            if (client == null)
                return;


            UniTcpPackage package = new UniTcpPackage();

            JObject jObject = new JObject();
            int isExist = 2;
            jObject["File_isExist"] = Convert.ToInt64(isExist);
            jObject["File_CRC"] = filePackage.File_CRC;
            jObject["Start_Pos"] = filePackage.Start_Pos;
            jObject["Receive_Pos"] = filePackage.Receive_Pos;
            jObject["File_name"] = filePackage.File_name;
            jObject["task_id"] = filePackage.Task_id;
            jObject["File_Size"] = filePackage.File_Size;
            jObject["Transfer_Type"] = filePackage.Transfer_Type;
            jObject["Recevie_bSucessful"] = filePackage.Recevie_bSucessful;
            byte[] jsonData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(jObject));
            // BitHelper.AddBytes is called with count 2 and value 0x00 on the JSON bytes before
            // they become the packet body.
            jsonData = BitHelper.AddBytes(jsonData, 2, 0x00);
            package.FirstOrder = firstOrder;
            package.SecondOrder = secondOrder;
            package.ThirdOrder = thirdOrder;


            package.OrderExData = null;
            package.JsonData = jsonData;


            byte[] postData = package.Serialize();

            NetworkStream networkStream = client.GetStream();

            if (networkStream.CanWrite)
            {
                networkStream.Write(postData, 0, postData.Length);
            }
            else
            {
                networkStream.Close();
            }
        }


        /// <summary>
        /// 开始ppt
        /// </summary>
        /// <param name="client"></param>
        private void SendPPTBeginPlayMode(TcpClient client)
        {
            // Sends a header-only packet: with ThirdOrder 0 and no JSON, Serialize produces 12
            // bytes holding the length 12 and the orders 3 and 4.
            if (client == null)
                return;



            UniTcpPackage package = new UniTcpPackage();

            package.FirstOrder = 3;
            package.SecondOrder = 4;
            package.ThirdOrder = 0;
            package.OrderExData = null;
            package.JsonData = null;

            byte[] postData = package.Serialize();
            NetworkStream networkStream = client.GetStream();
            if (networkStream.CanWrite)
            {
                networkStream.Write(postData, 0, postData.Length);
                networkStream.Flush();
            }
            else
            {
                networkStream.Close();
            }
        }
	}
}
