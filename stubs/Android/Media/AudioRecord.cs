// Stand-in for the Android platform: Android.Media.AudioRecord, reading PCM in real time from a host-set stream (silence without one).
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Media
{
    public enum AudioSource { Mic = 1 }
    [Flags] public enum ChannelIn { Default = 1, Left = 4, Right = 8, Mono = 16, Stereo = 12 }
    public enum Encoding { Default = 1, Pcm16bit = 2, Pcm8bit = 3, PcmFloat = 4 }
    public enum State { Uninitialized = 0, Initialized = 1 }
    public enum RecordState { Stopped = 1, Recording = 3 }
    public enum TrackStatus { ErrorBadValue = -2, ErrorInvalidOperation = -3 }

    public class AudioRecord : Java.Lang.Object
    {
        /// <summary>
        /// Audio is read from this one static stream rather than from a microphone. The stream is
        /// shared by every instance and read under a lock. When it is null or runs out, the rest of
        /// each read is filled with silence: 128 for 8-bit PCM and 0 otherwise.
        /// </summary>
        public static Stream Source { get; set; }
        static readonly object sourceLock = new object();

        readonly int frameSize;
        readonly Stopwatch clock = new Stopwatch();
        readonly ManualResetEventSlim notRecording = new ManualResetEventSlim(true);
        long delivered;

        public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
        {
            frameSize = FrameSize(sampleRateInHz, channelConfig, audioFormat);
            if (frameSize <= 0) throw new Java.Lang.IllegalArgumentException("Invalid audio parameters");
            if (bufferSizeInBytes < frameSize || bufferSizeInBytes % frameSize != 0) throw new Java.Lang.IllegalArgumentException("Invalid audio buffer size " + bufferSizeInBytes);
            SampleRate = sampleRateInHz;
            AudioFormat = audioFormat == Encoding.Default ? Encoding.Pcm16bit : audioFormat;
            ChannelCount = channelConfig == ChannelIn.Stereo ? 2 : 1;
            State = State.Initialized;
        }

        public int SampleRate { get; }
        public Encoding AudioFormat { get; }
        public int ChannelCount { get; }
        public State State { get; private set; }
        public RecordState RecordingState { get; private set; } = RecordState.Stopped;

        static int FrameSize(int rate, ChannelIn channels, Encoding encoding)
        {
            int c = channels == ChannelIn.Stereo ? 2 : channels == ChannelIn.Mono || channels == ChannelIn.Default || channels == ChannelIn.Left || channels == ChannelIn.Right ? 1 : 0;
            int b = encoding == Encoding.Pcm8bit ? 1 : encoding == Encoding.Pcm16bit || encoding == Encoding.Default ? 2 : encoding == Encoding.PcmFloat ? 4 : 0;
            return rate < 4000 || rate > 192000 ? 0 : c * b;
        }

        public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat)
        {
            int f = FrameSize(sampleRateInHz, channelConfig, audioFormat);
            // Always 40 ms of frames in this stub. For example, 44100 Hz mono 16-bit gives 44100 /
            // 25 * 2 = 3528 bytes, whereas Android returns a size that depends on the device.
            return f == 0 ? (int)TrackStatus.ErrorBadValue : sampleRateInHz / 25 * f;
        }

        public void StartRecording()
        {
            if (State != State.Initialized) throw new Java.Lang.IllegalStateException("startRecording() called on an uninitialized AudioRecord.");
            delivered = 0;
            clock.Restart();
            RecordingState = RecordState.Recording;
            notRecording.Reset();
        }

        public void Stop()
        {
            if (State != State.Initialized) throw new Java.Lang.IllegalStateException("stop() called on an uninitialized AudioRecord.");
            RecordingState = RecordState.Stopped;
            notRecording.Set();
        }

        public void Release()
        {
            if (State == State.Initialized) Stop();
            State = State.Uninitialized;
        }

        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes) => Read(audioData, offsetInBytes, sizeInBytes, 0);

        public int Read(byte[] audioData, int offsetInBytes, int sizeInBytes, int readMode)
        {
            if (State != State.Initialized) return (int)TrackStatus.ErrorInvalidOperation;
            if (audioData == null || offsetInBytes < 0 || sizeInBytes < 0 || offsetInBytes + sizeInBytes > audioData.Length || readMode < 0 || readMode > 1) return (int)TrackStatus.ErrorBadValue;
            long size = sizeInBytes - sizeInBytes % frameSize;
            if (RecordingState != RecordState.Recording) return 0;
            long bytesPerSecond = (long)SampleRate * frameSize;
            long Due() => (long)(clock.Elapsed.TotalSeconds * bytesPerSecond);
            // A blocking read waits until the wall-clock time since StartRecording makes enough
            // bytes due, which paces the data at the real-time rate. Stop sets notRecording, which
            // ends the wait early.
            while (readMode == 0 && RecordingState == RecordState.Recording && Due() - delivered < size)
                notRecording.Wait(TimeSpan.FromSeconds(Math.Max(0.001, (double)(delivered + size) / bytesPerSecond - clock.Elapsed.TotalSeconds)));
            int n = (int)Math.Max(0, Math.Min(size, Due() - delivered));
            n -= n % frameSize;
            if (n == 0 && readMode == 1) Thread.Sleep(1);
            Fill(audioData, offsetInBytes, n);
            delivered += n;
            return n;
        }

        public Task<int> ReadAsync(byte[] audioData, int offsetInBytes, int sizeInBytes) => Task.Run(() => Read(audioData, offsetInBytes, sizeInBytes));

        void Fill(byte[] buffer, int offset, int count)
        {
            int got = 0;
            lock (sourceLock)
            {
                var source = Source;
                while (source != null && got < count)
                {
                    int r = source.Read(buffer, offset + got, count - got);
                    if (r <= 0) break;
                    got += r;
                }
            }
            Array.Fill(buffer, AudioFormat == Encoding.Pcm8bit ? (byte)128 : (byte)0, offset + got, count - got);
        }
    }
}
