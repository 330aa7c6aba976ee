// Stand-in for Managed DirectX's DirectSound (Microsoft.DirectX.DirectSound), which can't be had
// here. There is no sound card: a SecondaryBuffer's play cursor moves through the buffer in real
// time, signals the notification events it passes, and writes what it passes into the WAV file
// named by the environment variable DIRECTSOUND_WAV. Only the members MorseTX calls are here.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Microsoft.DirectX.DirectSound
{
    public enum CooperativeLevel { Priority = 1 }

    public enum WaveFormatTag : short { Pcm = 1 }

    [Flags]
    public enum BufferDescriptionFlags { GetCurrentPosition2 = 1, ControlPositionNotify = 2, GlobalFocus = 4 }

    public enum LockFlag { None = 0, EntireBuffer = 1 }

    public enum BufferPlayFlags { Looping = 1 }

    public struct WaveFormat
    {
        public WaveFormatTag FormatTag;
        public short Channels;
        public int SamplesPerSecond;
        public int AverageBytesPerSecond;
        public short BlockAlign;
        public short BitsPerSample;
    }

    public struct BufferPositionNotify
    {
        public int Offset;
        public IntPtr EventNotifyHandle;
    }

    public struct BufferCaps
    {
        public int BufferBytes;
    }

    public class BufferDescription
    {
        internal WaveFormat Format;
        public int BufferBytes;
        public BufferDescriptionFlags Flags;
        public bool ControlVolume;

        public BufferDescription(WaveFormat format)
        {
            Format = format;
        }
    }

    /// <summary>
    /// The sound card. The stand-in has no window to bind to, so the cooperative level is only taken.
    /// </summary>
    public class Device : IDisposable
    {
        public void SetCooperativeLevel(IntPtr owner, CooperativeLevel level)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Notify
    {
        private SecondaryBuffer m_buffer;

        public Notify(SecondaryBuffer buffer)
        {
            m_buffer = buffer;
        }

        /// <summary>
        /// The buffer signals the event of each position when its play cursor passes the offset.
        /// </summary>
        public void SetNotificationPositions(BufferPositionNotify[] positions, int count)
        {
            m_buffer.SetNotify(positions, count);
        }
    }

    /// <summary>
    /// A looping buffer whose play cursor moves at the format's AverageBytesPerSecond. Moving the
    /// cursor, recording the bytes it passes and Write share one lock, so a write right behind the
    /// cursor never overwrites bytes that are not yet recorded.
    /// </summary>
    public class SecondaryBuffer : IDisposable
    {
        private readonly object m_lock = new object();
        private readonly byte[] m_data;
        private readonly WaveFormat m_format;
        private BufferPositionNotify[] m_notify = new BufferPositionNotify[0];
        private EventWaitHandle[] m_events = new EventWaitHandle[0];
        private int m_position;
        private long m_passed;
        private bool m_playing;
        private readonly Stopwatch m_clock = new Stopwatch();
        private Timer m_timer;
        private BinaryWriter m_wav;

        public SecondaryBuffer(BufferDescription description, Device device)
        {
            m_format = description.Format;
            m_data = new byte[description.BufferBytes];
            Caps = new BufferCaps { BufferBytes = description.BufferBytes };
        }

        public BufferCaps Caps { get; }

        public int PlayPosition
        {
            get { lock (m_lock) { Advance(); return m_position; } }
        }

        /// <summary>
        /// Nothing is ahead of the cursor in a stand-in, so writing is safe from the play cursor on.
        /// </summary>
        public int WritePosition
        {
            get { return PlayPosition; }
        }

        internal void SetNotify(BufferPositionNotify[] positions, int count)
        {
            lock (m_lock)
            {
                m_notify = new BufferPositionNotify[count];
                m_events = new EventWaitHandle[count];
                for (int i = 0; i < count; i++)
                {
                    m_notify[i] = positions[i];
                    m_events[i] = new EventWaitHandle(false, EventResetMode.AutoReset);
                    m_events[i].SafeWaitHandle = new SafeWaitHandle(positions[i].EventNotifyHandle, false);
                }
            }
        }

        /// <summary>
        /// Writes the bytes of data from offset on, wrapping round the end of the buffer.
        /// </summary>
        public void Write(int offset, Array data, LockFlag flags)
        {
            lock (m_lock)
            {
                Advance();
                if (flags == LockFlag.EntireBuffer)
                {
                    offset = 0;
                }
                int count = Math.Min(Buffer.ByteLength(data), m_data.Length);
                int first = Math.Min(count, m_data.Length - offset);
                Buffer.BlockCopy(data, 0, m_data, offset, first);
                Buffer.BlockCopy(data, first, m_data, 0, count - first);
            }
        }

        public void SetCurrentPosition(int position)
        {
            lock (m_lock)
            {
                Advance();
                m_position = position % m_data.Length;
            }
        }

        /// <summary>
        /// Starts the cursor where it stands; it wraps at the end of the buffer until Stop.
        /// </summary>
        public void Play(int priority, BufferPlayFlags flags)
        {
            lock (m_lock)
            {
                if (m_playing)
                {
                    return;
                }
                string wavFil = Environment.GetEnvironmentVariable("DIRECTSOUND_WAV");
                if (!string.IsNullOrEmpty(wavFil))
                {
                    m_wav = new BinaryWriter(File.Create(wavFil));
                    m_wav.Write(new byte[44]);
                }
                m_passed = 0;
                m_clock.Restart();
                m_playing = true;
                m_timer = new Timer(delegate { lock (m_lock) { Advance(); } }, null, 0, 5);
            }
        }

        /// <summary>
        /// Halts the cursor and completes the WAV file.
        /// </summary>
        public void Stop()
        {
            lock (m_lock)
            {
                Advance();
                m_playing = false;
                if (m_timer != null)
                {
                    m_timer.Dispose();
                    m_timer = null;
                }
                if (m_wav != null)
                {
                    SkrivWavHoved();
                    m_wav.Close();
                    m_wav = null;
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Moves the cursor to where the clock says it is, recording and notifying on the way.
        /// </summary>
        private void Advance()
        {
            if (!m_playing)
            {
                return;
            }
            long target = m_clock.ElapsedTicks * m_format.AverageBytesPerSecond / Stopwatch.Frequency;
            target -= target % m_format.BlockAlign;
            while (m_passed < target)
            {
                int count = (int)Math.Min(target - m_passed, m_data.Length - m_position);
                if (m_wav != null)
                {
                    m_wav.Write(m_data, m_position, count);
                }
                for (int i = 0; i < m_notify.Length; i++)
                {
                    if (m_notify[i].Offset >= m_position && m_notify[i].Offset < m_position + count)
                    {
                        m_events[i].Set();
                    }
                }
                m_position = (m_position + count) % m_data.Length;
                m_passed += count;
            }
        }

        /// <summary>
        /// PCM header in front of the recorded bytes.
        /// </summary>
        private void SkrivWavHoved()
        {
            int dataBytes = (int)m_wav.BaseStream.Length - 44;
            m_wav.Seek(0, SeekOrigin.Begin);
            m_wav.Write(Encoding.ASCII.GetBytes("RIFF"));
            m_wav.Write(36 + dataBytes);
            m_wav.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            m_wav.Write(16);
            m_wav.Write((short)m_format.FormatTag);
            m_wav.Write(m_format.Channels);
            m_wav.Write(m_format.SamplesPerSecond);
            m_wav.Write(m_format.AverageBytesPerSecond);
            m_wav.Write(m_format.BlockAlign);
            m_wav.Write(m_format.BitsPerSample);
            m_wav.Write(Encoding.ASCII.GetBytes("data"));
            m_wav.Write(dataBytes);
        }
    }
}
