using System;
using System.Net;
using UnityEngine;

namespace PriviZo.Tests.Network
{
    // Starts the stand-in account server and makes it the process's proxy (the system's setting), trusting the
    // certificate it made; the code keeps its own host names.
    public sealed class SignInFixture : IDisposable
    {
        private readonly IWebProxy m_Proxy = WebRequest.DefaultWebProxy;

        public SignInFixture()
        {
            EngineLoop.Reset();
            Server = new SignInServer.SignInServer();
            WebRequest.DefaultWebProxy = new WebProxy(Server.ProxyUri);
            string hash = Server.Certificate.GetCertHashString();
            ServicePointManager.ServerCertificateValidationCallback = (s, cert, chain, errors) => cert != null && cert.GetCertHashString() == hash;
        }

        public SignInServer.SignInServer Server { get; private set; }

        public string FileUrl(string name)
        {
            return new Uri(Server.ProxyUri, "files/" + name).ToString();
        }

        public void Dispose()
        {
            WebRequest.DefaultWebProxy = m_Proxy;
            ServicePointManager.ServerCertificateValidationCallback = null;
            Server.Dispose();
        }
    }
}
