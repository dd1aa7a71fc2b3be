/*
 * Static helpers for starting and stopping external programs. StartExe and CloseExe forward to
 * ExternalExePlugin, and StartExe returns 0 without calling it when path or name is empty.
 * CloseProcessByPort runs netstat in a hidden cmd.exe, scans the TCP lines for a local address
 * ending in the given port and kills the process that owns it.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace VoiceComponent
{
public class ExternalExeHelper
{
     /// <summary>
     /// 启动EXE
     /// </summary>
     /// <param name="path">EXE完整物理路径</param>
     public static uint StartExe(string path,string name, string args = "")
     {
          uint id = 0;

          if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(name))
               return id;
          id= ExternalExePlugin.CreateProcess(path, name, args);
          return id;
     }

    public static void CloseExe(uint processID, IntPtr hwnd)
    {
        ExternalExePlugin.CloseProcess(processID, hwnd);
    }

     /// <summary>
     /// 关闭指定端口号进程
     /// </summary>
     /// <param name="ipEntry">端口号</param>
     public static void CloseProcessByPort(int ipEntry)
     {
          Process p = new Process();
          p.StartInfo.FileName = "cmd.exe";
          p.StartInfo.UseShellExecute = false;
          p.StartInfo.RedirectStandardInput = true;
          p.StartInfo.RedirectStandardOutput = true;
          p.StartInfo.RedirectStandardError = true;
          p.StartInfo.CreateNoWindow = true;
          p.Start();

          // "exit" is queued after netstat so cmd terminates, ReadLine finally returns null and
          // the loop below ends.
          p.StandardInput.WriteLine("netstat -ano");
          p.StandardInput.WriteLine("exit");

          Regex reg = new Regex(@"\s+", RegexOptions.Compiled);
          string line = null;

          while ((line = p.StandardOutput.ReadLine()) != null)
          {
               line = line.Trim();
               if (line.StartsWith("TCP", System.StringComparison.OrdinalIgnoreCase))
               {
                    line = reg.Replace(line, ",");

                    string[] arr = line.Split(new char[] { ',' });

                    // For port 8080 this checks that the local address ends in ":8080".
                    if (arr[1].EndsWith(string.Format(":{0}", ipEntry.ToString())))
                    {
                         int processId = int.Parse(arr[4]);
                         Process theprocess = Process.GetProcessById(processId);
                         UnityEngine.Debug.Log("## Uni Output ## " +  "cls: func: info: " );
                         theprocess.Kill();
                         // Only the first matching process is killed.
                         break;
                    }
               }
          }

          p.Close();
     }
    
}
}
