/*
 * Holds an INSERT built by SqlClient.Insert and runs it on the shared SqlClient.Instance
 * connection.
 */
using UnityEngine;
using System.Text;

namespace ResTransfer.SQL
{
    public class InsertSql : SqlClient
    {
        public InsertSql(StringBuilder command)
        {
            this.CommandStr = command;
        }

        //暂时只有一种类型的执行。
        public void DoCommand()
        {
            SqlClient.Instance.ExecuteCommand(CommandStr.ToString());
        }
    }
}
