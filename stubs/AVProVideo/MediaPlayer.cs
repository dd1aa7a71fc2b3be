// Stand-in for AVPro Video (RenderHeads.Media.AVProVideo): the player component. It opens a file, plays it
// on the frame loop and raises its events from Update, as AVPro does; no frame or sound is decoded.
// Control keeps the playback position (it advances while playing, stops at the end unless looping),
// the looping flag and the volume. The duration, the video size and whether there are video and audio
// tracks are read from an MP4/MOV file's boxes ('mvhd', 'tkhd', 'hdlr'); for any other file they are
// unknown (0, none) and the clip plays until it is closed.
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public partial class MediaPlayer : MonoBehaviour, ITextureProducer, IMediaControl, IMediaInfo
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
        private bool m_Open;
        private bool m_Looping;
        private float m_Volume = 1f;
        private int m_Width;
        private int m_Height;
        private bool m_HasVideo;
        private bool m_HasAudio;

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

        public IMediaControl Control { get { return this; } }

        public IMediaInfo Info { get { return this; } }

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
            m_Open = true;
            try
            {
                using (var reader = new BinaryReader(File.OpenRead(fullPath)))
                    ReadBoxes(reader, reader.BaseStream.Length);
            }
            catch (IOException)
            {
            }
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
            m_Open = false;
            m_TimeSeconds = 0f;
            m_DurationSeconds = 0f;
            m_Width = m_Height = 0;
            m_HasVideo = m_HasAudio = false;
        }

        void IMediaControl.Play()
        {
            if (m_Open && !m_Playing)
            {
                m_Playing = true;
                m_Pending.Add(MediaPlayerEvent.EventType.Started);
            }
        }

        void IMediaControl.Pause()
        {
            m_Playing = false;
        }

        void IMediaControl.Stop()
        {
            m_Playing = false;
        }

        void IMediaControl.Rewind()
        {
            m_TimeSeconds = 0f;
        }

        void IMediaControl.Seek(float timeMs)
        {
            m_TimeSeconds = Mathf.Max(0f, timeMs / 1000f);
            if (m_DurationSeconds > 0f)
                m_TimeSeconds = Mathf.Min(m_TimeSeconds, m_DurationSeconds);
        }

        void IMediaControl.SetLooping(bool looping)
        {
            m_Looping = looping;
        }

        void IMediaControl.SetVolume(float volume)
        {
            m_Volume = Mathf.Clamp01(volume);
        }

        float IMediaControl.GetVolume()
        {
            return m_Volume;
        }

        float IMediaControl.GetCurrentTimeMs()
        {
            return m_TimeSeconds * 1000f;
        }

        bool IMediaControl.IsPlaying()
        {
            return m_Playing;
        }

        float IMediaInfo.GetDurationMs()
        {
            return m_DurationSeconds * 1000f;
        }

        int IMediaInfo.GetVideoWidth()
        {
            return m_Width;
        }

        int IMediaInfo.GetVideoHeight()
        {
            return m_Height;
        }

        bool IMediaInfo.HasVideo()
        {
            return m_HasVideo;
        }

        bool IMediaInfo.HasAudio()
        {
            return m_HasAudio;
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
                if (m_DurationSeconds > 0f && m_TimeSeconds >= m_DurationSeconds && m_Looping)
                    m_TimeSeconds %= m_DurationSeconds;
                else if (m_DurationSeconds > 0f && m_TimeSeconds >= m_DurationSeconds)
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

        // Walks the ISO media boxes down through the movie, its tracks and their media: the movie header
        // gives duration / timescale, a track header its size (16.16 fixed point, 0 for sound), a handler
        // its kind ('vide' or 'soun'). Any other file holds none of them.
        private void ReadBoxes(BinaryReader reader, long end)
        {
            while (reader.BaseStream.Position + 8 <= end)
            {
                long start = reader.BaseStream.Position;
                long size = ReadUInt32(reader);
                string type = Encoding.ASCII.GetString(reader.ReadBytes(4));
                if (size == 1)
                    size = (long)ReadUInt64(reader);
                else if (size == 0)
                    size = end - start;
                if (size < 8 || start + size > end)
                    break;
                if (type == "moov" || type == "trak" || type == "mdia")
                    ReadBoxes(reader, start + size);
                else if (type == "mvhd")
                {
                    bool wide = reader.ReadByte() == 1;
                    reader.ReadBytes(3 + (wide ? 16 : 8));
                    uint timescale = ReadUInt32(reader);
                    ulong duration = wide ? ReadUInt64(reader) : ReadUInt32(reader);
                    m_DurationSeconds = timescale == 0 ? 0f : (float)((double)duration / timescale);
                }
                else if (type == "tkhd" && size >= 16)
                {
                    reader.BaseStream.Position = start + size - 8;
                    int width = (int)(ReadUInt32(reader) >> 16), height = (int)(ReadUInt32(reader) >> 16);
                    if (width > 0 && height > 0)
                    {
                        m_Width = width;
                        m_Height = height;
                    }
                }
                else if (type == "hdlr")
                {
                    reader.ReadBytes(8);
                    string handler = Encoding.ASCII.GetString(reader.ReadBytes(4));
                    m_HasVideo |= handler == "vide";
                    m_HasAudio |= handler == "soun";
                }
                reader.BaseStream.Position = start + size;
            }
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
