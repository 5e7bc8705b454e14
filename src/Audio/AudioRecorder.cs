/*
 * Records PCM audio from an Android AudioRecord on a background task and returns the captured
 * bytes with their format. It can also stop by itself after a stretch of quiet. StartRecording
 * opens the device and runs RunAsync, which reads buffer after buffer into a memory stream until
 * StopRecordingAsync raises the end flag. StopRecordingAsync then awaits that task and copies the
 * format onto the result. With stop-on-silence enabled, each read is split into chunks whose
 * loudness feeds mRmsLevels and the silence counters, and a long enough quiet spell stops the
 * recording and raises OnSilence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android;
using Android.Content.PM;
using Android.Media;

using Universal.Common.Audio;

namespace Universal.Android.Audio
{
    public class AudioRecorder
    {
        public delegate void OnSilenceDelegate(AudioRecorderResult audioRecorderResult);
        /// <summary>
        /// Raised from a thread-pool task, not the caller's thread, after the silence stop has
        /// completed, so handlers that touch views have to marshal back themselves.
        /// </summary>
        public event OnSilenceDelegate OnSilence;


        protected AudioRecord mAudioRecord;
        protected bool mEndRecording;
        protected bool mIsRecording;
        protected byte[] mAudioBuffer;
        protected Task<byte[]> mRecordingTask;
        protected List<PcmChunk> mPcmChunks;

        protected AudioSource mAudioSource;
        protected int mSampleRate;
        protected ChannelIn mChannelConfig;
        protected Encoding mAudioFormat;
        protected int mBufferSize;
        /// <summary>
        /// Holds one entry per read that produced chunks; it is cleared on each start and filled
        /// only while stop-on-silence is on.
        /// </summary>
        protected List<double> mRmsLevels;


        public AudioRecorderOptions Options
        {
            get;
            protected set;
        }

        public double CurrentRmsLevel
        {
            get
            {
                // Returns 0 before the first level is measured, because LastOrDefault on an empty
                // list gives the default.
                return mRmsLevels.LastOrDefault();
            }
        }
        public double CurrentSilenceDuration
        {
            get;
            protected set;
        }
        /// <summary>
        /// StartRecording does not zero this, unlike CurrentSilenceDuration, so it sums silence
        /// over every recording made with this instance.
        /// </summary>
        public double TotalSilenceDuration
        {
            get;
            protected set;
        }
        
        public AudioRecorder(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes, AudioRecorderOptions audioRecorderOptions = null)
        {
            mRmsLevels = new List<double>();

            mAudioSource = audioSource;
            mSampleRate = sampleRateInHz;
            mChannelConfig = channelConfig;
            mAudioFormat = audioFormat;
            mBufferSize = bufferSizeInBytes;

            // A null options argument yields defaults, which leave stop-on-silence off.
            Options = audioRecorderOptions ?? new AudioRecorderOptions();
        }


        public bool IsRecording
        {
            get
            {
                return mIsRecording;
            }
        }

        /// <summary>
        /// Each call creates a new AudioRecord and chunk list and measures silence afresh; the read
        /// loop keeps running until StopRecordingAsync sets mEndRecording.
        /// </summary>
        public void StartRecording()
        {
            mEndRecording = false;
            mIsRecording = true;
            CurrentSilenceDuration = 0;
            mRmsLevels.Clear();

            mPcmChunks = new List<PcmChunk>();

            mAudioBuffer = new byte[mBufferSize];
            mAudioRecord = new AudioRecord(mAudioSource, mSampleRate, mChannelConfig, mAudioFormat, mBufferSize);
            mAudioRecord.StartRecording();

            mRecordingTask = Task.Run<byte[]>(RunAsync);
        }

        public async Task<AudioRecorderResult> StopRecordingAsync()
        {
            if (!mIsRecording)
            {
                throw new InvalidOperationException("Must start recording audio first.");
            }

            mEndRecording = true;
            // Awaiting the task waits for the loop to notice the flag, finish its current read and
            // stop and release the device, so this returns only once capture has ended.
            var audioRecorderResult = new AudioRecorderResult(await mRecordingTask);

            audioRecorderResult.SetMetadata(mAudioRecord);
            
            return audioRecorderResult;
        }


        protected async Task<byte[]> RunAsync()
        {
            // Bits per sample passed to the chunker are 16 for Pcm16bit and 8 for any other
            // encoding.
            var pcmChunker = new PcmChunker(mAudioRecord.SampleRate, mAudioRecord.AudioFormat == Encoding.Pcm16bit ? 16 : 8, mAudioRecord.ChannelCount);
            // Silent reads that follow before the loop sees the end flag start no second stop.
            Task silenceStopTask = null;
            
            // read into buffer
            using (var ms = new System.IO.MemoryStream())
            {
                while (true)
                {
                    if (mEndRecording)
                    {
                        mEndRecording = false;
                        break;
                    }

                    int count = await mAudioRecord.ReadAsync(mAudioBuffer, 0, mAudioBuffer.Length);

                    if (Options.StopOnSilence)
                    {
                        var chunks = pcmChunker.ProcessBytes(mAudioBuffer, 0, count);

                        var chunksDuration = chunks.Count * pcmChunker.DurationPerChunk;

                        // Takes the root of the mean of squared chunk levels: levels 0.3 and 0.4
                        // give sqrt((0.09 + 0.16) / 2) ≈ 0.354. A read with no chunks adds no
                        // entry, so CurrentRmsLevel keeps the previous value.
                        var avgChunkRms = 0d;
                        foreach (var chunk in chunks)
                        {
                            avgChunkRms += Math.Pow(chunk.NormalizedMeanLevel, 2);
                        }
                        if (chunks.Count > 0)
                        {
                            mRmsLevels.Add(Math.Sqrt(avgChunkRms / chunks.Count));
                        }

                        var overSilenceThreshold = false;
                        // Square roots are never negative, so with the default threshold of 0 this
                        // test never fires and only the relative test decides.
                        if (CurrentRmsLevel < Options.StaticRmsThreshold)
                        {
                            overSilenceThreshold = true;
                        }
                        else if (mRmsLevels.Count > 10)
                        {
                            // Once more than ten levels exist, a read counts as quiet when it is
                            // below the lowest level plus 30% of the span: min 0.1 and max 0.5
                            // give a cutoff of 0.22. The history covers the whole recording, so
                            // one loud burst raises the cutoff from then on.
                            var min = mRmsLevels.Min();
                            var range = mRmsLevels.Max() - min;

                            if (CurrentRmsLevel < min + 0.3 * range)
                            {
                                overSilenceThreshold = true;
                            }
                        }
                        
                        if (overSilenceThreshold)
                        {
                            TotalSilenceDuration += chunksDuration;
                            CurrentSilenceDuration += chunksDuration;
                        }
                        else
                        {
                            CurrentSilenceDuration = 0;
                        }


                        // The comparison is strictly greater: with SilenceDuration 2 and quiet
                        // reads lasting 1 each, the stop starts on the third consecutive quiet
                        // read.
                        if (CurrentSilenceDuration > Options.SilenceDuration && silenceStopTask == null)
                        {
                            // Runs on its own task because StopRecordingAsync awaits
                            // mRecordingTask, the very task running this loop, so awaiting it
                            // inline would never finish.
                            silenceStopTask = Task.Run(async () =>
                            {
                                AudioRecorderResult audioRecorderResult = await StopRecordingAsync();
                                OnSilence?.Invoke(audioRecorderResult);
                            });
                        }
                        
                        mPcmChunks.AddRange(chunks);
                    }

                    await ms.WriteAsync(mAudioBuffer, 0, count);
                }


                // tidy up
                mAudioRecord.Stop();
                mAudioRecord.Release();

                mIsRecording = false;

                // return buffered bytes
                return ms.ToArray();
            }
        }


    }
}
