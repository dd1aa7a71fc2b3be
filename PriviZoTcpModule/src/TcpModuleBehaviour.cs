/*
 * Unity component that, on Awake, creates and sets up a UniTcpServer and a shared TcpModule and
 * subscribes the module to the server's static receive event. On destroy it closes the server and
 * removes that subscription.
 */
using UnityEngine;

namespace PriviZo.TcpModule
{
    public class TcpModuleBehaviour : MonoBehaviour
    {
        private UniTcpServer _server;
        /// <summary>
        /// Static, so every component instance reuses one TcpModule, which TcpModuleI exposes.
        /// </summary>
        private static TcpModule _tcpModule;
        public static TcpModule TcpModuleI {                get {                    return _tcpModule;                }            }

        private void Awake()
        {
            if (_server == null)
            {
                _server = new UniTcpServer();
                _server.Setup();
            }
            if (_tcpModule == null)
            {
                _tcpModule = new TcpModule();
            }
            if (_tcpModule != null)
            {
                UniTcpServer.OnRecieveMsgEvent += _tcpModule.OnRecieveMsgListen;
            }
        }

        private void OnDestroy()
        {
            if (_server != null)
            {
                _server.Close();

            }
            UniTcpServer.OnRecieveMsgEvent -= _tcpModule.OnRecieveMsgListen;
        }
    }
}
