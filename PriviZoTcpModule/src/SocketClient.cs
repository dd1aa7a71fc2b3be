/*
 * Manages one TCP connection to a room server and turns the incoming byte stream into framed
 * messages. AsynConnect opens the socket asynchronously. On success, ConnectComplete invokes the
 * optional callback and starts a receive loop. ReceiveData reads the data into an 8 KB buffer and
 * cuts it into frames of a 4-byte header plus a body, whose length ProtobufHelper reads. Complete
 * frames go into a queue that callers drain through MessageQueue. Bytes that do not yet make up a
 * full frame are kept in globalCacheData until the next read. AsynSend writes raw bytes, and
 * Dispose closes the socket and drops the queue.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using System.Text;

namespace PriviZo.TcpModule
{
    public class SocketClient : IDisposable
    {
        private Socket tcpClient;
        public Socket TcpClient { get { return tcpClient; } }

        private Queue<Message> messageQueue;
        public Queue<Message> MessageQueue { get { return messageQueue; } }
        public ConnectCompleteCallback connectCompleteCallback;
        private string _serverIP;
        private int _serverPort = 0;
        /// <summary>
        /// Receive buffer reused by each BeginReceive; ReceiveData replaces it with a fresh array
        /// of the same size before posting the next read.
        /// </summary>
        private byte[] data = new byte[1024 * 8];

        /// <summary>
        /// Holds leftover bytes of an incomplete frame between reads; null when nothing is pending.
        /// </summary>
        private byte[] globalCacheData = null;

        public SocketClient()
        {
            messageQueue = new Queue<Message>();
        }

        /// <summary>
        /// The port must be a decimal string, or int.Parse throws, and the ip must be an IPv4
        /// literal, since the socket is InterNetwork and IPAddress.Parse takes no host names.
        /// </summary>
        public void AsynConnect(RoomConnectionInfo connInfo)
        {
            _serverIP = connInfo.ip;
            _serverPort = int.Parse(connInfo.port);
            IPEndPoint ipServer = new IPEndPoint(IPAddress.Parse(_serverIP), _serverPort);
            tcpClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            tcpClient.BeginConnect(ipServer, new AsyncCallback(ConnectComplete), tcpClient);
        }

        /// <summary>
        /// The callback and the receive loop start only after EndConnect succeeds; a failed connect
        /// is only logged, with no retry and no reads.
        /// </summary>
        private void ConnectComplete(IAsyncResult asyncResult)
        {
            var client = (Socket)asyncResult.AsyncState;
            try
            {
                client.EndConnect(asyncResult);
            }
            catch (Exception e)
            {
                Debug.Log($"## Uni Output ## cls:{this.GetType().Name} func:{nameof(ConnectComplete)} info: connect exception {e.Message}");
                return;
            }
            if (connectCompleteCallback != null)
                connectCompleteCallback();
            client.BeginReceive(data, 0, data.Length, SocketFlags.None, new AsyncCallback(ReceiveData), client);
        }


        /// <summary>
        /// Does nothing before AsynConnect has created the socket; send errors are only logged, so
        /// the caller is never told of a failure.
        /// </summary>
        public void AsynSend(byte[] data)
        {
            if (tcpClient != null)
            {
                tcpClient.BeginSend(data, 0, data.Length, SocketFlags.None, delegate (IAsyncResult asyncResult)
                {
                    var client = (Socket)asyncResult.AsyncState;
                    try
                    {
                        client.EndSend(asyncResult);
                    }
                    catch (Exception e)
                    {
                        Debug.Log($"## Uni Output ## cls:{this.GetType().Name} func:{nameof(AsynSend)} info: send exception {e.Message}");
                    }
                }, tcpClient);
            }
        }

        private void ReceiveData(IAsyncResult ar)
        {
            try
            {
                Socket remote = (Socket)ar.AsyncState;
                
                
                // A zero-byte read means the peer closed the connection; returning here posts no
                // further receive, which ends the loop.
                int recv = remote.EndReceive(ar);
                if (recv == 0)
                    return;
                if (recv > 0)
                {
                    byte[] tmpData = null;
                    if (globalCacheData == null)
                    {
                        tmpData = new byte[data.Length];
                        Array.Copy(data, tmpData, data.Length);
                    }
                    else
                    {
                        tmpData = BitHelper.ApendBytes(globalCacheData, data, data.Length);
                        // recv now counts the cached bytes too, so the frame arithmetic below
                        // covers the joined buffer.
                        recv += globalCacheData.Length;
                        globalCacheData = null;
                    }

                    int protolen = ProtobufHelper.GetProtobufLen(tmpData);

                    // More bytes than one frame, for example recv 30 and protolen 10: the first 14
                    // bytes become a message, and the other 16 are checked again as the next
                    // frame.
                    if (protolen > 0 && recv - 4 > protolen)//黏包问题;现在一次包括4个字节，解析对象的简单json
                    {
                        var old = recv;
                        // Each pass splits off one header-plus-body frame and shrinks recv to the
                        // bytes left; it stops when the remainder cannot hold a whole frame.
                        while (protolen <= recv - 4)
                        {
                            int remains = recv - 4 - protolen;
                            Debug.Log("## Uni Output Max ## cls;SocketClient func:ParseReceiveData info: proto !! " + (recv - 4));
                            Debug.Log("## Uni Output Max ## cls;SocketClient func:ReceiveData info: proto + head !! " + protolen);
                            byte[] remainData = new byte[remains];
                            Buffer.BlockCopy(tmpData, protolen+4, remainData, 0, remains);
                            tmpData = BitHelper.GetBytes(0, protolen+4, tmpData);

                            Message m = new Message();
                            m.Data = tmpData;
                            m.Length = protolen+4;
                            messageQueue.Enqueue(m);
                            tmpData = remainData;
                            recv = tmpData.Length;

                            protolen = ProtobufHelper.GetProtobufLen(tmpData);
                        }

                        int offsetRemains = recv - 4 - protolen;
                        // A non-empty remainder that is not exactly one frame is cached whole, so
                        // the next read can complete it.
                        if(offsetRemains!=0&&recv!=0)
                        {
                            int len = Mathf.Abs(offsetRemains);
                           globalCacheData = new byte[len] ;
                           globalCacheData = tmpData;
                        }

                    }
                    else if (protolen > 0 && recv - 4 < protolen)
                    {
                        globalCacheData = BitHelper.GetBytes(0, recv, tmpData);
                    }
                    else
                    {
                        Debug.Log("## Uni Output Max ## cls;SocketClient func:ReceiveData info: socket length !! " + protolen + 4);
                        Message m = new Message();
                        m.Data = tmpData;
                        m.Length = protolen+4;
                        messageQueue.Enqueue(m);
                    }
                }
                data = new byte[data.Length];
                remote.BeginReceive(data, 0, data.Length, SocketFlags.None, new AsyncCallback(ReceiveData), remote);
            }
            catch (Exception e)
            {
                Debug.Log($"## Uni Output ## cls:{this.GetType().Name} func:{nameof(ReceiveData)} info: client msg exception {e.StackTrace}");
     
            }
        }

        /// <summary>
        /// Lingers up to 5 seconds so that queued sends can flush. Afterwards MessageQueue returns
        /// null.
        /// </summary>
        public void Dispose()
        {
            if (tcpClient != null)
            {
                if (tcpClient.Connected)
                {
                    LingerOption lingerState = new LingerOption(true, 5);
                    tcpClient.LingerState = lingerState;
                    if (tcpClient.Connected)
                        tcpClient.Shutdown(SocketShutdown.Both);
                    tcpClient.Close();
                }
            }
            messageQueue.Clear();
            messageQueue = null;
        }

        public delegate void ConnectCompleteCallback();

        /// <summary>
        /// Data holds the frame's bytes, header included. Length is 4 plus the body length.
        /// </summary>
        public class Message
        {
            public byte[] Data;
            public int Length;
        }
    }
}
