using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace PriviZo.TcpModule
{
    public class FilePackage
    {
        public int File_isExist;
        public uint File_CRC;
        public uint Start_Pos;
        public uint Receive_Pos;
        public long Task_id;
        public string File_name;
        public int File_Size;
        public int Transfer_Type;
        public bool Recevie_bSucessful;
        public string DentryID;

        private byte[] _fileData;

        public void Parse(JObject data)
        {
            if(data == null)
            {
                return;
            }

            JToken token;
            if (data.TryGetValue("File_isExist", out token))
            {
                this.File_isExist = int.Parse(token.ToString());
            }
            if (data.TryGetValue("File_CRC", out token))
            {
                this.File_CRC = uint.Parse(token.ToString());
            }
            if (data.TryGetValue("Start_Pos", out token))
            {
                this.Start_Pos = uint.Parse(token.ToString());
            }
            if (data.TryGetValue("File_name", out token))
            {
                this.File_name = token.ToString();
            }
            if (data.TryGetValue("task_id", out token))
            {
                this.Task_id = long.Parse(token.ToString());
            }
            if (data.TryGetValue("File_Size", out token))
            {
                this.File_Size = int.Parse(token.ToString());
                _fileData = new byte[this.File_Size];
            }

            if (data.TryGetValue("Transfer_Type", out token))
            {
                this.Transfer_Type = int.Parse(token.ToString());
            }

            if(data.TryGetValue("Recevie_bSucessful",out token))
            {
                this.Recevie_bSucessful = bool.Parse(token.ToString());
            }
        }

        public void WriteTo(byte[] data,int startIndex)
        {
            if(data == null || startIndex > Receive_Pos)
            {
                return;
            }

            int len = data.Length;

            int index = 0;
            for(int i = startIndex;i < startIndex + len;i++)
            {
                if(index < data.Length)
                {
                    _fileData[i] = data[index];
                    index++;
                }
            }
        }

        public void CreateFile()
        {
            if(_fileData != null && !string.IsNullOrEmpty(File_name))
            {
                string baseDir = Path.GetFullPath(Directory.GetCurrentDirectory());
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(Path.Combine(baseDir, File_name));
                if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                File.WriteAllBytes(fullPath,_fileData);
            }
        }

        public void Destroy()
        {
            _fileData = null;
            Receive_Pos = 0;
        }

    }
}
