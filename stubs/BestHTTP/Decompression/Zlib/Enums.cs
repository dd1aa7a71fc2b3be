namespace BestHTTP.Decompression.Zlib
{
    public static class ZlibConstants
    {
        /// <summary>
        /// The maximum number of window bits for the Deflate compression algorithm.  The value is 15 bits.
        /// </summary>
        public const int WindowBitsMax = 15;  // 32K LZ77 window

        /// <summary>
        /// The default number of window bits for the Deflate compression algorithm.  The value is 15 bits.
        /// </summary>
        public const int WindowBitsDefault = 15;
        /// <summary>
        /// Zlib return codes. Zero means success, 1 means end of stream, and errors are negative.
        /// </summary>
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;

        /// <summary>
        /// The working buffer is 16384 bytes by default and never less than 1024.
        /// </summary>
        public const int WorkingBufferSizeDefault = 16384;

        public const int WorkingBufferSizeMin = 1024;
    }

    /// <summary>
    /// The numeric values tell the stream flavors apart. They are not counts or sizes.
    /// </summary>
    internal enum ZlibStreamFlavor { ZLIB = 1950, DEFLATE = 1951, GZIP = 1952 };

    internal enum BlockState
    {
        NeedMore = 0,      // block not completed, need more input or more output
        BlockDone,         // block flush performed
        FinishStarted,     // finish started, need only more output at next deflate
        FinishDone         // finish done, accept no more input or output
    };

    /// <summary>
    /// Numbered levels alias the named ones. None equals Level0, Default equals Level6, and
    /// BestCompression equals Level9.
    /// </summary>
    public enum CompressionLevel
    {
        None = 0,
        Level0 = 0,
        BestSpeed = 1,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5,
        Default = 6,
        Level6 = 6,
        Level7 = 7,
        Level8 = 8,
        BestCompression = 9,
        Level9 = 9,
    }

    internal enum DeflateFlavor { Store, Fast, Slow };

    /// <summary>
    ///   Describes how to flush the current deflate operation.
    /// </summary>
    /// <remarks>
    /// The different FlushType values are useful when using a Deflate in a streaming application.
    /// </remarks>
    public enum FlushType
    {
        None,

        Partial,

        Sync,

        Full,

        Finish,
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }

    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }
}
