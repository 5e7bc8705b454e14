/*
 * Carries the raw PCM bytes of a recording, with the sample rate, encoding and channel count
 * copied from the AudioRecord, and writes them out as a WAV file or stream through NAudio's
 * WaveFileWriter.
 */
using System.IO;
using System.Threading.Tasks;

using Android.Media;

using NAudio.Wave;

namespace Universal.Android.Audio
{
    public class AudioRecorderResult
    {
        public byte[] AudioBytes
        {
            get;
            internal set;
        }

        public int SampleRate
        {
            get;
            internal set;
        }
        public Encoding Encoding
        {
            get;
            internal set;
        }
        public int ChannelCount
        {
            get;
            internal set;
        }
        
        internal AudioRecorderResult()
        {}
        internal AudioRecorderResult(byte[] audioBytes)
        {
            AudioBytes = audioBytes;
        }


        /// <summary>
        /// FileMode.Create overwrites any existing file at the path.
        /// </summary>
        public async Task WriteToFileAsync(string path)
        {
            using (var output = File.Open(path, FileMode.Create))
            {
                await WriteToStreamAsync(output);
            }
        }
        public async Task WriteToStreamAsync(Stream stream)
        {
            // Any encoding other than 8- or 16-bit PCM throws before anything is written to the
            // stream.
            int bitsPerSample = 0;

            // only PCM encoding formats are supported
            if (Encoding == Encoding.Pcm16bit)
            {
                bitsPerSample = 16;
            }
            else if (Encoding == Encoding.Pcm8bit)
            {
                bitsPerSample = 8;
            }
            else
            {
                throw new System.InvalidOperationException("Writing non-PCM formats are not supported.");
            }

            // create new format with params from audio record
            var waveFormat = new WaveFormat(SampleRate, bitsPerSample, ChannelCount);

            // Disposing the writer fills in the header's length fields, and NAudio's writer also
            // disposes the stream it was given, so the caller cannot keep using that stream
            // afterwards.
            using (var writer = new WaveFileWriter(stream, waveFormat))
            {
                await writer.WriteAsync(AudioBytes, 0, AudioBytes.Length);
            }
        }


        /// <summary>
        /// These three values decide the WAV format header, so a result must pass through here
        /// before WriteToStreamAsync.
        /// </summary>
        internal void SetMetadata(AudioRecord audioRecord)
        {
            SampleRate = audioRecord.SampleRate;
            Encoding = audioRecord.AudioFormat;
            ChannelCount = audioRecord.ChannelCount;
        }
    }
}
