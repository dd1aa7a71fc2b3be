/*
 * Wraps raw SQLite native calls in static helpers that build SQL text, copy it into unmanaged ANSI
 * memory and run it against a database handle. CreateDB starts from a deleted file and returns a
 * handle or IntPtr.Zero. The table, insert and query methods take that handle, and ReleaseDB
 * closes it and removes the file. Table and column names pass through QuoteIdentifier and non-blob
 * values through FormatValue before they are spliced into the text, while a blob is bound as a
 * parameter. Most failures are logged through Unity and reported as false, -1 or null.
 */
using System.IO;
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using SQLiteWrapper;
using UnityEngine;

namespace SQLitePlugin
{
    public class SQLitePlugin
    {
        //db
        public static IntPtr CreateDB(string path, string name)
        {
            // An empty or null name returns IntPtr.Zero without touching the disk.
            IntPtr _db = IntPtr.Zero;
            if (string.IsNullOrEmpty(name))
                return _db;

            // Any existing file at the combined path is deleted first, so each open begins with no
            // tables or rows. For example, path cache and name img.db give cache/img.db on
            // Unix-style paths.
            string _dbPath = Path.Combine(path , name);
            if (File.Exists(_dbPath))
            {
                File.Delete(_dbPath);
            }
            // sqlite3_open reads a zero-terminated ANSI copy held in unmanaged memory, which is
            // freed after the call whether the open succeeded or failed.
            IntPtr m_dbPath = Marshal.StringToHGlobalAnsi(_dbPath);
            ResultCode _result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_open(m_dbPath, ref _db);
            if(ResultCode.OK != _result_code)
            {
                UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:CreateDB info: Create DB Failed " + _result_code);
                // The handle sqlite3_open still hands back on failure is closed, and IntPtr.Zero,
                // which callers check for, is returned instead.
                SQLiteUnsafeNativeMethods.sqlite3_close(_db);
                _db = IntPtr.Zero;
            }
            Marshal.FreeHGlobal(m_dbPath);
            return _db;
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any inner quote, so my"tbl becomes "my""tbl"
        /// and the quote is read as part of the name. Null stays null.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return name == null ? null : "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Strings become single-quoted literals with inner apostrophes doubled, so O'Neil becomes
        /// 'O''Neil'. Any other value is written with the invariant culture, so 1.5f prints as 1.5
        /// even where the local decimal separator is a comma.
        /// </summary>
        private static string FormatValue(object value)
        {
            string _text = value as string;
            if (_text != null)
                return "'" + _text.Replace("'", "''") + "'";
            return string.Format(CultureInfo.InvariantCulture, "{0}", value);
        }


        //table
        public static bool CreateTable(IntPtr dbPtr , string tableName , string[] colNames , string[] parameters)
        {
            bool _result = false;
            if (dbPtr == IntPtr.Zero)
                return _result;
            try
            {
                // The finished command looks like create table "t" ("iframe" integer,"frameData"
                // blob), with one name and type per pair. A null column list leaves the column
                // part out.
                string _command = string.Format("create table {0} ", QuoteIdentifier(tableName));
                if (colNames != null)
                {
                    _command += "(";
                    for (int i = 0; i < colNames.Length; i++)
                    {

                        // parameters must have at least as many entries as colNames. A shorter
                        // array throws inside the loop, and the catch logs it before false is
                        // returned.
                        _command += string.Format("{0} {1}", QuoteIdentifier(colNames[i]), parameters[i]);
                        if (i + 1 != colNames.Length)
                        {
                            _command += ",";
                        }
                    }
                    _command += ")";
                }
                UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:CreateTable info: command " + _command);
                IntPtr _error_message = IntPtr.Zero;
                IntPtr m_command = Marshal.StringToHGlobalAnsi(_command);
                // No callback is passed, so sqlite3_exec only runs the statement. The result is
                // true only for OK, so creating a table that already exists gives false.
                ResultCode _result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_exec(dbPtr, m_command, null, IntPtr.Zero, ref _error_message);
                if (ResultCode.OK != _result_code)
                {
                    UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:CreateTable info: Create TB Failed " + _result_code);
                }
                _result = ResultCode.OK == _result_code;
                Marshal.FreeHGlobal(m_command);

            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:CreateTable info: Create TB Exception " + ex.StackTrace);
            }
            return _result;
        }

        //table
        public static void DeleteTable(IntPtr dbPtr, string[] tableNames)
        {
            if (dbPtr == IntPtr.Zero)
                return;
            if (tableNames == null)
                return;
            string _command = string.Empty;
            try
            {
                // Each table is dropped by its own exec call, so a failed drop is logged and the
                // loop moves on to the next name. Null or empty names are skipped.
                for (int i = 0; i < tableNames.Length; i++)
                {
                    if (string.IsNullOrEmpty(tableNames[i]))
                        continue;
                    _command =string.Format("drop table {0}", QuoteIdentifier(tableNames[i]));
                    IntPtr _error_message = IntPtr.Zero;
                    IntPtr m_command = Marshal.StringToHGlobalAnsi(_command);
                    ResultCode _result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_exec(dbPtr, m_command, null, IntPtr.Zero, ref _error_message);
                    if (ResultCode.OK != _result_code)
                    {
                        UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:CreateTable info: Delete TB Failed " + _result_code);
                    }
                    Marshal.FreeHGlobal(m_command);
                }
            }
            catch (System.Exception ex)
            {
                UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:CreateTable info: Delete TB Exception " + ex.StackTrace);
            }
        }

        public static bool InsertData(IntPtr dbPtr, string tableName , string[] keyNames , string[] parameters , object[] val)
        {
            bool _result =  false;
           try
            {
                // For ImageDB the finished text reads insert into "t"
                // ("iframe","frameData","frameWidth","frameHeight","frameDelay")
                // values(3,?,64,64,0.1). Only the blob is left as a parameter.
                string _command = string.Format("insert into {0}", QuoteIdentifier(tableName));
                if (keyNames != null)
                {
                    _command += " (";
                    for (int i = 0; i < keyNames.Length; i++)
                    {
                        _command += string.Format("{0}", QuoteIdentifier(keyNames[i]));
                        if (i + 1 != keyNames.Length)
                        {
                            _command += ",";
                        }
                    }
                    _command += ")";
                }
               
                int _blob_index = 0;
                int _blob_number = 0;
                _command += " values(";
                if (val != null)
                {
                    for (int i = 0; i < val.Length; i++)
                    {
                        // parameters is indexed alongside val, so it must be at least as long. The
                        // match against "blob" is exact and case-sensitive.
                        if (!parameters[i].Equals("blob"))
                        {
                            _command += FormatValue(val[i]);
                        }
                        else
                        {
                            // This holds the array position of the blob value; SQLite numbers
                            // bind parameters from 1 in the order of the "?" marks.
                            _blob_index = i;
                            _blob_number++;
                            _command += "?";
                        }

                        if (i + 1 < val.Length)
                        {
                            _command += ",";
                        }
                    }
                }

                _command += ")";
                IntPtr m_command = Marshal.StringToHGlobalAnsi(_command);
                IntPtr _result_statement = IntPtr.Zero;
                IntPtr _error_message = IntPtr.Zero;
                byte[] _data = null;
                // If no column is a blob, nothing is read or bound.
                if (_blob_number > 0)
                {
                    // The value at the recorded blob position is read as a byte array, and its
                    // Length gives the byte count passed to the bind.
                    _data = val[_blob_index] as byte[];
                }
                // A negative byte length reads the text up to its terminating zero, whatever the
                // byte count of its characters.
                ResultCode _result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_prepare(dbPtr, m_command, -1, ref _result_statement, ref _error_message);
                if (ResultCode.OK != _result_code)
                {
					Debug.Log(" ## Uni Output ## cls:SQLitePlugin func:InsertData info: sql prepare code " + _result_code);
                    return _result;
                }
                // A destructor of -1 (SQLITE_TRANSIENT) makes SQLite copy the bytes, since the
                // managed array is pinned only for the call.
                _result_code = _blob_number > 0 ? (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_bind_blob(_result_statement, _blob_number, _data, _data.Length, new IntPtr(-1)) : ResultCode.OK;
                if (ResultCode.OK != _result_code)
                {
                    Debug.Log(" ## Uni Output ## cls:SQLitePlugin func:InsertData info: sql bind code " + _result_code);
                    return _result;
                }

                // A successful insert reports Done rather than Row. Only then is the statement
                // finalized, the command freed and true returned.
                _result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_step(_result_statement);
                if (_result_code != ResultCode.Done)
                {
                    Debug.Log(" ## Uni Output ## cls:SQLitePlugin func:InsertData info: sql step code " + _result_code);
                    return _result;
                }

                SQLiteUnsafeNativeMethods.sqlite3_finalize(_result_statement);
                Marshal.FreeHGlobal(m_command);
                _result = true;
            }
           catch (System.Exception ex)
           {
               UnityEngine.Debug.Log("## Uni Output ## cls:SQLitePlugin func:InsertData info: Insert Data Exception " + ex.StackTrace);
           }
           return _result;
        }


        /// <summary>
        /// Runs select * for the row whose iframe equals row and reads column col as an integer,
        /// counting from 0 in table order. IntPtr.Zero or no matching row gives -1.
        /// </summary>
        public static int GetCachingData(IntPtr dbPtr, string tableName, int row , int col)
        {
            int _data = -1;
            if (dbPtr == IntPtr.Zero)
                return _data;
            try
            {
                // A single step follows, so when several rows share the same iframe only the first
                // one returned is read.
                string _command = string.Format("select * from {0} where iframe={1}", QuoteIdentifier(tableName), row);
                IntPtr _command_ptr = Marshal.StringToHGlobalAnsi(_command);
                IntPtr _result_statement = IntPtr.Zero;
                IntPtr _error_message = IntPtr.Zero;
                SQLiteUnsafeNativeMethods.sqlite3_prepare(dbPtr, _command_ptr, -1, ref _result_statement, ref _error_message);
                // The command text is freed right after prepare, because the compiled statement no
                // longer needs it.
                Marshal.FreeHGlobal(_command_ptr);
                ResultCode result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_step(_result_statement);
                if (result_code == ResultCode.Row)
                {
                    // sqlite3_column_int converts whatever is stored to an integer, so a stored
                    // real is truncated toward zero.
                    _data = SQLiteUnsafeNativeMethods.sqlite3_column_int(_result_statement, col);
                }
                SQLiteUnsafeNativeMethods.sqlite3_finalize(_result_statement);
                return _data;
            }
            catch (System.Exception ex)
            {
                Debug.Log("## Uni Output ## cls:SQLitePlugin func:GetCachingData info: get caching data exception " + ex.StackTrace);
                return _data;
            }
        }

        /// <summary>
        /// Works like GetCachingData but returns the bytes of column col. It returns null when the
        /// handle is IntPtr.Zero or no row has that iframe.
        /// </summary>
        public static byte[] GetCachingBlobData(IntPtr dbPtr, string tableName, int row, int col)
        {
            byte[] _data = null;
            if (dbPtr == IntPtr.Zero)
                return _data;
            try
            {
                string _command = string.Format("select * from {0} where iframe={1}", QuoteIdentifier(tableName), row);
                IntPtr _command_ptr = Marshal.StringToHGlobalAnsi(_command);
                IntPtr _result_statement = IntPtr.Zero;
                IntPtr _error_message = IntPtr.Zero;
                SQLiteUnsafeNativeMethods.sqlite3_prepare(dbPtr, _command_ptr, -1, ref _result_statement, ref _error_message);
                Marshal.FreeHGlobal(_command_ptr);
                ResultCode result_code = (ResultCode)SQLiteUnsafeNativeMethods.sqlite3_step(_result_statement);
                if (result_code == ResultCode.Row)
                {
                    // The pointer from sqlite3_column_blob stays valid only until the statement is
                    // stepped again or finalized, so the bytes are copied into a managed array
                    // before finalize. The byte count is read after the blob pointer, the order
                    // SQLite expects.
                    IntPtr ptr_data = SQLiteUnsafeNativeMethods.sqlite3_column_blob(_result_statement, col);
                    int _nbyte = SQLiteUnsafeNativeMethods.sqlite3_column_bytes(_result_statement, col);
                    _data = new byte[_nbyte];
                    Marshal.Copy(ptr_data, _data , 0 , _nbyte);
                }
                SQLiteUnsafeNativeMethods.sqlite3_finalize(_result_statement);
                return _data;
            }
            catch (System.Exception ex)
            {
                Debug.Log("## Uni Output ## cls:SQLitePlugin func:GetCachingData info: get caching data exception " + ex.StackTrace);
                return _data;
            }
        }


        /// <summary>
        /// Closes the handle, runs a full collection and waits for pending finalizers, and only
        /// then deletes the file built from path and name. Any exception along the way is logged,
        /// not thrown.
        /// </summary>
        public static void ReleaseDB(IntPtr dbPtr , string path = null , string name = null)
        {
            try
            {
                SQLiteUnsafeNativeMethods.sqlite3_close(dbPtr);
                GC.Collect();
                GC.WaitForPendingFinalizers();
                string _dbPath = Path.Combine(path, name);
                if (File.Exists(_dbPath))
                {
                    File.Delete(_dbPath);
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("## Uni Output ## cls:SQLitePlugin func:ReleaseDB info: Release DB exception " + ex.StackTrace);
            }

        }
    }
}
