/*
 * Caches animation frames in a SQLite table, one row per frame keyed by its frame number, with the
 * encoded bytes, width, height and delay. Init must run first: it opens a fresh database file
 * through SQLitePlugin and creates the table, and later calls reuse the stored handle and table
 * name. Release closes the handle and deletes the file, so the cache lasts only one session.
 */
using System;
using UnityEngine;

namespace SQLitePlugin
{
    public class ImageDB
    {
        private IntPtr _imgDB;
        private string _dbPath;
        private string _dbName;
        private string _tableName;

        public void Init(string dbPath , string dbName , string tableName)
        {
            _imgDB = SQLitePlugin.CreateDB(dbPath, dbName);
            _dbPath = dbPath;
            _dbName = dbName;
            _tableName = tableName;
            //init tb
            SQLitePlugin.CreateTable(_imgDB,
                                     _tableName,
                                    new string[] { "iframe", "frameData", "frameWidth", "frameHeight", "frameDelay" },
                                    new string[] { "integer", "blob", "integer", "integer", "integer" }
                );
        }

        /// <summary>
        /// Frames with null data are dropped before any SQL runs. The column and type lists must
        /// match the ones Init gave to CreateTable.
        /// </summary>
        public void CacheImageData(int index, float width, float height , float delay, byte[] data)
        {
            if (data == null)
                return;
            SQLitePlugin.InsertData(_imgDB,
                                  _tableName,
                                  new string[] { "iframe", "frameData", "frameWidth", "frameHeight", "frameDelay" }, 
                                  new string[] { "integer", "blob", "integer", "integer", "integer" },
                                  new object[] { index , data, width, height, delay } 
                );
        }

        /// <summary>
        /// row is matched against the iframe value, not a row position. A negative value returns
        /// null without a query.
        /// </summary>
        public byte[] GetCacheImgData(int row)
        {
            byte[] _data = null;
            if (row < 0)
                return _data;

            _data = SQLitePlugin.GetCachingBlobData(_imgDB,_tableName, row, 1);
            return _data;
        }

        public int GetCacheImgWidth(int row)
        {
            int _w = 0;
            // Column 2 of select * is frameWidth in the order Init created. An unmatched frame
            // gives -1.
            _w = SQLitePlugin.GetCachingData(_imgDB,_tableName, row, 2);
            return _w;
        }

        public int GetCacheImgHeight(int row)
        {
            int _h = 0;
            _h = SQLitePlugin.GetCachingData(_imgDB,_tableName, row, 3);
            return _h;
        }

        public void Release()
        {
            SQLitePlugin.ReleaseDB(_imgDB, _dbPath, _dbName);           
        }

    }

}
