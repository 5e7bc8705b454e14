/*
 * Holds the stop-on-silence settings that AudioRecorder reads. Everything starts off or zero, and
 * only ConfigureStopOnSilence can change them; it returns the same instance for chaining.
 */
namespace Universal.Android.Audio
{
    public class AudioRecorderOptions
    {
        public bool StopOnSilence
        {
            get;
            protected set;
        }
        public double SilenceDuration
        {
            get;
            protected set;
        }
        public double StaticRmsThreshold
        {
            get;
            protected set;
        }

        public AudioRecorderOptions()
        {
            StopOnSilence = false;
            SilenceDuration = 0;
            StaticRmsThreshold = 0;
        }

        /// <summary>
        /// The default threshold of 0 leaves only the recorder's relative silence test active.
        /// </summary>
        public AudioRecorderOptions ConfigureStopOnSilence(double duration, double staticRmsThreshold = 0)
        {
            StopOnSilence = true;
            SilenceDuration = duration;
            StaticRmsThreshold = staticRmsThreshold;

            return this;
        }


    }
}
