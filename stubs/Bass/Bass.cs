// Stand-in for the Bass.Net wrapper over the BASS audio library and the sound device, written
// from the calls in uBass.cs and MainForm.cs. No sound is output: a stream downloads its WAVE
// file, reads the PCM header and keeps a playback clock that gives its position and state.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text;

namespace Un4seen.Bass
{
    public enum BASSInit { BASS_DEVICE_DEFAULT = 0 }

    public enum BASSActive { BASS_ACTIVE_STOPPED = 0, BASS_ACTIVE_PLAYING = 1, BASS_ACTIVE_STALLED = 2, BASS_ACTIVE_PAUSED = 3 }

    [Flags]
    public enum BASSFlag { BASS_DEFAULT = 0 }

    public enum BASSConfig { BASS_CONFIG_GVOL_STREAM = 5 }

    public enum BASSError { BASS_OK = 0, BASS_ERROR_FILEOPEN = 2, BASS_ERROR_HANDLE = 5, BASS_ERROR_POSITION = 7, BASS_ERROR_INIT = 8, BASS_ERROR_FILEFORM = 41 }

    public delegate void DOWNLOADPROC(IntPtr buffer, int length, IntPtr user);

    public static class BassNet
    {
        // The stand-in has no splash screen to remove, so the registration checks nothing.
        public static void Registration(string email, string key)
        {
        }
    }

    public static class Bass
    {
        class Channel
        {
            public int ByteRate;
            public long Length;
            public double Offset;
            public Stopwatch Clock = new Stopwatch();
            public bool Paused, Stopped = true;

            public double Seconds
            {
                get { return Math.Min(Offset + Clock.Elapsed.TotalSeconds, (double)Length / ByteRate); }
            }
        }

        static readonly Dictionary<int, Channel> channels = new Dictionary<int, Channel>();
        static bool initialized;
        static int lastHandle;
        static BASSError error;
        static int volume = 10000;

        /// <summary>
        /// The device, rate, flags and window are ignored, and a second call succeeds, where BASS
        /// fails with BASS_ERROR_ALREADY until BASS_Free is called.
        /// </summary>
        public static bool BASS_Init(int device, int freq, BASSInit flags, IntPtr win)
        {
            initialized = true;
            return Ok(true);
        }

        public static bool BASS_Free()
        {
            channels.Clear();
            initialized = false;
            return Ok(true);
        }

        /// <summary>
        /// Unlike BASS, which starts playing while the file is still arriving and hands the
        /// downloaded data to the DOWNLOADPROC, this stub downloads the whole file before it
        /// returns and ignores offset, flags, proc and user. It accepts only PCM WAVE data, where
        /// BASS also reads formats such as MP3 and OGG.
        /// </summary>
        public static int BASS_StreamCreateURL(string url, int offset, BASSFlag flags, DOWNLOADPROC proc, IntPtr user)
        {
            if (!initialized)
                return Fail(0, BASSError.BASS_ERROR_INIT);
            byte[] data;
            try
            {
                using (WebClient wc = new WebClient())
                    data = wc.DownloadData(url);
            }
            catch (WebException)
            {
                return Fail(0, BASSError.BASS_ERROR_FILEOPEN);
            }
            Channel c = ReadWave(data);
            if (c == null)
                return Fail(0, BASSError.BASS_ERROR_FILEFORM);
            channels[++lastHandle] = c;
            return Ok(lastHandle);
        }

        // Walks the RIFF chunks for the PCM format's byte rate and the data chunk's length.
        static Channel ReadWave(byte[] d)
        {
            if (d.Length < 12 || Encoding.ASCII.GetString(d, 0, 4) != "RIFF" || Encoding.ASCII.GetString(d, 8, 4) != "WAVE")
                return null;
            Channel c = new Channel();
            for (int p = 12; p + 8 <= d.Length; )
            {
                string id = Encoding.ASCII.GetString(d, p, 4);
                int size = BitConverter.ToInt32(d, p + 4);
                if (id == "fmt " && size >= 16 && p + 24 <= d.Length)
                {
                    if (BitConverter.ToInt16(d, p + 8) != 1)
                        return null;
                    c.ByteRate = BitConverter.ToInt32(d, p + 16);
                }
                else if (id == "data")
                    c.Length = Math.Min(size, d.Length - p - 8);
                p += 8 + size + (size & 1);
            }
            return c.ByteRate > 0 && c.Length > 0 ? c : null;
        }

        public static bool BASS_ChannelPlay(int handle, bool restart)
        {
            Channel c;
            if (!Find(handle, out c))
                return false;
            if (restart)
            {
                c.Offset = 0;
                c.Clock.Reset();
            }
            c.Clock.Start();
            c.Paused = c.Stopped = false;
            return Ok(true);
        }

        public static bool BASS_ChannelPause(int handle)
        {
            Channel c;
            if (!Find(handle, out c))
                return false;
            c.Clock.Stop();
            c.Paused = true;
            return Ok(true);
        }

        public static bool BASS_ChannelStop(int handle)
        {
            Channel c;
            if (!Find(handle, out c))
                return false;
            c.Clock.Stop();
            c.Stopped = true;
            return Ok(true);
        }

        public static bool BASS_StreamFree(int handle)
        {
            Channel c;
            return Find(handle, out c) && Ok(channels.Remove(handle));
        }

        /// <summary>
        /// This stub never reports BASS_ACTIVE_STALLED, which BASS gives while a stream is waiting
        /// for download data.
        /// </summary>
        public static BASSActive BASS_ChannelIsActive(int handle)
        {
            Channel c;
            if (!channels.TryGetValue(handle, out c) || c.Stopped || c.Seconds * c.ByteRate >= c.Length)
                return BASSActive.BASS_ACTIVE_STOPPED;
            return c.Paused ? BASSActive.BASS_ACTIVE_PAUSED : BASSActive.BASS_ACTIVE_PLAYING;
        }

        public static long BASS_ChannelGetLength(int handle)
        {
            Channel c;
            return Find(handle, out c) ? Ok(c.Length) : -1;
        }

        public static long BASS_ChannelGetPosition(int handle)
        {
            Channel c;
            return Find(handle, out c) ? Ok((long)(c.Seconds * c.ByteRate)) : -1;
        }

        public static double BASS_ChannelBytes2Seconds(int handle, long pos)
        {
            Channel c;
            return Find(handle, out c) ? Ok((double)pos / c.ByteRate) : -1;
        }

        public static bool BASS_ChannelSetPosition(int handle, double seconds)
        {
            Channel c;
            if (!Find(handle, out c))
                return false;
            if (seconds < 0 || seconds * c.ByteRate > c.Length)
                return Fail(false, BASSError.BASS_ERROR_POSITION);
            c.Offset = seconds;
            if (c.Clock.IsRunning)
                c.Clock.Restart();
            else
                c.Clock.Reset();
            return Ok(true);
        }

        /// <summary>
        /// The option is ignored and every value is taken as the stream volume. The stored level is
        /// never read, so it changes nothing here.
        /// </summary>
        public static bool BASS_SetConfig(BASSConfig option, int newvalue)
        {
            volume = Math.Max(0, Math.Min(10000, newvalue));
            return Ok(true);
        }

        public static BASSError BASS_ErrorGetCode()
        {
            return error;
        }

        static bool Find(int handle, out Channel c)
        {
            return channels.TryGetValue(handle, out c) || Fail(false, BASSError.BASS_ERROR_HANDLE);
        }

        static T Ok<T>(T result)
        {
            error = BASSError.BASS_OK;
            return result;
        }

        static T Fail<T>(T result, BASSError code)
        {
            error = code;
            return result;
        }
    }
}
