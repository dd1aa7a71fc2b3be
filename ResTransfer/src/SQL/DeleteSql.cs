/*
 * Adds an optional WHERE clause to a DELETE command held in the StringBuilder it was given, and
 * runs it through the SqlClient singleton; without a clause the delete has no condition.
 */
using System.Text;

namespace ResTransfer.SQL
{
    public class DeleteSql : SqlClient
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="command"></param>
        public DeleteSql(StringBuilder command)
        {
            CommandStr = command;
        }

        public DeleteSql Where(string queryString)
        {
            if (!string.IsNullOrEmpty(queryString))
            {
                CommandStr.Append(" Where ");
                CommandStr.Append(queryString);
            }
            return this;
        }

        /// <summary>
        /// 执行函数
        /// </summary>
        public void DoCommand()
        {
            Instance.ExecuteCommand(CommandStr.ToString());
        }
    }
}
