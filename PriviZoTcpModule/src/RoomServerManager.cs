/*
 * Signs a presentation shell into a room server and keeps a framed protobuf TCP session with it.
 * GetServerVerificationInfo loads or creates a per-user machine key and signs in if no login is
 * stored. It then chains HTTPS calls for the shell ID, controller ID and connection info, and ends
 * in PPTShellRegister, which connects the socket and sends PREG. Outgoing messages are assembled
 * from CreateBufData, CreateCommonHeader and CreatePPTHeader into a CommonProtocol, then
 * length-prefixed by SerializeCommonProtocolData. Incoming frames are drained by
 * UpdateReceiveMessage, unframed in ParseReceiveData and routed by command ID in
 * ParseCommonProtocol. Registration flags, the heartbeat task, the sequence counter and the
 * fetched IDs are fields that both paths share, and Init must run before any socket call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Autofac;
using BestHTTP;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LordeMex;
using Network.Common;
using PriviZo.Network;
using PriviZo.Network.Login;
using PriviZo.TcpModule.ControllerStatusModule;
using ProtoBuf;
using UnityEngine;
using UnityEngine.Events;
using Task = LordeMex.Task;
using RegeditTool = PriviZo.MobileControl.RegeditTool;

namespace PriviZo.TcpModule
{
    /// <summary>
    /// All session state lives in instance fields. The HTTPS chain fills pptShellId, controllerId,
    /// connInfo and _loginData, and every later TCP message reads them, so the chain has to finish
    /// before registration can build a PREG.
    /// </summary>
    [Register(Singleton = true)]
    public class RoomServerManager : IRoomServerManager
    {
        /// <summary>
        /// Both the target of all three HTTPS steps and the host signed into each Authorization
        /// header. Changing it changes both at once.
        /// </summary>
        private string roomServerHost = "ppt-roommanager.example";
        private string serverUrl_Debug = "http://ppt-uploader.debug.example/#/?ppt_shell_id={0}";
        private string serverUrl = "http://ppt-uploader.example/#/?ppt_shell_id={0}";

        /// <summary>
        /// Filled by GetServerVerificationInfo from the registry or a freshly generated code.
        /// GetPPTShellID and GetControllerID send it as the machine_key JSON field.
        /// </summary>
        private string machine_key = ""; //计算机唯一ID

        public string Machine_Key
        {
            get { return machine_key; }
        }

        /// <summary>
        /// Set by OnPPTIDCallback. It is then used in the controller and connection URLs and as
        /// pptID in every header this class builds itself.
        /// </summary>
        private string pptShellId = string.Empty;
        /// <summary>
        /// Copied into every self-built header as controllerID. It only holds the real ID once
        /// OnControllerIDCallback has run.
        /// </summary>
        private string controllerId = string.Empty;
        /// <summary>
        /// Used as both pptShellType and controllerType in headers built from stored state. Replies
        /// built by PackHeadInfo take the controller type from the incoming message instead.
        /// </summary>
        private uint type = 2; //0:PC,1:Android,2:Ios

        /// <summary>
        /// Passed to onPPTShellRegisterSuccuss subscribers after a successful PREGRES, and reset to
        /// empty when registration fails.
        /// </summary>
        public string textForEncoding = string.Empty;

        /// <summary>
        /// PPTShell注册失败错误信息
        /// </summary>
        public string pptShellRegisterErrorMsg = string.Empty;

        /// <summary>
        /// Handle of the running SendHRT coroutine. ParsePREGRES replaces it, StopSendHRT stops it
        /// when set, and SendHRT detaches it while it waits on an unregistration.
        /// </summary>
        private Task _srtTask;

        public delegate void OnPPTShellRegisterSuccuss(string textForEncoding);

        public delegate void OnPPTShellUnRegisterSuccuss();

        /// <summary>
        /// serialized reports whether the incoming ControllerRegister parsed. Subscribers must
        /// check it before using controllerRegMsg.
        /// </summary>
        public delegate void OnControllerRegisterSuccess(bool serialized, ControllerRegister controllerRegMsg);

        public delegate void OnControllerDisconnect();

        public delegate void OnTransferDentryIdData(string dentryId);

        /// <summary>
        /// Raised only from ParsePREGRES, after result code 1 has set the registration flag.
        /// </summary>
        public event OnPPTShellRegisterSuccuss onPPTShellRegisterSuccuss;
        /// <summary>
        /// Raised from ParsePUNREGRES once the unregistration result has cleared the registration
        /// flag, right after the heartbeat is stopped.
        /// </summary>
        public event OnPPTShellUnRegisterSuccuss onPPTShellUnRegisterSuccuss;
        public event OnControllerRegisterSuccess onControllerRegisterSuccess;
        /// <summary>
        /// Raised only from ParseControllerStatusCode. ControllerDisconnect and PCDisConnectNet
        /// clear the flag without raising it.
        /// </summary>
        public event OnControllerDisconnect onControllerDisconnect;
        public event OnTransferDentryIdData onTransferDentryIdData;
        /// <summary>
        /// Plain delegate field rather than an event. It is invoked with the decoded download after
        /// all three file replies have been sent.
        /// </summary>
        public UnityAction<PPTShellCSFileDownload> OnReceiverTransferData;

        /// <summary>
        /// Set by registration result code 1 and cleared by failure codes, unregistration code 1
        /// and PCDisConnectNet. It guards PPTShellRegister and PPTShellUnRegister and keeps the
        /// SendHRT loop running.
        /// </summary>
        private bool isPPTShellRegister;

        public bool IsPPTShellRegister
        {
            get { return isPPTShellRegister; }
        }

        /// <summary>
        /// Becomes true only when a CREG parses. Status code 1, PCDisConnectNet and
        /// ControllerDisconnect clear it.
        /// </summary>
        private bool isConnectController;

        public bool IsConnectController
        {
            get { return isConnectController; }
        }

        private bool isReceiverHRTAck; //是否收到HRT_ACK消息
        private bool isHRT; //计时器发送没有发送HRT标志位

        /// <summary>
        /// Being a uint starting at 0, it wraps back to 0 after 4294967295 headers have been built.
        /// </summary>
        private uint msgSeqID; //消息序列号递增

        private IPAddress ip;

        /// <summary>
        /// Stays null until OnConnectionInfoCallback. PPTShellRegister refuses to run while it is
        /// null, and the PREG payload reads its secureCode.
        /// </summary>
        private RoomConnectionInfo connInfo;
        /// <summary>
        /// Created by Init and disposed by Dispose. Every send goes through AsynSend, and received
        /// frames wait in its MessageQueue until UpdateReceiveMessage drains them.
        /// </summary>
        private SocketClient socketClient;

        /// <summary>
        /// Null until OnLoginSuccess. Its credentials, token and mac_key fill the PREG and CREG
        /// payloads, and every HTTPS Authorization header is signed with it.
        /// </summary>
        private LoginData _loginData;

        public LoginData LoginData
        {
            get { return _loginData; }
        }

        /// <summary>
        /// Creates nothing. The socket exists only after Init.
        /// </summary>
        public RoomServerManager()
        {
        }

        /// <summary>
        /// Any socket use before this call, such as PPTShellRegister or SendData, finds
        /// socketClient null. A second call replaces the client.
        /// </summary>
        public void Init()
        {
            socketClient = new SocketClient();
        }

        /// <summary>
        /// Sends PUNREG before disposing the socket, so the server drops this shell right away.
        /// </summary>
        public void Dispose()
        {
            // Makes Dispose a no-op when Init never ran.
            if (socketClient == null)
                return;
            var headInfo = new SendDataHeaderInfo();
            headInfo.command = RoomServerCommand.PUNREG;
            headInfo.pptID = pptShellId;
            headInfo.pptShellType = type;
            headInfo.controllerID = controllerId;
            headInfo.controllerType = type;
            // The unregistration is queued on the socket before Dispose closes it.
            SendData(headInfo);
            socketClient.Dispose();
        }

        /// <summary>
        /// Entry point of the whole chain. SendHRT also calls it again after a confirmed
        /// unregistration, so it has to work with _loginData already set; that case takes the else
        /// branch.
        /// </summary>
        public void GetServerVerificationInfo()
        {
            Debug.Log("## RoomServerManager Start");
            // The machine key persists per user in the registry. A 64-character code is generated
            // and stored only when none exists, so the shell ID stays stable across runs.
            machine_key = RegeditTool.GetRegisterValue(@"SOFTWARE\DefaultCompany\3DPPT", "Machine_Key",
                RegeditTool.RegistryKeyRoot.CurrentUser);
            if (string.IsNullOrEmpty(machine_key))
            {
                machine_key = MathMethods.GenerateCheckCode(64);
                RegeditTool.CreateRegisterKey("Machine_Key", machine_key, @"SOFTWARE\DefaultCompany\3DPPT",
                    RegeditTool.RegistryKeyRoot.CurrentUser);
            }

            // The first run signs in and continues from OnLoginSuccess. Later runs reuse the
            // stored login and go straight to the ID requests.
            if (_loginData == null)
            {
                // The handler is added on every pass through this branch and never removed in this
                // class.
                LoginModule.Instance.onLoginFailed += OnLoginFailed;
                Debug.Log("## RoomServerManager Start Login demo.user@mail.example");
                // OnLoginSuccess resumes the chain. On failure only OnLoginFailed runs, so the
                // chain stops there.
                LoginModule.Instance.CLoginS("demo.user@mail.example@org_esp_app_prod", "YOUR_PASSWORD", "org_esp_app_prod",
                    OnLoginSuccess);
            }
            else
            {
                GetPCPlatformVerificationInfo(machine_key);
            }
        }

        /// <summary>
        /// Continuation of the first-run login in GetServerVerificationInfo.
        /// </summary>
        private void OnLoginSuccess(LoginData loginData)
        {
            Debug.Log("## Uni Output ## cls:RoomServerManager func:GetServerVerificationInfo info: Login Success !! ");
            // Must be stored before the chain starts, because GetPPTShellID signs its header with
            // _loginData.
            this._loginData = loginData;
            GetPCPlatformVerificationInfo(machine_key);
        }

        /// <summary>
        /// Only logs the response body. No retry is made and the HTTPS chain does not continue.
        /// </summary>
        private void OnLoginFailed(HTTPRequest request, params object[] args)
        {
            Debug.Log(
                "## Uni Output ## --------------------------------------------------------------------------------");
            Debug.LogError(request.Response.DataAsText);
        }

        //调用roomserver获取 平台验证信息
        private void GetPCPlatformVerificationInfo(string pc_machine_key)
        {
            // Runs a fixed chain of HTTPS calls: shell ID, then controller ID, then connection
            // info, then TCP registration. Each callback starts the next step.
            GetPPTShellID(pc_machine_key);
        }


        /// <summary>
        /// 获取PPTShellID
        /// </summary>
        /// <param name="machine_key"></param>
        private void GetPPTShellID(string machine_key)
        {
            // The doubled braces yield literal braces, so a key abc gives the body
            // {"machine_key":"abc"}.
            var data = string.Format("{{\"machine_key\":\"{0}\"}}", machine_key);
            // The same string serves as request path and signed path, so the two cannot drift
            // apart.
            string url = "/v0.1/c/pptshells";
            var conn = new NetworkRequest(roomServerHost, url, OnPPTIDCallback, HTTPMethods.Post);
            conn.data = data;
            conn.scheme = "https://";
            conn.Headers.Add("orgname", "ORG_ESP_APP_PROD");
            // The Authorization header is signed over the method, path and host. It has to match
            // the request exactly, which is why each call builds its own header.
            var authorization = LoginModule.Instance.GetLoginSHeader(_loginData, HTTPMethods.Post, url, roomServerHost);
            conn.Headers.Add("Authorization", authorization);
            conn.Connect();
        }

        private void OnPPTIDCallback(HTTPRequest request, params object[] args)
        {
            //解析pptShellId
            JToken jdata = JToken.Parse(request.Response.DataAsText);
            // Throws if the response lacks ppt_shell_id. No error branch exists, so the chain
            // simply stops.
            pptShellId = jdata["ppt_shell_id"].ToString();
            // Publishes the shell ID to ConnectMobileMgr before the chain moves on.
            ConnectMobileMgr.Instance.UrlServerStrng = pptShellId;
            GetControllerID(machine_key, pptShellId);
        }

        /// <summary>
        /// 获取ControllerId
        /// </summary>
        /// <param name="machine_key"></param>
        /// <param name="pptShellId"></param>
        private void GetControllerID(string machine_key, string pptShellId)
        {
            // controllerId briefly holds the request path. OnControllerIDCallback overwrites it
            // with the real ID.
            controllerId = string.Format("/v0.1/c/pptshells/{0}/controller", pptShellId);
            // Same JSON body shape as the shell ID request.
            var data = string.Format("{{\"machine_key\":\"{0}\"}}", machine_key);
            // The path stored in controllerId is both the request path here and the path signed
            // two lines below.
            var conn = new NetworkRequest(roomServerHost, controllerId, OnControllerIDCallback, HTTPMethods.Post);
            conn.data = data;
            conn.Headers.Add("orgname", "ORG_ESP_APP_PROD");
            conn.scheme = "https://";
            var authorization =
                LoginModule.Instance.GetLoginSHeader(_loginData, HTTPMethods.Post, controllerId, roomServerHost);
            conn.Headers.Add("Authorization", authorization);
            conn.Connect();
        }

        /// <summary>
        /// Second step of the chain. A missing controller_id stops it here, as in the shell ID
        /// step.
        /// </summary>
        private void OnControllerIDCallback(HTTPRequest request, params object[] args)
        {
            JsonData jresponse = LitJson.JsonMapper.ToObject(request.Response.DataAsText);
            controllerId = jresponse["controller_id"].ToString();
            GetConnectionInfo(pptShellId);
        }


        /// <summary>
        /// 获取连接房间信息
        /// </summary>
        /// <param name="pptShellId"></param>
        private void GetConnectionInfo(string pptShellId)
        {
            var url = string.Format("/v0.1/c/pptshells/{0}/connection", pptShellId);
            // No method is passed here while the header below is signed for GET, so this request
            // relies on NetworkRequest's default method.
            var conn = new NetworkRequest(roomServerHost, url, OnConnectionInfoCallback);
            var authorization =
                LoginModule.Instance.GetLoginSHeader(_loginData, HTTPMethods.Get, url, roomServerHost);
            conn.Headers.Add("Authorization", authorization);
            conn.Headers.Add("orgname", "ORG_ESP_APP_PROD");
            conn.scheme = "https://";
            conn.Connect();
        }

        /// <summary>
        /// Last HTTPS step. It stores where the TCP session should go and starts registration
        /// immediately.
        /// </summary>
        private void OnConnectionInfoCallback(HTTPRequest request, params object[] args)
        {
            JToken jdata = JToken.Parse(request.Response.DataAsText);
            // A fresh object replaces any earlier connection info, so a restarted chain always
            // registers against the latest answer.
            connInfo = new RoomConnectionInfo();
            connInfo.domain = jdata["domain"].ToString();
            connInfo.ip = jdata["ip"].ToString();
            connInfo.port = jdata["port"].ToString();
            connInfo.secureCode = jdata["secure_code"].ToString();
            // Skipped by the guard in PPTShellRegister when the shell is still registered.
            PPTShellRegister();
        }

        #region Room Server 连接管理

        /// <summary>
        /// Can also be called directly, but it does nothing until the HTTPS chain has stored
        /// connInfo.
        /// </summary>
        public void PPTShellRegister()
        {
            // Registration needs the connection info from OnConnectionInfoCallback and is skipped
            // once registered. This keeps repeated calls from opening a second connection.
            if (connInfo == null || isPPTShellRegister == true)
                return;
            //注册连接回调函数，执行发送注册信息
            socketClient.connectCompleteCallback = delegate()
            {
                var headInfo = new SendDataHeaderInfo();
                headInfo.command = RoomServerCommand.PREG;
                headInfo.pptID = pptShellId;
                headInfo.pptShellType = type;
                headInfo.controllerID = controllerId;
                headInfo.controllerType = type;
                SendData(headInfo);
            };
            socketClient.AsynConnect(connInfo);
        }

        /// <summary>
        /// Sending PUNREG does not change the flag. Only a PUNREGRES with code 1 clears it.
        /// </summary>
        public void PPTShellUnRegister()
        {
            if (isPPTShellRegister == true)
            {
                var headInfo = new SendDataHeaderInfo();
                headInfo.command = RoomServerCommand.PUNREG;
                headInfo.pptID = pptShellId;
                headInfo.pptShellType = type;
                headInfo.controllerID = controllerId;
                headInfo.controllerType = type;
                SendData(headInfo);
            }
        }

        /// <summary>
        /// Replies are built on a new CommonProtocol derived from headerInfo, which ParseCTSF
        /// passes as a PTSF header. CreateBufData therefore yields 0x0031, and CreateCommonHeader
        /// gives PTSF a SeqId from the local counter. The download result sent by
        /// OnDownloadFileComplete carries that 0x0031 as its CommandId.
        /// </summary>
        public void PPTShellReceiverTransferData(CommonProtocol commProto, SendDataHeaderInfo headerInfo,
            PPTShellCSFileDownload pptShellCSFileDownload)
        {
            // A null download means the inner payload did not parse. Nothing beyond the CTSFACK
            // already sent by ParseCTSF goes back.
            if (pptShellCSFileDownload == null)
            {
                return;
            }

            // CreateBufData always assigns commandID, so this initial 0 is never used.
            uint commandID = 0;
            var commonProto = new CommonProtocol();
            // Only the command ID from CreateBufData is used here. Its payload is discarded.
            CreateBufData(headerInfo, out commandID);
            commonProto.CommHeader = CreateCommonHeader(headerInfo, commandID);
            commonProto.PPTHeader = CreatePPTHeader(headerInfo);
            var fileExtension = Path.GetExtension(pptShellCSFileDownload.FileName);
            if (!string.IsNullOrEmpty(fileExtension))
            {
                fileExtension = fileExtension.Replace(".", string.Empty);
            }

            // All replies are sent before subscribers see the download.
            OnDownloadFileComplete(commonProto, pptShellCSFileDownload);

            if (this.OnReceiverTransferData != null)
            {
                OnReceiverTransferData(pptShellCSFileDownload);
            }
        }

        /// <summary>
        /// Sends three messages in order: the download result, a CTSFACK, then the file
        /// confirmation. The confirmation reuses commProto with its Data replaced.
        /// </summary>
        public void OnDownloadFileComplete(CommonProtocol commProto, PPTShellCSFileDownload pptShellCSFileDownload)
        {
            // This replaces commProto.Data and sends the protocol with its headers unchanged.
            SendCsDownloadResult(commProto, pptShellCSFileDownload);
            // PackHeadInfo reads only the headers, which the previous step left intact, so the ack
            // takes the same IDs and SeqId.
            SendDataHeaderInfo headInfo = PackHeadInfo(RoomServerCommand.CTSFACK, 2, 1, commProto);
            SendActMsg(headInfo);
            // SendCSfileConfirm only builds the package bytes. The send happens three lines below.
            byte[] data = SendCSfileConfirm(commProto, pptShellCSFileDownload);
            commProto.Data = CreatePPTShellTransfer(data);
            byte[] byteArr = SerializeCommonProtocolData(commProto);
            // Sent straight through AsynSend with the headers from PPTShellReceiverTransferData.
            // The confirmation therefore shares its command ID and SeqId with the download result.
            socketClient.AsynSend(byteArr);
            Debug.Log("## Uni Output ## cls:RoomServerManager func:ParseReceiveData info: Send Act Msg !! ");
        }

        /// <summary>
        /// Exists so that every ack logs the same line before going out through SendData.
        /// </summary>
        private void SendActMsg(SendDataHeaderInfo headerInfo)
        {
            Debug.Log("## Uni Output ## cls:RoomServerManager func:ParseReceiveData info: Send Act Msg !! ");
            SendData(headerInfo);
        }

        /// <summary>
        /// Builds a reply header from a received message. The IDs and controller type come from
        /// that message's PPT header, not from the fields filled by the HTTPS chain.
        /// </summary>
        private SendDataHeaderInfo PackHeadInfo(RoomServerCommand serverCmd, uint pptShellType, Int32 data,
            CommonProtocol commonProtocol)
        {
            var headInfo = new SendDataHeaderInfo();
            headInfo.command = serverCmd;
            headInfo.pptID = commonProtocol.PPTHeader.PPTShellId;
            headInfo.pptShellType = pptShellType;
            headInfo.controllerID = commonProtocol.PPTHeader.ControllerId;
            headInfo.controllerType = commonProtocol.PPTHeader.ControllerType;
            // The Int32 becomes 4 bytes in machine byte order. CTSFACK reads them back with
            // ToUInt32 to get the error code, e.g. 1 gives ErrorCode 1.
            headInfo.dataContent = BitConverter.GetBytes(data);
            // The reply takes the incoming message's SeqId, which CreateCommonHeader echoes for
            // ack-type commands.
            headInfo.msgSeqID = commonProtocol.CommHeader.SeqId;
            return headInfo;
        }

        /// <summary>
        /// Mutates and returns the same object it receives. After this call the caller's received
        /// message carries the new headers and data.
        /// </summary>
        private CommonProtocol PackCommonProtocol(byte[] data, CommonProtocol commonProtocol,
            SendDataHeaderInfo headInfo)
        {
            uint commandID = 0;
            // Called only for its command ID. The payload it returns is dropped because data
            // replaces it.
            CreateBufData(headInfo, out commandID);
            commonProtocol.CommHeader = CreateCommonHeader(headInfo, commandID);
            commonProtocol.PPTHeader = CreatePPTHeader(headInfo);
            commonProtocol.Data = data;
            return commonProtocol;
        }

        /// <summary>
        /// Frames the message with the 4-byte length prefix and queues it on the socket.
        /// </summary>
        private void SendCommonProtobufMsg(CommonProtocol commonProtocol)
        {
            var byteArr = SerializeCommonProtocolData(commonProtocol);
            socketClient.AsynSend(byteArr);
        }

        /// <summary>
        /// Runs as a coroutine while registered. Every 60 s it sends HRT and waits 3 s for HRT_ACK.
        /// With no ack it unregisters, waits 3 s more, and if that unregistration took effect it
        /// restarts the whole sign-in chain.
        /// </summary>
        IEnumerator SendHRT()
        {
            while (isPPTShellRegister)
            {
                // Waits before the first send. The first heartbeat goes out 60 s after PREGRES
                // started the task, and with acks arriving each later one follows 63 s after the
                // previous, 60 plus the 3 s ack wait.
                yield return new WaitForSeconds(60f);
                // Checked before each send, so no heartbeat is sent while the server check fails.
                bool isNetConnected = NetworkConnTest.CheckServeStatus();
                // With the network down the task stops itself. continue then re-checks the loop
                // flag, which is still true.
                if (!isNetConnected)
                {
                    StopSendHRT();
                    continue;
                }
                // Uses the stored IDs, unlike ack replies, which copy IDs from the peer's message.
                var headerInfo = new SendDataHeaderInfo();
                headerInfo.command = RoomServerCommand.HRT;
                headerInfo.pptID = pptShellId;
                headerInfo.pptShellType = type;
                headerInfo.controllerID = controllerId;
                headerInfo.controllerType = type;
                SendData(headerInfo);

                yield return new WaitForSeconds(3f);

                // ParseHRT_ACK sets this flag. Clearing it here means each heartbeat needs a fresh
                // ack.
                if (isReceiverHRTAck == true)
                {
                    isReceiverHRTAck = false;
                    continue;
                }

                // Detach this task so that a PUNREGRES arriving during the wait does not stop it.
                var hrtTask = _srtTask;
                _srtTask = null;
                PPTShellUnRegister();
                yield return new WaitForSeconds(3f);
                // Only re-authenticates when the server confirmed the unregistration (PUNREGRES
                // code 1). Otherwise the loop goes on with the next heartbeat.
                if (isPPTShellRegister == false)
                {
                    // With _loginData set, this skips the sign-in and re-runs the HTTPS chain, and
                    // PPTShellRegister proceeds because the flag is false. The while check then
                    // ends this coroutine, and a later successful PREGRES starts a new one.
                    GetServerVerificationInfo();
                }
                else
                {
                    _srtTask = hrtTask;
                }
            }
        }

        /// <summary>
        /// _srtTask is not cleared, so a later call stops the same task again.
        /// </summary>
        public void StopSendHRT()
        {
            if (_srtTask != null)
            {
                _srtTask.Stop();
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public void SendData(SendDataHeaderInfo headerInfo)
        {
            byte[] byteArr = CreateSendDataContent(headerInfo);
            socketClient.AsynSend(byteArr);
        }

        private static byte[] result = new Byte[1024];


        /// <summary>
        /// 生成发送数据内容
        /// </summary>
        /// <param name="headerInfo"></param>
        /// <returns></returns>
        private byte[] CreateSendDataContent(SendDataHeaderInfo headerInfo)
        {
            if (headerInfo == null)
                return null;
            uint commandID;
            var commonProto = new CommonProtocol();
            // This has to run before CreateCommonHeader, because the command ID it outputs goes
            // into the common header.
            commonProto.Data = CreateBufData(headerInfo, out commandID);
            commonProto.CommHeader = CreateCommonHeader(headerInfo, commandID);
            commonProto.PPTHeader = CreatePPTHeader(headerInfo);

            return SerializeCommonProtocolData(commonProto);
        }

        private byte[] SerializeCommonProtocolData(CommonProtocol commonProtocol)
        {
            if (commonProtocol == null)
                return null;
            var data = ProtobufHelper.Serialize(commonProtocol);
            var length = Int2Bytes(data.Length);
            // The frame is a 4-byte big-endian length followed by the protobuf body, e.g. a
            // 300-byte body gets the prefix 00 00 01 2C. The length counts only the body and never
            // the prefix itself.
            byte[] msg = new byte[4 + data.Length];
            // Int2Bytes always returns 4 bytes, so the copy offset 4 - 4 is 0 and the prefix fills
            // bytes 0 to 3.
            if (length != null)
            {
                length.CopyTo(msg, 4 - length.Length);
            }

            if (data != null)
            {
                data.CopyTo(msg, 4);
            }

            return msg;
        }

        /// <summary>
        /// 创建数据包头
        /// </summary>
        /// <returns></returns>
        private CommonProtocol.PPTCommonHeader CreatePPTHeader(SendDataHeaderInfo headerInfo)
        {
            var protoHeader = new CommonProtocol.PPTCommonHeader();
            protoHeader.PPTShellId = headerInfo.pptID;
            // This is always 2, whatever pptShellType the header info carries.
            protoHeader.PPTShellType = 2; //0:Browser,1:Android,2:IOS
            protoHeader.ControllerId = headerInfo.controllerID;
            protoHeader.ControllerType = headerInfo.controllerType; //0:Browser,1:Android,2:IOS
            return protoHeader;
        }

        /// <summary>
        /// Nests the bytes as PPTShellTransfer{Encrypt 1, EventId 0, PPTShellData =
        /// TransferData{Data}}. IsProtoData is left unset, unlike the overload below, which marks
        /// the payload as protobuf.
        /// </summary>
        private byte[] CreatePPTShellTransfer(byte[] data)
        {
            var pptShellTransfer = new PPTShellTransfer();
            pptShellTransfer.Encrypt = 1;
            pptShellTransfer.EventId = 0;
            pptShellTransfer.PPTShellData = CreateTransData(data);
            return ProtobufHelper.Serialize(pptShellTransfer);
        }

        /// <summary>
        /// Nests PPTShellTransfer around TransferData{IsProtoData 1}, which in turn holds a
        /// PPTShellCSFileTransfer carrying commandID and a serialized PPTShellCSFileResult.
        /// </summary>
        private byte[] CreatePPTShellTransfer(uint commandID, PPTShellCSFileDownload downloadFile)
        {
            var pptShellTransfer = new PPTShellTransfer();
            pptShellTransfer.Encrypt = 1;
            pptShellTransfer.EventId = 0;
            pptShellTransfer.PPTShellData = CreateTransData(commandID, downloadFile);
            return ProtobufHelper.Serialize(pptShellTransfer);
        }

        /// <summary>
        /// The command ID passed in is copied unchanged into the file-transfer wrapper.
        /// </summary>
        private byte[] CreatePPTCsFileDownload(uint commandID, PPTShellCSFileDownload downloadFile)
        {
            var pptShellFileTransfer = new PPTShellCSFileTransfer();
            pptShellFileTransfer.CommandId = commandID;
            pptShellFileTransfer.ProtoData = CreateCSFileDownloadResult(downloadFile);
            return ProtobufHelper.Serialize(pptShellFileTransfer);
        }

        private byte[] CreateTransData(byte[] data)
        {
            var transData = new TransferData();
            transData.Data = data;
            return ProtobufHelper.Serialize(transData);
        }

        /// <summary>
        /// IsProtoData 1 is the flag ParseCTSF tests to choose the file-transfer path instead of
        /// the plain package parser.
        /// </summary>
        private byte[] CreateTransData(uint commandID, PPTShellCSFileDownload downloadFile)
        {
            var transData = new TransferData();
            transData.IsProtoData = 1;
            transData.Data = CreatePPTCsFileDownload(commandID, downloadFile);
            return ProtobufHelper.Serialize(transData);
        }

        /// <summary>
        /// Copies six fields into a new message, and FileName is not among them.
        /// </summary>
        private byte[] CreateCSFileDownloadData(PPTShellCSFileDownload downloadFile)
        {
            var csDownload = new PPTShellCSFileDownload();
            csDownload.FileType = downloadFile.FileType;
            csDownload.FileCrc = downloadFile.FileCrc;
            csDownload.DentryID = downloadFile.DentryID;
            csDownload.FileSize = downloadFile.FileSize;
            csDownload.FileID = downloadFile.FileID;
            csDownload.RandomID = downloadFile.RandomID;
            return ProtobufHelper.Serialize(csDownload);
        }

        /// <summary>
        /// Only RandomID is carried back, so the result can be matched to the download request it
        /// answers.
        /// </summary>
        private byte[] CreateCSFileDownloadResult(PPTShellCSFileDownload downloadFile)
        {
            var csDownload = new PPTShellCSFileResult();
            csDownload.RandomID = downloadFile.RandomID;
            csDownload.Result = 0;
            return ProtobufHelper.Serialize(csDownload);
        }

        /// <summary>
        /// 创建发送数据包包头
        /// </summary>
        /// <param name="headerInfo"></param>
        /// <param name="commandID"></param>
        /// <returns></returns>
        private CommonProtocol.CommonHeader CreateCommonHeader(SendDataHeaderInfo headerInfo, uint commandID)
        {
            var packageHeader = new CommonProtocol.CommonHeader();
            packageHeader.CommandId = commandID;
            packageHeader.Version = 3;
            packageHeader.FromUid = "";
            packageHeader.BizType = 0;

            // Requests the shell starts use the local counter. Acks and forwarded transfers echo
            // the sequence ID of the message they answer, so the server can pair them.
            switch (headerInfo.command)
            {
                case RoomServerCommand.CREG:
                case RoomServerCommand.CREGRES:
                case RoomServerCommand.CUNREG:
                case RoomServerCommand.CUNREGRES:
                case RoomServerCommand.PREG:
                case RoomServerCommand.PREGRES:
                case RoomServerCommand.PUNREG:
                case RoomServerCommand.PUNREGRES:
                case RoomServerCommand.CTBC:
                case RoomServerCommand.PTSF:
                case RoomServerCommand.PTBC:
                case RoomServerCommand.CST:
                case RoomServerCommand.PST:
                case RoomServerCommand.HRT:
                    packageHeader.SeqId = msgSeqID;
                    break;
                case RoomServerCommand.CTSF:
                case RoomServerCommand.CTSFACK:
                case RoomServerCommand.PTSFACK:
                case RoomServerCommand.HRT_ACK:
                    packageHeader.SeqId = headerInfo.msgSeqID;
                    break;
                // Commands in neither list leave SeqId unset, but the counter still advances
                // below.
                default:
                    break;
            }

            // The counter advances on every header built, including the reply commands that take
            // the peer's SeqId. Because of this, outgoing sequence numbers are not contiguous per
            // command.
            msgSeqID++;
            return packageHeader;
        }

        /// <summary>
        /// 创建发送数据包数据描述数据
        /// </summary>
        /// <param name="headerInfo"></param>
        /// <returns></returns>
        private byte[] CreateBufData(SendDataHeaderInfo headerInfo, out uint commandID)
        {
            var buf = new byte[0];
            // Commands that hit the default branch keep 0xff, which is the HRT command ID.
            commandID = 0xff;
            switch (headerInfo.command)
            {
                case RoomServerCommand.CREG:
                    Debug.Log("##DevA UnityLog## 发送--CREG");
                    // Unlike PREG, this sends an empty SecureCode and does not depend on connInfo.
                    var conRegister = new ControllerRegister();
                    conRegister.SecureCode = "";
                    conRegister.UserName = _loginData.username;
                    conRegister.Password = _loginData.password;
                    conRegister.AccessToken = _loginData.access_token;
                    conRegister.Nonce = MathMethods.GetNonce();
                    // Nonce and Mac belong together. The Mac is computed over this same Nonce, the
                    // UC host, the fixed token path and POST, keyed with mac_key.
                    conRegister.Mac = MathMethods.EncryptMac(_loginData.mac_key,
                        LoginModule.Instance.GetUCHost(), "/v0.93/tokens",
                        conRegister.Nonce,
                        "POST");
                    buf = ProtobufHelper.Serialize(conRegister);
                    commandID = 0x0010;
                    break;
                case RoomServerCommand.CREGRES:
                    Debug.Log("##DevA UnityLog## 发送--CREGRES");
                    var conRegisterRes = new ControllerRegisterResult();
                    // Always reports result 1. Nothing in the received CREG affects it.
                    conRegisterRes.ResultCode = 0x01;
                    buf = ProtobufHelper.Serialize(conRegisterRes);
                    commandID = 0x0011;
                    break;
                case RoomServerCommand.CUNREG:
                    commandID = 0x0012;
                    break;
                case RoomServerCommand.CUNREGRES:
                    commandID = 0x0013;
                    break;
                case RoomServerCommand.PREG:
                    Debug.Log("##DevA UnityLog## 发送--PREG");
                    var pptRegister = new PPTShellRegister();
                    // Reading connInfo here relies on PPTShellRegister having refused to run while
                    // it was null.
                    pptRegister.SecureCode = connInfo.secureCode;
                    pptRegister.UserName = _loginData.username;
                    pptRegister.Password = _loginData.password;
                    pptRegister.AccessToken = _loginData.access_token;
                    pptRegister.Nonce = MathMethods.GetNonce();
                    pptRegister.Mac = MathMethods.EncryptMac(_loginData.mac_key,
                        LoginModule.Instance.GetUCHost(), "/v0.93/tokens",
                        pptRegister.Nonce,
                        "POST");
                    buf = ProtobufHelper.Serialize(pptRegister);
                    commandID = 0x0020;
                    break;
                case RoomServerCommand.PREGRES:
                    commandID = 0x0021;
                    break;
                case RoomServerCommand.PUNREG:
                    commandID = 0x0022;
                    break;
                case RoomServerCommand.PUNREGRES:
                    commandID = 0x0023;
                    break;
                case RoomServerCommand.CTSF:
                    var ctsf = new ControllerTransfer();
                    ctsf.Encrypt = 1;
                    // The controller transfer wraps dataContent as it is, with EventId 1, whereas
                    // PPTShellTransfer uses EventId 0.
                    ctsf.Data = headerInfo.dataContent;
                    ctsf.EventId = 1;
                    buf = ProtobufHelper.Serialize(ctsf);
                    commandID = 0x0030;
                    break;
                case RoomServerCommand.CTBC:
                    commandID = 0x0131;
                    break;
                case RoomServerCommand.CTSFACK:
                    Debug.Log("##DevA UnityLog## 发送--CTSFACK");
                    var ctsfack = new ControllerTransferAck();
                    // dataContent must hold at least 4 bytes, or ToUInt32 throws. PackHeadInfo
                    // always fills it from an Int32.
                    ctsfack.ErrorCode = BitConverter.ToUInt32(headerInfo.dataContent, 0);
                    buf = ProtobufHelper.Serialize(ctsfack);
                    // Only CTSFACK reads dataContent. Its value goes into ErrorCode.
                    commandID = 0x80000030;
                    break;
                case RoomServerCommand.PTSF:
                    commandID = 0x0031;
                    break;
                case RoomServerCommand.PTBC:
                    commandID = 0x0132;
                    break;
                case RoomServerCommand.PTSFACK:
                    commandID = 0x80000031;
                    break;
                case RoomServerCommand.CST:
                    commandID = 0x0050;
                    break;
                case RoomServerCommand.PST:
                    commandID = 0x0051;
                    break;
                case RoomServerCommand.HRT:
                    Debug.Log("##DevA UnityLog## 发送--HRT");
                    commandID = 0x00ff;
                    break;
                case RoomServerCommand.HRT_ACK:
                    Debug.Log("##DevA UnityLog## 发送--HRT_ACK");
                    // The inbound router matches this same value to reach ParseHRT_ACK.
                    commandID = 0x100000ff;
                    break;
                default:
                    break;
            }

            return buf;
        }

        #endregion

        #region 接收/解析房间信息

        /// <summary>
        /// Drains every queued message on the calling thread. It is meant to be polled each frame
        /// so that handlers run outside the socket thread.
        /// </summary>
        public void UpdateReceiveMessage()
        {
            if (socketClient != null && socketClient.MessageQueue != null)
            {
                while (socketClient.MessageQueue.Count > 0)
                {
                    // Messages are handled in arrival order. If a handler throws, the loop exits
                    // and the rest stay queued until the next call.
                    var message = socketClient.MessageQueue.Dequeue();
                    if (message != null)
                    {
                        ParseReceiveData(message.Data, message.Length);
                    }
                }
            }
        }

        private void ParseReceiveData(byte[] data, int dataLength)
        {
            Debug.Log("## Uni Output DevB ## cls;RoomServerManager func:ParseReceiveData info: Parse Received Data !! ");
            // Drops the 4-byte length prefix that SerializeCommonProtocolData writes. A dataLength
            // below 4 makes the array size negative and throws.
            var newData = new byte[dataLength - 4];
            Debug.Log("## Uni Output DevB ## cls;RoomServerManager func:ParseReceiveData info: Parse Data Len !! " +
                      dataLength);
            Buffer.BlockCopy(data, 4, newData, 0, dataLength - 4);
            CommonProtocol commonProtocol = null;
            Debug.Log(
                "## Uni Output DevB ## cls;RoomServerManager func:ParseReceiveData info: protoBuf data Len !! " +
                newData.Length);
            // Returns early only when deserialization failed and left no object. A false result
            // that still leaves an object falls through to ParseCommonProtocol.
            if (!DeSerialize(newData, out commonProtocol) && commonProtocol == null)
            {
                Debug.LogError(
                    "## Uni Output DevB ## cls: RoomServerManager func: ParseReceiveData info: DeSerialize CommonProtocol Failed !! ");
                return;
            }

            Debug.Log("## Uni Output DevB ## cls;RoomServerManager func:ParseReceiveData info: command ID " +
                      commonProtocol.CommHeader.CommandId);
            ParseCommonProtocol(commonProtocol);
        }

        /// <summary>
        /// Seven command IDs are handled. Anything else, including acks for the shell's own sends,
        /// is dropped without a log.
        /// </summary>
        private void ParseCommonProtocol(CommonProtocol commonProtocol)
        {
            switch (commonProtocol.CommHeader.CommandId)
            {
                case 0x10:
                    Debug.Log("##DevA UnityLog## 接收--CREG");
                    ParseCREG(commonProtocol);
                    break;
                case 0x21:
                    Debug.Log("##DevA UnityLog## 接收--PREGRES");
                    ParsePREGRES(commonProtocol);
                    break;
                case 0x23:
                    Debug.Log("##DevA UnityLog## 接收--PUNREGRES");
                    ParsePUNREGRES(commonProtocol);
                    break;
                case 0x30:
                    Debug.Log(
                        "## Uni Output ## cls:RoomServerManager func:ParseReceiveData info: Receive CTSF Msg !! ");
                    ParseCTSF(commonProtocol);
                    break;
                case 0x50:
                    Debug.Log("##DevA UnityLog## 接收--CST");
                    ParseCST(commonProtocol);
                    break;
                case 0xff:
                    Debug.Log("##DevA UnityLog## 接收--HRT");
                    ParseHRT(commonProtocol);
                    break;
                // This ID sits outside the ack pattern of the other commands, so it is matched
                // literally here and in CreateBufData.
                case 0x100000ff:
                    Debug.Log("##DevA UnityLog## 接收--HRT_ACK");
                    ParseHRT_ACK();
                    break;
                default:
                    break;
            }
        }

        private void ParseHRT_ACK()
        {
            isReceiverHRTAck = true;
        }

        /// <summary>
        /// Answers with an HRT_ACK that echoes the peer's SeqId through PackHeadInfo.
        /// </summary>
        private void ParseHRT(CommonProtocol commonProtocol)
        {
            var headInfo = PackHeadInfo(RoomServerCommand.HRT_ACK, 2, 1, commonProtocol);
            SendData(headInfo);
            isHRT = true;
        }

        private void ParseCST(CommonProtocol commonProtocol)
        {
            ControllerStatus status;
            if (DeSerialize(commonProtocol.Data, out status))
            {
                ParseControllerStatusCode(status.StatusCode);
            }
            else
            {
                Debug.LogError(
                    "##DevA UnityLog## Controller状态消息反序列化异常");
            }
        }

        /// <summary>
        /// The CTSFACK goes out as soon as the outer ControllerTransfer parses, before the inner
        /// payload is examined. A transfer whose inner data fails to parse is still acknowledged.
        /// </summary>
        private void ParseCTSF(CommonProtocol commonProtocol)
        {
            ControllerTransfer ctsf;
            if (DeSerialize(commonProtocol.Data, out ctsf))
            {
                SendDataHeaderInfo headInfo = PackHeadInfo(RoomServerCommand.CTSFACK, 2, 1, commonProtocol);
                SendActMsg(headInfo);

                // headInfo.msgSeqID holds the incoming SeqId, but CreateCommonHeader puts PTSF in
                // the counter group. Replies sent with this header therefore carry the local
                // counter instead.
                headInfo = PackHeadInfo(RoomServerCommand.PTSF, 2, 1, commonProtocol);
                Debug.Log(string.Format(
                    "## Uni Output ## cls:RoomServerManager func:ParseReceiveData info: seq ID {0} !! ",
                    headInfo.msgSeqID));
                TransferData transData;
                if (DeSerialize(ctsf.Data, out transData) && transData.Data != null)
                {
                    byte[] transDataBuffer = transData.Data;
                    if (transData.IsProtoData == 0)
                    {
                        // Plain packages (IsProtoData 0) go through the TCP package parser. Every
                        // parsed package is answered against this same message header.
                        UniTcpPackageManager.Instance.ParsePackage(transDataBuffer.Length, transDataBuffer,
                            delegate(UniTcpPackage u) { OnReceiveMsg(commonProtocol, headInfo, u); });
                    }
                    else
                    {
                        PPTShellCSFileTransfer pptCSFileTransfer;
                        // Three layers are unwrapped here: PPTShellCSFileTransfer, then its
                        // ProtoData as a PPTShellCSFileDownload.
                        if (DeSerialize(transDataBuffer, out pptCSFileTransfer))
                        {
                            if (pptCSFileTransfer.ProtoData != null)
                            {
                                PPTShellCSFileDownload pptShellCSFileDownload;
                                // A failed deserialize leaves a null download, and
                                // PPTShellReceiverTransferData ignores that.
                                DeSerialize(pptCSFileTransfer.ProtoData, out pptShellCSFileDownload);
                                PPTShellReceiverTransferData(commonProtocol, headInfo, pptShellCSFileDownload);
                            }
                        }
                        else
                        {
                            Debug.Log(
                                "## Uni Output ## cls:RoomServerManager func:PPTShellCSFileTransfer info: DeSerialize PPTShellCSFileTransfer Failed !! ");
                        }
                    }
                }
                else
                {
                    Debug.Log(
                        "## Uni Output ## cls:RoomServerManager func:ParseReceiveData info: DeSerialize TransferData Failed !! ");
                }
            }
            else
            {
                Debug.Log(
                    "## Uni Output ## cls:RoomServerManager func:ParseReceiveData info: DeSerialize ControllerTransfer Failed !! ");
            }
        }


        /// <summary>
        /// The stop and the event depend on the flag after the result code is applied, so result
        /// code 2 leaves both untouched.
        /// </summary>
        private void ParsePUNREGRES(CommonProtocol commonProtocol)
        {
            PPTShellUnRegisterResult pptShellUnRegReslt;
            if (DeSerialize(commonProtocol.Data, out pptShellUnRegReslt))
            {
                ParsePPTShellUnRegCode(pptShellUnRegReslt.ResultCode);
                // Also true when the shell was never registered, so a stray PUNREGRES with code 1
                // still raises the event.
                if (isPPTShellRegister == false)
                {
                    StopSendHRT();
                    if (onPPTShellUnRegisterSuccuss != null)
                    {
                        onPPTShellUnRegisterSuccuss();
                    }
                }
            }
            else
            {
                Debug.LogError(
                    "##DevA UnityLog## PPTShell注销消息反序列化异常");
            }
        }

        /// <summary>
        /// On success, the heartbeat restarts and subscribers are notified in that order. On a
        /// parse failure, only an error is logged and all state stays as it was.
        /// </summary>
        private void ParsePREGRES(CommonProtocol commonProtocol)
        {
            PPTShellRegisterResult pptShellRegReslt;
            if (DeSerialize(commonProtocol.Data, out pptShellRegReslt))
            {
                ParsePPTShellRegCode(pptShellRegReslt.ResultCode);
                if (isPPTShellRegister == true)
                {
                    StopSendHRT();
                    // Any earlier heartbeat task is stopped first, so that two loops never run at
                    // once after a re-registration.
                    _srtTask = Task.CreateTask(SendHRT());
                    if (onPPTShellRegisterSuccuss != null)
                    {
                        onPPTShellRegisterSuccuss(textForEncoding);
                    }
                }
                else
                {
                    // The else branch runs for every non-success code and for unknown codes.
                    // Unknown codes leave isPPTShellRegister as it was, which would then be false
                    // here only if it already was.
                    textForEncoding = string.Empty;
                    isPPTShellRegister = false;
                    return;
                }
            }
            else
            {
                Debug.LogError(
                    "##DevA UnityLog## PPTShell注册消息反序列化异常");
            }
        }

        /// <summary>
        /// Handles a controller's registration relayed through the server. The shell answers it
        /// itself with CREGRES.
        /// </summary>
        private void ParseCREG(CommonProtocol commonProtocol)
        {
            ControllerRegister controllerReg;
            var serialized = DeSerialize(commonProtocol.Data, out controllerReg);
            if (serialized)
            {
                // The CREGRES reply is sent only when the register message parsed, and the
                // controller is marked connected.
                SendDataHeaderInfo headInfo = PackHeadInfo(RoomServerCommand.CREGRES, 2, 1, commonProtocol);
                isConnectController = true;
                SendData(headInfo);
            }

            // Subscribers are told even when deserialization failed. In that case serialized is
            // false and controllerReg is null.
            if (onControllerRegisterSuccess != null)
            {
                onControllerRegisterSuccess(serialized, controllerReg);
            }
        }

        /// <summary>
        /// 解析Controller发送来的消息
        /// </summary>
        /// <param name="commonProtocol"></param>
        /// <param name="headerInfo"></param>
        /// <param name="p"></param>
        void OnReceiveMsg(CommonProtocol commonProtocol, SendDataHeaderInfo headerInfo, UniTcpPackage p)
        {
            if (p != null)
            {
                SocketHelper.FIRST_ORDER firstOrder = (SocketHelper.FIRST_ORDER) p.FirstOrder;
                switch (firstOrder)
                {
                    case SocketHelper.FIRST_ORDER.ACTION_USER:
                        // A logon gets two replies in turn: the init_status package, then the menu
                        // confirmation, which also sends the CTSFACK.
                        if (p.SecondOrder == ((int) SocketHelper.ACTION_USER_SECOND_ORDER.user_logon))
                        {
                            // 用户登录
                            SendUserLogonMsg(headerInfo, commonProtocol);
                            List<SubjectToolPackage> subjectToolList = new List<SubjectToolPackage>();
                            // The logon reply advertises a menu with tool 917 only. Starting the
                            // presentation adds 919.
                            subjectToolList.Add(new SubjectToolPackage(917, true));
                            SubjectToolGroup subjectToolGroup = new SubjectToolGroup("菜单", 99, subjectToolList);
                            // The package orders 3, 24 and 0 are passed through as they stand.
                            SendSubjectToolConfirm(commonProtocol, 3, 24, 0, subjectToolGroup.Seriliaze());
                        }
                        break;
                    case SocketHelper.FIRST_ORDER.ACTION_CONTROL:
                        // For to_tool the open_ppt package goes out first. SendSubjectToolConfirm
                        // then sends a CTSFACK and a menu with tools 917 and 919.
                        if (p.SecondOrder == ((int) SocketHelper.ACTION_CONTROL_SECOND_ORDER.to_tool))
                        {
                            // Start of PPT
                            SendPPTPlayMessage(headerInfo, commonProtocol);
                            List<SubjectToolPackage> subjectToolList = new List<SubjectToolPackage>();
                            subjectToolList.Add(new SubjectToolPackage(917, true));
                            subjectToolList.Add(new SubjectToolPackage(919, true));
                            SubjectToolGroup subjectToolGroup = new SubjectToolGroup("菜单", 99,
                                subjectToolList);
                            SendSubjectToolConfirm(commonProtocol, 3, 24, 0, subjectToolGroup.Seriliaze());
                        }
                        else if (p.SecondOrder == (int) SocketHelper.ACTION_CONTROL_SECOND_ORDER.send_mouse_data)
                        {
                            // Mouse data is handed to WirelessMousePackageManager as a UTF-8
                            // string, and no reply goes back to the controller.
                            string msg = System.Text.Encoding.UTF8.GetString(p.JsonData);
                            // Now App only use mouse event , hover or slide  , so we can ignore now UI Msg
                            WirelessMousePackageManager.Instance.CreatePackage(msg);
                        }
                        else if (p.SecondOrder ==
                                 (int) SocketHelper.SCREEN_CAPTURE_SECOND_ORDER.client_asking_screen_data &&
                                 p.ThirdOrder ==
                                 (int) SocketHelper.SCREEN_CAPTURE_THIRD_ORDER.client_asking_screen_data)
                        {
                            // ***Screen Capture*** : client_asking_screen_data
                            string msg = System.Text.Encoding.UTF8.GetString(p.JsonData);
                            // Has not Started
                        }

                        break;
                    case SocketHelper.FIRST_ORDER.ACTION_TRANSFER_FILE_CONTINU_V2:
                        // Only file_data packages that passed validation are acknowledged. Other
                        // third orders and invalid packages get no reply.
                        if (p.ThirdOrder == (int) SocketHelper.ACTION_TRANSFER_FILE_CONTINU_THIRD_ORDER.file_data
                            && p.isPackageValid)
                        {
                            // File Media
                            string msg = System.Text.Encoding.UTF8.GetString(p.JsonData);
                            // The confirmation echoes the fields of the package built from this
                            // JSON.
                            FilePackage fp = FilePackageManager.Instance.CreatePackage(msg);
                            SerilizePicConfirm(headerInfo, commonProtocol, fp);
                        }

                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Answers a logon with an init_status package addressed through the PTSF header from
        /// ParseCTSF.
        /// </summary>
        private void SendUserLogonMsg(SendDataHeaderInfo headInfo, CommonProtocol commonProtocol)
        {
            // Sets bits 0 through 7, giving x = 0xFF = 255 for toolVersion.
            int x = 0;
            x = BitHelper.SetBitValue(x, 0, true);
            x = BitHelper.SetBitValue(x, 1, true);
            x = BitHelper.SetBitValue(x, 2, true);
            x = BitHelper.SetBitValue(x, 3, true);
            x = BitHelper.SetBitValue(x, 4, true);
            x = BitHelper.SetBitValue(x, 5, true);
            x = BitHelper.SetBitValue(x, 6, true);
            x = BitHelper.SetBitValue(x, 7, true);

            // Produces JSON such as
            // {"VersionName":"","VersionType":0,"PPTShellType":0,"toolVersion":255}.
            JObject reObject = new JObject();
            reObject["VersionName"] = string.Empty;
            reObject["VersionType"] = 0;
            reObject["PPTShellType"] = 0;
            reObject["toolVersion"] = x;
            byte[] reData = System.Text.Encoding.UTF8.GetBytes(reObject.ToString());

            UniTcpPackage p = new UniTcpPackage();
            p.FirstOrder = 1;
            p.SecondOrder = 1;
            p.ThirdOrder = (int) SocketHelper.ACTION_USER_THIRD_ORDER.init_status;
            // This reply carries four extension bytes, where the file and menu packages set
            // OrderExData to null.
            p.OrderExData = new byte[4];
            p.JsonData = reData;

            // The package is wrapped as a PPTShellTransfer and placed into the received message
            // object by PackCommonProtocol before sending.
            var data = CreatePPTShellTransfer(p.Serialize());
            commonProtocol = PackCommonProtocol(data, commonProtocol, headInfo);
            SendCommonProtobufMsg(commonProtocol);
        }


        /// <summary>
        /// 发送图片确认消息
        /// </summary>
        /// <param name="headInfo"></param>
        /// <param name="commonProtocol"></param>
        private void SerilizePicConfirm(SendDataHeaderInfo headInfo, CommonProtocol commonProtocol, FilePackage fp)
        {
            byte[] data = null;
            byte[] reData = null;

            var reObject = new Newtonsoft.Json.Linq.JObject();
            // The value 2 is sent as an Int64, matching the Convert.ToInt64 call in
            // SendCSfileConfirm.
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_isExist] = Convert.ToInt64(2);
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_CRC] = fp.File_CRC;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Start_Pos] = fp.Start_Pos;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Receive_Pos] = fp.Receive_Pos;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_name] = fp.File_name;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.task_id] = fp.Task_id;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_Size] = fp.File_Size;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Transfer_Type] = fp.Transfer_Type;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Recevie_bSucessful] = fp.Recevie_bSucessful;
            reData = Encoding.UTF8.GetBytes(
                Newtonsoft.Json.JsonConvert.SerializeObject(reObject));
            // Adds 2 to the JSON bytes through BitHelper before packing. The receiver expects this
            // layout.
            reData = BitHelper.AddBytes(reData, 2);

            UniTcpPackage p = new UniTcpPackage();
            p.FirstOrder = 9; //文件传输模块
            p.SecondOrder = 2;
            p.ThirdOrder = 6;
            p.OrderExData = null;
            p.JsonData = reData;

            data = CreatePPTShellTransfer(p.Serialize());
            commonProtocol = PackCommonProtocol(data, commonProtocol, headInfo);
            this.SendCommonProtobufMsg(commonProtocol);
        }

        /// <summary>
        /// 发送确认CS文件数据下载完成消息
        /// </summary>
        /// <param name="commProtocol"></param>
        public byte[] SendCSfileConfirm(CommonProtocol commProtocol, PPTShellCSFileDownload csFileDownload)
        {
            byte[] data = null;
            byte[] reData = null;

            JObject reObject = new JObject();
            // 1 marks a completed CS file. The chunked-transfer confirmation in SerilizePicConfirm
            // uses 2.
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_isExist] = Convert.ToInt64(1);
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_CRC] = csFileDownload.FileCrc;
            // Both positions are 0 because the file arrives whole, not in chunks.
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Start_Pos] = 0;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Receive_Pos] = 0;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_name] = csFileDownload.FileName;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.task_id] = csFileDownload.RandomID;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.File_Size] = csFileDownload.FileSize;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Transfer_Type] = 2;
            reObject[SocketHelper.FILE_DOWNLOAD_CONTINU.Recevie_bSucessful] = true;
            reData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reObject));
            reData = BitHelper.AddBytes(reData, 2);

            UniTcpPackage p = new UniTcpPackage();
            p.FirstOrder = 9;
            p.SecondOrder = 2;
            // ThirdOrder 9 marks a whole-file confirmation, while SerilizePicConfirm uses 6 for a
            // chunk.
            p.ThirdOrder = 9;
            p.OrderExData = null;
            p.JsonData = reData;

            return p.Serialize();
        }

        /// <summary>
        /// 发送字幕确认消息
        /// </summary>
        /// <param name="commProtocol"></param>
        /// <param name="firstOrder"></param>
        /// <param name="secondOrder"></param>
        /// <param name="thirdOrder"></param>
        /// <param name="data"></param>
        public void SendSubjectToolConfirm(CommonProtocol commProtocol, int firstOrder, int secondOrder,
            int thirdOrder, byte[] data)
        {
            if (commProtocol == null)
            {
                return;
            }

            // Each menu reply is preceded by an ack of the controller transfer it answers. The
            // reply is then sent as PTSF with the same sequence ID.
            SendDataHeaderInfo headInfo = PackHeadInfo(RoomServerCommand.CTSFACK, 2, 1, commProtocol);
            SendActMsg(headInfo);
            headInfo = PackHeadInfo(RoomServerCommand.PTSF, 2, 1, commProtocol);
            byte[] pptShellData = null;

            UniTcpPackage p = new UniTcpPackage();
            p.FirstOrder = firstOrder;
            p.SecondOrder = secondOrder;
            p.ThirdOrder = thirdOrder;
            p.OrderExData = null;
            p.JsonData = data;

            pptShellData = CreatePPTShellTransfer(p.Serialize());
            commProtocol = PackCommonProtocol(pptShellData, commProtocol, headInfo);
            SendCommonProtobufMsg(commProtocol);
        }


        /// <summary>
        /// 发送开始PPT消息
        /// </summary>
        /// <param name="headInfo"></param>
        /// <param name="commProtocol"></param>
        public void SendPPTPlayMessage(SendDataHeaderInfo headInfo, CommonProtocol commProtocol)
        {
            if (commProtocol == null)
            {
                return;
            }

            byte[] data = null;

            UniTcpPackage p = new UniTcpPackage();
            p.FirstOrder = (int) SocketHelper.FIRST_ORDER.ACTION_CONTROL;
            p.SecondOrder = (int) SocketHelper.ACTION_CONTROL_SECOND_ORDER.tool_to_play;
            p.ThirdOrder = (int) SocketHelper.ACTION_CONTROL_THIRD_ORDER.open_ppt;
            p.OrderExData = null;
            // The open_ppt package carries orders only, with no JSON body.
            p.JsonData = null;

            data = CreatePPTShellTransfer(p.Serialize());
            commProtocol = PackCommonProtocol(data, commProtocol, headInfo);
            SendCommonProtobufMsg(commProtocol);
        }


        /// <summary>
        /// Overwrites Data on the caller's object, so a caller reusing it must set Data again, as
        /// OnDownloadFileComplete does.
        /// </summary>
        public void SendCsDownloadResult(CommonProtocol commProtocol, PPTShellCSFileDownload csFileDownload)
        {
            // Echoes the incoming command ID inside the file-transfer wrapper. Result is fixed at
            // 0 in CreateCSFileDownloadResult.
            commProtocol.Data = CreatePPTShellTransfer(commProtocol.CommHeader.CommandId, csFileDownload);
            SendCommonProtobufMsg(commProtocol);
        }

        /// <summary>
        /// 解析Controller状态码
        /// </summary>
        /// <param name="statusCode"></param>
        private void ParseControllerStatusCode(uint statusCode)
        {
            switch (statusCode)
            {
                case 1:
                    // The disconnect event fires only on a connected-to-disconnected change.
                    // Repeated status 1 messages raise it once.
                    if (isConnectController && onControllerDisconnect != null)
                    {
                        onControllerDisconnect();
                    }

                    isConnectController = false;
                    Debug.LogError("##DevA UnityLog## Controller未连接");
                    break;
                // A connected status does not set isConnectController. Only a parsed CREG does
                // that.
                case 2:
                    Debug.LogError("##DevA UnityLog## Controller已连接");
                    break;
                case 3:
                    Debug.LogError("##DevA UnityLog## Controller正在注册");
                    break;
                case 4:
                    Debug.LogError("##DevA UnityLog## Controller已注册");
                    break;
            }
        }

        /// <summary>
        /// 解析PPTShell注册返回码
        /// </summary>
        /// <param name="resultCode"></param>
        private void ParsePPTShellRegCode(uint resultCode)
        {
            switch (resultCode)
            {
                case 1:
                    isPPTShellRegister = true;
                    pptShellRegisterErrorMsg = string.Empty;
                    Debug.Log("##DevA UnityLog## PPTShell注册成功");
                    break;
                case 2:
                    isPPTShellRegister = false;
                    Debug.LogError("##DevA UnityLog## PPTShell注册失败");
                    pptShellRegisterErrorMsg = "PPTShell注册失败";
                    break;
                case 3:
                    isPPTShellRegister = false;
                    Debug.LogError("##DevA UnityLog## 未识别的PPTShell");
                    pptShellRegisterErrorMsg = "未识别的PPTShell";
                    break;
                case 4:
                    isPPTShellRegister = false;
                    Debug.LogError("##DevA UnityLog## PPTShell 已注册");
                    pptShellRegisterErrorMsg = "PPTShell 已注册";
                    break;
                case 5:
                    isPPTShellRegister = false;
                    Debug.LogError("##DevA UnityLog## 用户登录效验失败");
                    pptShellRegisterErrorMsg = "用户登录效验失败";
                    break;
                case 6:
                    isPPTShellRegister = false;
                    Debug.LogError("##DevA UnityLog## 登陆效验参数异常");
                    pptShellRegisterErrorMsg = "登陆效验参数异常";
                    break;
                case 7:
                    isPPTShellRegister = false;
                    Debug.LogError("##DevA UnityLog## 直播间信息效验失败");
                    pptShellRegisterErrorMsg = "直播间信息效验失败";
                    break;
            }
        }

        /// <summary>
        /// 解析PPTShell注销返回码
        /// </summary>
        /// <param name="resultCode"></param>
        private void ParsePPTShellUnRegCode(uint resultCode)
        {
            switch (resultCode)
            {
                case 1:
                    isPPTShellRegister = false;
                    Debug.Log("##DevA UnityLog## PPTShell注销成功");
                    break;
                // The flag stays true, so ParsePUNREGRES skips its stop and event, and SendHRT
                // puts its task back.
                case 2:
                    Debug.LogError("##DevA UnityLog## 注销失败");
                    break;
            }
        }

        /// <summary>
        /// PC端模拟断开网络
        /// </summary>
        public void PCDisConnectNet()
        {
            isPPTShellRegister = false;
            isConnectController = false;
            StopSendHRT();
        }

        /// <summary>
        /// Clears the flag without raising onControllerDisconnect, unlike controller status code 1.
        /// </summary>
        public void ControllerDisconnect()
        {
            isConnectController = false;
        }

        /// <summary>
        /// Splits the value most significant byte first, which gives the big-endian length prefix
        /// the frame uses. For example, 0x0000012C becomes { 0x00, 0x00, 0x01, 0x2C }.
        /// </summary>
        private byte[] Int2Bytes(int value)
        {
            return new[]
            {
                (byte) ((value >> 24) & 0xFF),
                (byte) ((value >> 16) & 0xFF),
                (byte) ((value >> 8) & 0xFF),
                (byte) (value & 0xFF)
            };
        }

        /// <summary>
        /// Returns false and a default result on any protobuf exception, instead of throwing into
        /// the receive loop. A null msg also lands here.
        /// </summary>
        private bool DeSerialize<T>(byte[] msg, out T result)
        {
            try
            {
                // The stream spans the whole array, so the caller must pass a buffer holding
                // exactly one message.
                using (var memory = new System.IO.MemoryStream(msg, 0, msg.Length))
                {
                    memory.Position = 0;
                    result = Serializer.Deserialize<T>(memory);
                    memory.Flush();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("反序列化失败: " + ex.ToString());
                result = default(T);
                return false;
            }
        }

        #endregion
    }
}
