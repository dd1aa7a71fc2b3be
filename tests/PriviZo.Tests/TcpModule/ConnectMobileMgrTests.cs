using System.Text.RegularExpressions;
using PriviZo.TcpModule;
using Xunit;

namespace PriviZo.Tests.TcpModule
{
    public class ConnectMobileMgrTests
    {
        [Fact]
        public void CodetextCarriesUrlFreshPinAndOrder()
        {
            var mgr = new ConnectMobileMgr { UrlServerStrng = "room:17777" };
            string first = mgr.GetCodetext();
            string second = mgr.GetCodetext();

            Match m = Regex.Match(first, @"^http://connect\.example/\?&(\d{10})&&(.*)&ipfin&pcid&room:17777&$");
            Assert.True(m.Success, first);
            Assert.NotEqual(m.Groups[1].Value, Regex.Match(second, @"\?&(\d{10})&").Groups[1].Value);
        }
    }
}
