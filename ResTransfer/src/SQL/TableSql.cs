/*
 * Holds a CREATE TABLE built by SqlClient.CreateTable and runs it on the shared SqlClient.Instance
 * connection.
 */
using UnityEngine;
using System.Text;

namespace ResTransfer.SQL
{
    public class TableSql : SqlClient
    {
        public TableSql(StringBuilder command)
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
