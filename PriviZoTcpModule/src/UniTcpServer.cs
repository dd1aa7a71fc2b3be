/*
 * Runs a TCP server on port 17777 of the host's first IPv4 address and turns bytes from each
 * accepted client into packages raised through the static OnRecieveMsgEvent. Setup starts the
 * listener and a background thread that polls for pending connections. Each accept completes in
 * OnClientConnectListen, which records the client, wraps it in a UniTcpStream and starts an
 * asynchronous read. ReadCallback feeds every received chunk to that stream's own
 * UniTcpPackageManager and then issues the next read, so each client has its own read chain. The
 * listen thread and all read chains coordinate through the shared allDone event, and Close stops
 * them by clearing bConnected before aborting and closing everything.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using UnityEngine;

namespace PriviZo.TcpModule
{
    public class UniTcpServer
    {
        #region Field
        private TcpListener _tcpListener;
        /// <summary>
        /// Starts true and is cleared only by Close; the listen loop and both async callbacks check
        /// it, so after Close they issue no further accepts or reads.
        /// </summary>
        private bool bConnected = true;
        private Thread _connectThread;
        #endregion

        #region Callback
        /// <summary>
        /// Static, so one event is shared by every UniTcpServer instance and every client's read
        /// chain. The listen thread resets it before an accept; the accept callback sets it, as do
        /// valid packages and each re-armed read.
        /// </summary>
        public static ManualResetEvent allDone = new ManualResetEvent(false);
        public delegate void OnRecieveMsgDelegate(TcpClient client, UniTcpPackage package);
        /// <summary>
        /// Static and raised from ReadCallback, so handlers run on whichever thread completes the
        /// read, not necessarily Unity's main thread, and receive the sending TcpClient with each
        /// valid package.
        /// </summary>
        public static OnRecieveMsgDelegate OnRecieveMsgEvent;
        #endregion

        /// <summary>
        /// 建立TCPServer服務
        /// </summary>
        public void Setup()
        {
            // Binds to the one address from GetIPAdress rather than to every interface, so clients
            // must connect to that IPv4 address on port 17777.
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse(GetIPAdress()), 17777);
            // When the port is already taken, another process holding it is closed (never this one),
            // and the server goes on to listen.
            if (SocketHelper.IsPortInUse(17777) == true)
            {
                Debug.Log("## Uni Output ## cls:UniTcpServer func:Setup info: IP End Occupied !!");
                ExternalExeHelper.CloseProcessByPort(17777);
            }
            _tcpListener = new TcpListener(iep);
            // Set before Start, which binds the socket, so a restart can bind the port while an
            // earlier connection on it is still lingering.
            _tcpListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);

            // Allows up to 10 incoming connections to wait in the queue before they are accepted.
            _tcpListener.Start(10);

            _connectThread = new Thread(OnConnectionListen);
            // A background thread does not keep the process alive when the application exits.
            _connectThread.IsBackground = true;
            _connectThread.Start();
        }
        /// <summary>
        /// 取得當前電腦IP值
        /// </summary>
        /// <returns></returns>
        string GetIPAdress()
        {
            //獲得本機名  
            string hostName = Dns.GetHostName();
            string ip = string.Empty;
            //獲得本機所有的IP
            IPAddress[] addressList = System.Net.Dns.GetHostAddresses(hostName);
            foreach (IPAddress address in addressList)
            {
                // Takes the first InterNetwork (IPv4) entry in the order DNS returns and skips
                // IPv6 entries; if there is no IPv4 address, the empty string is returned.
                if (address.AddressFamily.ToString() == "InterNetwork")
                {
                    ip = address.ToString();
                    break;
                }
            }
            return ip;
        }
        /// <summary>
        /// 關閉TCPServer
        /// </summary>
        public void Close() {
            // Cleared first so any accept or read callback that completes during shutdown returns
            // early at its bConnected check.
            bConnected = false;
            if (_connectThread != null) {
                _connectThread.Abort();
            }
            if (_tcpListener != null) {
                _tcpListener.Stop();
            }
            if (_clientSet != null) {
                // Closes every client recorded by OnClientConnectListen; the list itself is left
                // as it is.
                for (int i = 0; i < _clientSet.Count; i++) {
                    _clientSet[i].Close();
                }
            }
        }
        /// <summary>
        /// 開啟TCPServer監聽Thread
        /// </summary>
        private void OnConnectionListen()
        {
            while (bConnected)
            {
                // Polls every 100 ms; Pending is true only when a connection is queued, so
                // BeginAcceptTcpClient is started only when one can complete.
                Thread.Sleep(100);
                if (_tcpListener == null || _tcpListener.Pending() == true)
                {
                    if (_tcpListener != null)
                    {
                        // Reset before BeginAcceptTcpClient so the WaitOne below blocks until
                        // OnClientConnectListen sets the event, keeping at most one accept
                        // outstanding from this thread.
                        allDone.Reset();

                        AsyncCallback listenCallback =
                             new AsyncCallback(OnClientConnectListen);

                        _tcpListener.BeginAcceptTcpClient(listenCallback, _tcpListener);

                        allDone.WaitOne();
                    }
                }
            }
        }
        /// <summary>
        /// 監聯Client連線中
        /// </summary>
        /// <param name="obj"></param>
        private void OnClientConnectListen(IAsyncResult obj)
        {
            // A stopped server returns here without setting allDone and without calling
            // EndAcceptTcpClient.
            if (obj == null || bConnected == false)
                return;
            // Set before EndAcceptTcpClient so the listen thread resumes polling while this client
            // is still being set up.
            allDone.Set();

            Debug.Log("## Uni ## Client Connect!!");

            TcpClient client = ((TcpListener)obj.AsyncState).EndAcceptTcpClient(obj);
            if (client != null)
            {
                // Removing an existing entry before adding keeps each TcpClient in the list once.
                if (_clientSet.Contains(client))
                {
                    _clientSet.Remove(client);
                }

                _clientSet.Add(client);

                UniTcpStream data = new UniTcpStream(client);
                // Starts only the first read; every later read for this client is issued by
                // ReadCallback itself.
                OnRecieveMsgListen(data);
            }
        }
        /// <summary>
        /// 監聽是否有收到Client傳送過來的值
        /// </summary>
        /// <param name="data"></param>
        private void OnRecieveMsgListen(UniTcpStream data)
        {
            if (data == null)
                return;
            try
            {
                // netStream is null when the client was not connected at the moment the
                // UniTcpStream was built; then no read is started and the client gets no read
                // chain.
                if (data.netStream != null)
                {
                    data.netStream.BeginRead(
                        data.read,
                        0,
                        data.read.Length,
                        new AsyncCallback(this.ReadCallback),
                        data);
                   
                }
            }
            catch (Exception ex)
            {
                Debug.Log($"## Uni ## Receive Msg Exception {ex.StackTrace} ");
            }
        }
        /// <summary>
        /// 讀取實際收到的Byte值
        /// </summary>
        /// <param name="obj"></param>
        private void ReadCallback(IAsyncResult obj)
        {

            // After Close, a completing read returns here, ending that client's chain without
            // calling EndRead.
            if (this.bConnected == false || obj == null)
                return;

            UniTcpStream data = (UniTcpStream)obj.AsyncState;
            if (data != null && data.client != null && data.client.Connected == true)
            {
                // Read data from the client async. A client that dropped its connection ends its
                // read loop here.
                int byteRead;
                try
                {
                    // EndRead returns how many bytes were placed at the start of data.read; an
                    // exception here ends the chain for this client.
                    byteRead = data.netStream.EndRead(obj);
                }
                catch (Exception ex)
                {
                    Debug.Log($"## Uni ## Read Data Exception {ex.StackTrace} ");
                    return;
                }

                // Zero means the peer closed its side, so no further read is issued. For example,
                // a 300-byte arrival makes byteRead 300, and ParsePackage receives 300 along with
                // the buffer whose first 300 bytes hold that data.
                if (byteRead > 0)
                {
                    Debug.Log($"## Uni ## num of reading bytes {byteRead} ");

                    try
                    {
                        // Locks the buffer being parsed; InitReadArr replaces it only after
                        // parsing has finished.
                        lock (data.read)
                            data.packageManager.ParsePackage(byteRead,
                                data.read,
                                p =>
                                {
                                    // Packages the parser marks invalid raise no event and do not
                                    // set allDone.
                                    if (p.isPackageValid)
                                    {
                                        if (OnRecieveMsgEvent != null)
                                        {
                                            OnRecieveMsgEvent(data.client, p);
                                        }

                                        allDone.Set();
                                    }
                                });
                    }
                    catch (Exception ex)
                    {
                        Debug.Log($"## Uni ## Read Data Exception {ex.StackTrace} ");
                    }

                    // Waits for a valid package or another signal before the next read; while the
                    // listen thread accepts another client allDone stays reset until that accept ends.
                    allDone.WaitOne();
                    // The next read fills a new array rather than the one just parsed.
                    data.InitReadArr();

                    data.netStream.BeginRead(
                       data.read,
                       0,
                       data.read.Length,
                       new AsyncCallback(this.ReadCallback),
                       data);

                    // Set after the next read is issued so any thread waiting on allDone, whether
                    // another client's chain or the listen thread, can go on.
                    allDone.Set();
                }
            }
        }

        /// <summary>
        /// Every accepted client, used by Close; entries are added from accept callbacks, which run
        /// off the listen thread.
        /// </summary>
        private List<TcpClient> _clientSet = new List<TcpClient>();
    }
    /// <summary>
    /// Holds one accepted client's connection state: its stream, read and write buffers sized from
    /// its socket, and its own package parser.
    /// </summary>
    public class UniTcpStream
    {
        /// <summary>
        /// 初始化接收row Data格式
        /// </summary>
        /// <param name="client"></param>
        public UniTcpStream(TcpClient client)
        {
            this.client = client;

            if (client.Connected)
            {
                netStream = client.GetStream();
            }

            // Sized from the socket, so a single BeginRead asks for at most ReceiveBufferSize
            // bytes.
            read = new byte[client.ReceiveBufferSize];

            write = new byte[client.SendBufferSize];
        }
        public TcpClient client;
        public NetworkStream netStream;

        public byte[] read = null;
        public byte[] write = null;
        // Keeps the first part of a package split across reads of this client only.
        public UniTcpPackageManager packageManager = new UniTcpPackageManager();
        /// <summary>
        /// Release Read Arr Memory
        /// </summary>
        public void InitReadArr()
        {
            // Does nothing when client is null; otherwise the old array is dropped and a zeroed
            // one of the socket's current receive buffer size takes its place.
            if (client != null) {
                read = new byte[client.ReceiveBufferSize];
            }
        }
        /// <summary>
        /// Release Writer Arr Memory
        /// </summary>
        public void InitWriterArr()
        {
            if (client != null)
            {
                write = new byte[client.SendBufferSize];
            }
        }

    }
}
