using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PriviZo.TcpModule
{
    public class FilePackageManager
    {
        public static FilePackageManager _instance;

        public static FilePackageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new FilePackageManager();
                        }
                    }
                }

                return _instance;
            }
        }

        private Dictionary<uint, FilePackage> _filePackageSet = new Dictionary<uint, FilePackage>();

        public FilePackage CreatePackage(string content)
        {
            FilePackage package = new FilePackage();

            JObject jdata = JsonConvert.DeserializeObject<JObject>(content);
            package.Parse(jdata);

            if(_filePackageSet != null && !_filePackageSet.ContainsKey(package.File_CRC))
            {
                _filePackageSet.Add(package.File_CRC,package);
            }

            return package;
        }

        public void RemovePackage(uint crc)
        {
            FilePackage package = new FilePackage();
            if(_filePackageSet != null && _filePackageSet.ContainsKey(crc))
            {
                package = _filePackageSet[crc];
                package.Destroy();
                _filePackageSet.Remove(crc);
            }
        }

        public uint GetPackageCRC(string content)
        {
            FilePackage package = new FilePackage();
            JObject jdata = JsonConvert.DeserializeObject<JObject>(content);
            package.Parse(jdata);

            return package.File_CRC;
        }

        public void Write2Package(uint crc,byte[] data)
        {
            if(_filePackageSet != null && _filePackageSet.ContainsKey(crc))
            {
                FilePackage package = _filePackageSet[crc];
                if(package != null && data != null && data.Length != 0 && package.Receive_Pos < package.File_Size)
                {
                    package.WriteTo(data,System.Convert.ToInt32(package.Receive_Pos));
                    package.Receive_Pos += (uint)data.Length;
                }
            }
        }

        public FilePackage GetPackage(uint crc)
        {
            FilePackage package = null;
            if(_filePackageSet != null && _filePackageSet.ContainsKey(crc))
            {
                package = _filePackageSet[crc];
            }
            return package;
        }

        private static readonly object locker = new object();
    }
}
