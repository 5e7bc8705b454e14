/*
 * Cuts a stream of raw little-endian PCM bytes into chunks of about 20 ms and measures how loud
 * each chunk is. PcmChunker keeps a part-filled buffer between ProcessBytes calls, so input may
 * arrive in pieces of any size. Each time the buffer fills, it becomes a PcmChunk, whose
 * constructor reduces the bytes to one root-mean-square level.
 */
using System;
using System.Collections.Generic;

namespace Universal.Common.Audio
{
    public class PcmChunker
    {
        private readonly byte[] mPending;
        private readonly int mBitDepth;
        private int mPendingCount;

        public double DurationPerChunk { get; }

        public PcmChunker(int sampleRate, int bitDepth, int channels)
        {
            mBitDepth = bitDepth;
            // Chunks of 20 ms.
            var frames = Math.Max(1, (int)Math.Round(sampleRate * 0.02));
            DurationPerChunk = (double)frames / sampleRate;
            // Chunk size in bytes: 882 frames of 16-bit stereo take 882 × 2 × 2 = 3528 bytes.
            mPending = new byte[frames * channels * (bitDepth / 8)];
        }

        public List<PcmChunk> ProcessBytes(byte[] buffer, int offset, int count)
        {
            var chunks = new List<PcmChunk>();
            while (count > 0)
            {
                // Copy only up to the chunk boundary; the rest of the input loops into further
                // chunks, and a short tail stays pending for the next call.
                var take = Math.Min(count, mPending.Length - mPendingCount);
                Array.Copy(buffer, offset, mPending, mPendingCount, take);
                mPendingCount += take;
                offset += take;
                count -= take;
                if (mPendingCount == mPending.Length)
                {
                    // The chunk reads mPending only in its constructor, so the buffer can be
                    // refilled straight after.
                    chunks.Add(new PcmChunk(mPending, mBitDepth));
                    mPendingCount = 0;
                }
            }
            return chunks;
        }
    }

    public class PcmChunk
    {
        public double NormalizedMeanLevel { get; }

        public PcmChunk(byte[] bytes, int bitDepth)
        {
            int size = bitDepth / 8, samples = bytes.Length / size;
            double full = Math.Pow(2, bitDepth - 1), sum = 0;
            for (int i = 0; i < samples; i++)
            {
                double sample;
                if (size == 1)
                    sample = bytes[i] - 128;
                else
                {
                    long value = 0;
                    for (int b = 0; b < size; b++)
                        value |= (long)bytes[i * size + b] << (8 * b);
                    // Sign-extends the assembled value, so for 16 bits 0xFFFF becomes -1.
                    sample = (value << (64 - bitDepth)) >> (64 - bitDepth);
                }
                sum += sample / full * (sample / full);
            }
            NormalizedMeanLevel = samples == 0 ? 0 : Math.Min(1, Math.Sqrt(sum / samples));
        }
    }
}
