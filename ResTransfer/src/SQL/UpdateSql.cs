/*
 * Builds an UPDATE command by appending a SET list and then a WHERE clause to the StringBuilder it
 * was given, and runs it through the SqlClient singleton.
 */
using System.Text;

namespace ResTransfer.SQL
{
    public class UpdateSql : SqlClient
    {
        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="command"></param>
        public UpdateSql(StringBuilder command)
        {
            CommandStr = command;
        }

        /// <summary>
        /// Call this before Where: text is appended in call order, so the SET part must come first
        /// to give valid SQL.
        /// </summary>
        public UpdateSql SetParamValue(string updateParams)
        {
            if (!string.IsNullOrEmpty(updateParams))
            {
                CommandStr.Append(" SET ");
                CommandStr.Append(updateParams);
            }
            return this;
        }

        public UpdateSql Where(string queryString)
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
