/*
 * Turns a toggle button into a microphone recorder. Toggling on checks the record-audio permission
 * and starts capturing, and toggling off stops capturing and raises AudioRecorded with a 16 kHz,
 * 16-bit mono WAV file. StartRecording takes the first sample rate the device accepts from
 * CreateAudioRecord, then a background task reads PCM buffers until the recorder's state leaves
 * Recording. At 16000 Hz the buffers go straight into a WaveFileWriter; at other rates they pass
 * through an NAudio resampling stream first. StopRecording and OnDetachedFromWindow stop the
 * recorder, wait for that task and release the recorder, so mAudioOutputStream is complete only
 * after they return.
 */
using Android.Content;
using Android.Media;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Widget;
using Universal.Android.Extensions;
using Universal.Common;
using Universal.Common.Forms;
using NAudio.Wave;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Universal.Android.Widget
{
    public class AudioRecorderFloatingActionButton : ToggleFloatingActionButton, IPermissionRequestDelegator
    {
        /// <summary>
        /// Recorder of the current or last recording. It is replaced on each StartRecording and is
        /// released, but not set to null, after a stop.
        /// </summary>
        protected AudioRecord mAudioRecord;
        /// <summary>
        /// Device-rate PCM that the resampler reads from. It is only created when the chosen rate
        /// is not 16000.
        /// </summary>
        protected MemoryStream mRawAudioStream;
        /// <summary>
        /// Receives the WAV file. A new stream is created for each recording, and the toggle-off
        /// handler reads it.
        /// </summary>
        protected MemoryStream mAudioOutputStream;
        /// <summary>
        /// Background capture loop that StopRecording and OnDetachedFromWindow wait for before
        /// releasing the recorder.
        /// </summary>
        protected Task mRecordingTask;

        /// <summary>
        /// When set, this handler receives the record-audio request instead of the widget. The
        /// callback it gets toggles the button again, which re-enters the toggle handler and starts
        /// recording if permission is now granted.
        /// </summary>
        public EventHandler<PermissionRequestEventArgs> PermissionRequestHandler { get; set; }
        public event EventHandler RecordingStarted;
        /// <summary>
        /// Raised on the thread that toggled the button off, with the bytes of the complete WAV
        /// file.
        /// </summary>
        public event EventHandler<AudioRecordedEventArgs> AudioRecorded;

        /// <summary>
        /// This path runs no Initialize, so no drawables or toggle handler are set up.
        /// </summary>
        public AudioRecorderFloatingActionButton(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public AudioRecorderFloatingActionButton(Context context) : base(context) { Initialize(context, null, 0, 0); }
        public AudioRecorderFloatingActionButton(Context context, global::Android.Util.IAttributeSet attrs) : base(context, attrs) { Initialize(context, attrs, 0, 0); }
        public AudioRecorderFloatingActionButton(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Initialize(context, attrs, defStyleAttr, 0); }

        private void Initialize(Context context, global::Android.Util.IAttributeSet attrs, int defStyleAttr, int defStyleRes)
        {
            this.SetScaleType(ScaleType.FitXy);
            this.DrawableDefault = this.Resources.GetDrawable(Resource.Drawable.baseline_mic, this.Context.Theme);
            this.DrawableToggled = this.Resources.GetDrawable(Resource.Drawable.baseline_stop, this.Context.Theme);

            this.ToggleChanged += (sender, eventArgs) =>
            {
                if (eventArgs.Toggled)
                {
                    // The permission is checked again on every toggle-on, so a grant made in the
                    // meantime is picked up.
                    if (this.Context.CheckSelfPermission(global::Android.Manifest.Permission.RecordAudio) == global::Android.Content.PM.Permission.Granted)
                    {
                        StartRecording();
                    }
                    else
                    {
                        mToggled = false; //An extremely hacky way to buy some more time until we receive the permission result.
                        this.SetImageDrawable(DrawableDefault);
                        // There are three fallbacks in order: the host's handler, then a direct
                        // request when the manifest declares the permission and the context is an
                        // Activity, and otherwise an exception.
                        if (PermissionRequestHandler != null)
                        {
                            PermissionRequestHandler(this, new PermissionRequestEventArgs(new string[] { global::Android.Manifest.Permission.RecordAudio }, () => { this.Toggle(); }));
                        }
                        else if (this.Context.GetManifestPermissions().Contains(global::Android.Manifest.Permission.RecordAudio) && this.Context is global::Android.App.Activity activity)
                        {
                            // Request code 0 is passed; the result is not observed in this class.
                            ActivityCompat.RequestPermissions(activity, new string[] { global::Android.Manifest.Permission.RecordAudio }, 0);
                        }
                        else throw new PermissionsRequiredException(new string[] { global::Android.Manifest.Permission.RecordAudio });
                    }
                }
                else
                {
                    // StopRecording waits for the recording task to dispose its writer, which
                    // finishes the WAV in mAudioOutputStream; the payload is that whole file.
                    StopRecording();
                    AudioRecorded?.Invoke(this, new AudioRecordedEventArgs(mAudioOutputStream.ToArray()));
                }
            };
        }

        /// <summary>
        /// Throws if the previous recorder is still capturing, so two capture loops never share the
        /// fields.
        /// </summary>
        protected virtual void StartRecording()
        {
            if (mAudioRecord != null && mAudioRecord.RecordingState == RecordState.Recording)
            {
                throw new InvalidOperationException("Audio recorder should not be recording.");
            }

            // The recorder is null, with rate and size 0, when no rate worked; the else branch at
            // the end then throws.
            var (audioRecord, sampleRate, bufferSize) = CreateAudioRecord();
            mAudioRecord = audioRecord;
            // The output stream is created before the task starts, so the task and the toggle-off
            // handler see the same stream.
            mAudioOutputStream = new MemoryStream();

            if (mAudioRecord != null)
            {
                mAudioRecord.StartRecording();
                // Raised on the calling thread after capture has begun but before any buffer is
                // read.
                RecordingStarted?.Invoke(this, new EventArgs());

                mRecordingTask = Task.Run(() => 
                {
                    // The device already captures at the output rate, so no conversion is needed.
                    if (sampleRate == 16000)
                    {
                        using (var writer = new WaveFileWriter(mAudioOutputStream, new WaveFormat(sampleRate, 16, 1)))
                        {
                            // Stop on another thread flips the state, which ends this loop after
                            // the current Read.
                            while (mAudioRecord.RecordingState == RecordState.Recording)
                            {
                                // Each pass reads up to the minimum buffer size that
                                // CreateAudioRecord returned for this rate.
                                byte[] data = new byte[bufferSize];
                                int audioRead;
                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23)
                                {
                                    audioRead = mAudioRecord.Read(data, 0, data.Length, 1); //fetch available bytes
                                }
                                else
                                {
                                     audioRead = mAudioRecord.Read(data, 0, data.Length); // fetch available bytes
                                }
                                writer.Write(data, 0, audioRead);
                            }
                        }
                    }
                    else
                    {
                        // Created inside the task, so it exists only while a non-16 kHz recording
                        // runs.
                        mRawAudioStream = new MemoryStream();
                        // The raw stream is presented at the device rate, and the converter
                        // resamples it to 16000 Hz, the format the writer declares.
                        using (var rawSource = new RawSourceWaveStream(mRawAudioStream, new WaveFormat(sampleRate, 16, 1)))
                        using (var conversionStream = new WaveFormatConversionStream(new WaveFormat(16000,16,1), rawSource))
                        using (var writer = new WaveFileWriter(mAudioOutputStream, new WaveFormat(16000,16,1))) {

                            while (mAudioRecord.RecordingState == RecordState.Recording)
                            {
                                byte[] data = new byte[bufferSize];
                                int audioRead;
                                if ((int)global::Android.OS.Build.VERSION.SdkInt >= 23)
                                {
                                    audioRead = mAudioRecord.Read(data, 0, data.Length, 1); //fetch available bytes
                                }
                                else
                                {
                                     audioRead = mAudioRecord.Read(data, 0, data.Length); // fetch available bytes
                                }
                                // Appends at the end, then goes back to where the converter left
                                // off so that it reads these samples next.
                                long readPosition = mRawAudioStream.Position;
                                mRawAudioStream.Seek(0, SeekOrigin.End);
                                mRawAudioStream.Write(data, 0, audioRead);
                                mRawAudioStream.Position = readPosition;

                                // The converter yields fewer bytes than were captured; for example
                                // at 44100 Hz about 16000/44100, roughly a third. Reusing the same
                                // buffer is therefore enough.
                                audioRead = conversionStream.Read(data, 0, data.Length);
                                writer.Write(data, 0, audioRead);
                            }

                            // Converted samples still pending when the recorder stops end the WAV.
                            byte[] rest = new byte[bufferSize];
                            int restRead;
                            // Reads until the converter returns 0, that is, until all appended
                            // device samples have been converted.
                            while ((restRead = conversionStream.Read(rest, 0, rest.Length)) > 0)
                            {
                                writer.Write(rest, 0, restRead);
                            }
                        }
                    }
                });
            }
            else throw new InitializationException("Could not initialize an AudioRecord for recording.");
        }

        /// <summary>
        /// Throws when no recording was ever started, or when the recorder has already stopped.
        /// </summary>
        protected virtual void StopRecording()
        {
            if (mAudioRecord == null)
            {
                throw new InvalidOperationException("mAudioRecord is null.");
            }
            if (mAudioRecord.RecordingState == RecordState.Stopped)
            {
                throw new InvalidOperationException("Audio recorder should not be stopped.");
            }

            // Changing the state is what ends the task's read loop.
            mAudioRecord.Stop();

            // Spins until the recorder reports Stopped, and waits for the recording task to leave
            // its loop, so that Release does not run on a recorder still capturing or being read.
            while (mAudioRecord.RecordingState != RecordState.Stopped) {}
            // WaitAny on the single task blocks until it ends; a fault inside the task is not
            // rethrown here.
            Task.WaitAny(mRecordingTask);

            mAudioRecord.Release();
        }

        /// <summary>
        /// Stops and releases a running recorder when the view leaves the window. The toggle state
        /// is left as it is and AudioRecorded is not raised.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            if (this.Toggled)
            {
                if (mAudioRecord != null)
                {
                    if (mAudioRecord.RecordingState != RecordState.Stopped)
                    {
                        mAudioRecord.Stop();

                        while (mAudioRecord.RecordingState != RecordState.Stopped) {}
                        Task.WaitAny(mRecordingTask);

                        mAudioRecord.Release();
                    }
                }
            }
            base.OnDetachedFromWindow();
        }

        /// <summary>
        /// Tries rates in list order, 16000 first so the resampling branch is avoided when
        /// possible. It returns the first recorder that reaches the Initialized state, together
        /// with its rate and minimum buffer size.
        /// </summary>
        private (AudioRecord, int, int) CreateAudioRecord()
        {
            List<int> supportedSampleRates = new List<int>();
            supportedSampleRates.Add(16000);
            supportedSampleRates.Add(8000);
            supportedSampleRates.Add(11025);
            supportedSampleRates.Add(22050);
            supportedSampleRates.Add(44100);

            foreach (int sampleRate in supportedSampleRates)
            {
                try {
                    int bufferSize = AudioRecord.GetMinBufferSize (sampleRate, ChannelIn.Mono, Encoding.Pcm16bit);
                    // A rate for which the minimum buffer size comes back as the error value is
                    // skipped without building a recorder.
                    if (bufferSize != (int)TrackStatus.ErrorBadValue) {
                        AudioRecord recorder = new AudioRecord (AudioSource.Mic, sampleRate, ChannelIn.Mono, Encoding.Pcm16bit, bufferSize);
                        if (recorder.State == State.Initialized) {
                            Log.Info (Context.PackageName, string.Format("Initialized audio record with {0}Hz and {1} buffer.", sampleRate, bufferSize));

                            return (recorder, sampleRate, bufferSize);
                        }
                        // A recorder that failed to initialize is released before the next rate is
                        // tried.
                        recorder.Release();
                    }
                } catch (Exception e) {
                    // Any exception for one rate is logged and the loop moves on to the next rate.
                    Log.Warn (Context.PackageName, e.ToString());
                }
            }

            return (null, 0, 0);
        }

        /// <summary>
        /// Payload of AudioRecorded: the whole WAV file, header included.
        /// </summary>
        public class AudioRecordedEventArgs : EventArgs
        {
            public byte[] AudioBytes { get; protected set; }

            public AudioRecordedEventArgs(byte[] audioBytes)
            {
                this.AudioBytes = audioBytes;
            }
        }
    }
}
