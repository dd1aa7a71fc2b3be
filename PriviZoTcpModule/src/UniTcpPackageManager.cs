/*
 * Splits received bytes into packages, keeping an incomplete tail so the next call's data is
 * joined onto it before parsing. Each complete package goes to the callback, and bytes beyond it
 * are parsed recursively. One shared instance holds that pending buffer.
 */
namespace  PriviZo.TcpModule
{

using System;  
using System.Collections.Generic;
using System.Text;

public class UniTcpPackageManager
{
    private static UniTcpPackageManager _instance;

    /// <summary>
    /// Bytes from a call shorter than the declared package size; cleared once joined to the next
    /// call's data.
    /// </summary>
    private byte[] _pendingPackage;

    private  List<UniTcpPackage> _socketPackageSet = new List<UniTcpPackage>();

    public static UniTcpPackageManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new UniTcpPackageManager();
            }
            return _instance;
        }
    }

    public List<UniTcpPackage> SocketPackageSet
    {
        get { return _socketPackageSet;}
    }

   
    public void ParsePackage(int len, byte[] data,Action<UniTcpPackage>  callback)
    {
        if (_pendingPackage != null && _pendingPackage.Length > 0)
        {
            data = BitHelper.ApendBytes(_pendingPackage, data, len);
            // len grows by the pending count to cover the joined buffer.
            len += _pendingPackage.Length;
            _pendingPackage = null;
        }

        UniTcpPackage package = new UniTcpPackage();
        package.Parse(data, len);

        // Invalid or zero-size headers drop the data, keeping nothing pending.
        if (!package.isPackageValid || package.PackageSize <= 0)
            return;

        if (len < package.PackageSize)
        {
            data = BitHelper.GetBytes(0, len, data);
           UnityEngine.Debug.Log(string.Format("## Uni ## data size {0} ",data.Length));
            _pendingPackage = data;
            return;
        }

        if (callback != null)
        {
           callback(package);
        }

        if (len > package.PackageSize)
        {
            // E.g. len 30 with PackageSize 20 leaves resv 10 for the recursive call.
            int resv = len - package.PackageSize;

            UnityEngine.Debug.Log(string.Format("## Uni ## PackageSize {0} ",package.PackageSize));
            UnityEngine.Debug.Log(string.Format("## Uni ## msg size {0} ",len));


            if (resv > data.Length)
            {
                _pendingPackage = data;
                return;
            }

            data = BitHelper.GetBytes(package.PackageSize, len, data);
            UnityEngine.Debug.Log(string.Format("## Uni ## bytes size {0} ", data.Length));
            ParsePackage(resv, data, callback);
        }

    }
    
 }
}
