using System;
using System.Runtime.InteropServices;

namespace SQLiteWrapper
{
    /// <summary>
    /// The native sqlite3 entry points, called with the statement text as an unmanaged ANSI copy.
    /// </summary>
    public static class SQLiteUnsafeNativeMethods
    {
        private const string SQLiteLibrary = "sqlite3";

        /// <summary>
        /// Called once for each result row of sqlite3_exec.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int ExecCallback(IntPtr arg, int columnCount, IntPtr values, IntPtr names);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_open(IntPtr filename, ref IntPtr db);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_close(IntPtr db);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_exec(IntPtr db, IntPtr sql, ExecCallback callback, IntPtr arg, ref IntPtr errorMessage);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_prepare(IntPtr db, IntPtr sql, int byteCount, ref IntPtr statement, ref IntPtr tail);

        /// <summary>
        /// A destructor of IntPtr.Zero (SQLITE_STATIC) makes SQLite read the bytes in place until the
        /// statement is stepped.
        /// </summary>
        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_bind_blob(IntPtr statement, int index, byte[] value, int byteCount, IntPtr destructor);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_step(IntPtr statement);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_finalize(IntPtr statement);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_column_int(IntPtr statement, int column);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr sqlite3_column_blob(IntPtr statement, int column);

        [DllImport(SQLiteLibrary, CallingConvention = CallingConvention.Cdecl)]
        public static extern int sqlite3_column_bytes(IntPtr statement, int column);
    }
}
