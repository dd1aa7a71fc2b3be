// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): the player component. It opens a file, plays it
// on the frame loop and raises its events from Update, as AVPro does; no frame or sound is decoded.
// The duration is read from an MP4/MOV file's movie header ('moov'/'mvhd'); for any other file it is
// unknown (0) and the clip plays until it is closed.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public partial class MediaPlayer : MonoBehaviour, ITextureProducer
    {
        public enum FileLocation
        {
            AbsolutePathOrURL,
            RelativeToProjectFolder,
            RelativeToStreamingAssetsFolder,
        }

        public string m_VideoPath;
        public bool m_AutoOpen = true;
        public bool m_AutoStart = true;

        private MediaPlayerEvent m_events;
        private readonly List<MediaPlayerEvent.EventType> m_Pending = new List<MediaPlayerEvent.EventType>();
        private bool m_Playing;
        private float m_TimeSeconds;
        private float m_DurationSeconds;

        public MediaPlayerEvent Events
        {
            get
            {
                if (m_events == null)
                    m_events = new MediaPlayerEvent();
                return m_events;
            }
        }

        public ITextureProducer TextureProducer { get { return this; } }

        public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay = true)
        {
            CloseVideo();
            m_VideoPath = path;
            string fullPath = path;
            if (location == FileLocation.RelativeToStreamingAssetsFolder)
                fullPath = Path.Combine(Application.streamingAssetsPath, path);
            else if (location == FileLocation.RelativeToProjectFolder)
                fullPath = Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
            if (string.IsNullOrEmpty(path) || !File.Exists(fullPath))
            {
                Debug.LogError("[AVProVideo] Error: File not found " + fullPath);
                m_Pending.Add(MediaPlayerEvent.EventType.Error);
                return false;
            }
            m_DurationSeconds = ReadDurationSeconds(fullPath);
            m_Pending.Add(MediaPlayerEvent.EventType.MetaDataReady);
            m_Pending.Add(MediaPlayerEvent.EventType.ReadyToPlay);
            if (autoPlay)
            {
                m_Pending.Add(MediaPlayerEvent.EventType.Started);
                m_Pending.Add(MediaPlayerEvent.EventType.FirstFrameReady);
            }
            return true;
        }

        public void CloseVideo()
        {
            if (m_Playing || m_Pending.Count > 0)
                Raise(MediaPlayerEvent.EventType.Closing);
            m_Pending.Clear();
            m_Playing = false;
            m_TimeSeconds = 0f;
            m_DurationSeconds = 0f;
        }

        public Texture GetTexture(int index = 0)
        {
            // Nothing is decoded, so no frame texture is ever produced.
            return null;
        }

        public bool RequiresVerticalFlip()
        {
            return false;
        }

        private void Update()
        {
            if (m_Playing)
            {
                m_TimeSeconds += Time.deltaTime;
                if (m_DurationSeconds > 0f && m_TimeSeconds >= m_DurationSeconds)
                {
                    m_TimeSeconds = m_DurationSeconds;
                    m_Playing = false;
                    Raise(MediaPlayerEvent.EventType.FinishedPlaying);
                }
            }
            var pending = m_Pending.ToArray();
            m_Pending.Clear();
            foreach (var type in pending)
            {
                if (type == MediaPlayerEvent.EventType.Started)
                    m_Playing = true;
                Raise(type);
            }
        }

        private void OnDestroy()
        {
            CloseVideo();
        }

        private void Raise(MediaPlayerEvent.EventType type)
        {
            Events.Invoke(this, type, type == MediaPlayerEvent.EventType.Error ? ErrorCode.LoadFailed : ErrorCode.None);
        }

        // Walks the ISO media boxes to the movie header and returns duration / timescale; 0 when absent.
        private static float ReadDurationSeconds(string path)
        {
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(path)))
                {
                    long end = reader.BaseStream.Length;
                    while (reader.BaseStream.Position + 8 <= end)
                    {
                        long start = reader.BaseStream.Position;
                        long size = ReadUInt32(reader);
                        string type = Encoding.ASCII.GetString(reader.ReadBytes(4));
                        if (size == 1)
                            size = (long)ReadUInt64(reader);
                        else if (size == 0)
                            size = end - start;
                        if (type == "moov")
                        {
                            end = start + size;
                            continue;
                        }
                        if (type == "mvhd")
                        {
                            bool wide = reader.ReadByte() == 1;
                            reader.ReadBytes(3 + (wide ? 16 : 8));
                            uint timescale = ReadUInt32(reader);
                            ulong duration = wide ? ReadUInt64(reader) : ReadUInt32(reader);
                            return timescale == 0 ? 0f : (float)((double)duration / timescale);
                        }
                        if (size < 8)
                            break;
                        reader.BaseStream.Position = start + size;
                    }
                }
            }
            catch (IOException)
            {
            }
            return 0f;
        }

        private static uint ReadUInt32(BinaryReader reader)
        {
            byte[] b = reader.ReadBytes(4);
            return b.Length < 4 ? 0u : (uint)(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]);
        }

        private static ulong ReadUInt64(BinaryReader reader)
        {
            return (ulong)ReadUInt32(reader) << 32 | ReadUInt32(reader);
        }
    }
}
