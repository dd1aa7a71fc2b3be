/*
 * Keeps one process-wide map from FileInstance objects to file path strings, reached through a
 * lazily created singleton. Every read and write locks on the dictionary itself, so threads can
 * add, remove, look up by instance or by path, and clear entries without racing. Adding an
 * instance that is already present replaces its path.
 */
using System;
using System.Collections.Generic;
using PriviZo.PPTFile;


namespace EltaTix
{
    public class PPTFileRecord
    {
        private PPTFileRecord() { }

        private static PPTFileRecord instance = null;
        private static object locker = new object();
        public static PPTFileRecord Instance
        {
            get
            {
                // The outer check skips the lock once the instance exists; the inner check stops
                // two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new PPTFileRecord();
                        }
                    }
                }
                return instance;
            }
        }

        private Dictionary<FileInstance, string> dicFiles = new Dictionary<FileInstance, string>();

        public void Add(FileInstance file, string filePath)
        {
            // A null file or an empty path is ignored, so no entry ever holds an empty path.
            if (file != null && !string.IsNullOrEmpty(filePath))
            {
                lock (dicFiles)
                {
                    dicFiles[file] = filePath;
                }
            }
        }

        public void Remove(FileInstance file)
        {
            if (file != null)
            {
                lock (dicFiles)
                {
                    if (dicFiles.ContainsKey(file))
                    {
                        dicFiles.Remove(file);
                    }
                }
            }
        }

        public bool Contains(FileInstance file)
        {
            bool contains = false;
            if(file != null)
            {
                lock (dicFiles)
                {
                    contains = dicFiles.ContainsKey(file);
                }
            }
            return contains;
        }

        public FileInstance GetFile(string filePath)
        {
            FileInstance file = null;
            if (!string.IsNullOrEmpty(filePath))
            {
                lock (dicFiles)
                {
                    // This lookup scans every entry, comparing paths with case-sensitive string
                    // CompareTo, and returns the first match; if two instances share a path,
                    // dictionary enumeration order decides which one is returned.
                    foreach (FileInstance f in dicFiles.Keys)
                    {
                        if (dicFiles[f].CompareTo(filePath) == 0)
                        {
                            file = f;
                            break;
                        }
                    }
                }
            }
            return file;
        }

        public string GetFilePath(FileInstance file)
        {
            // An empty string means not recorded, which is unambiguous because Add never stores an
            // empty path.
            string filePath = string.Empty;
            if(file != null)
            {
                lock (dicFiles) 
                {
                    if (dicFiles.ContainsKey(file))
                    {
                        filePath = dicFiles[file];
                    }
                }
            }
            return filePath;
        }

        public void Clear()
        {
            lock (dicFiles) 
            {
                dicFiles.Clear();
            }
        }
    }
}
