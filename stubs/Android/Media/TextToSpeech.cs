// Stand-in for the Android platform: Android.Speech.Tts (an engine that initialises and reports each utterance started and done).
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Speech.Tts
{
    public enum OperationResult { Success = 0, Error = -1 }
    public enum QueueMode { Flush = 0 }

    public abstract class UtteranceProgressListener : Java.Lang.Object
    {
        public abstract void OnStart(string utteranceId);
        public abstract void OnDone(string utteranceId);
        public abstract void OnError(string utteranceId);
    }

    public class TextToSpeech : Java.Lang.Object
    {
        public interface IOnInitListener : IJavaObject { void OnInit(OperationResult status); }

        public static OperationResult EngineStatus { get; set; } = OperationResult.Success;

        readonly object gate = new object();
        bool ready;
        int flushes;
        Task queue = Task.CompletedTask;
        UtteranceProgressListener listener;

        public TextToSpeech(Context context, IOnInitListener listener)
        {
            var status = EngineStatus;
            ready = status == OperationResult.Success;
            // The init status comes from the static EngineStatus rather than from a real engine.
            Task.Run(() => listener?.OnInit(status));
        }

        public void Shutdown() => ready = false;

        public OperationResult SetOnUtteranceProgressListener(UtteranceProgressListener listener) { this.listener = listener; return OperationResult.Success; }

        public OperationResult Speak(string text, QueueMode queueMode, Bundle @params, string utteranceId)
        {
            if (!ready) return OperationResult.Error;
            lock (gate)
            {
                if (queueMode == QueueMode.Flush) flushes++;
                int flush = flushes;
                queue = queue.ContinueWith(_ =>
                {
                    if (flush != flushes) return;
                    // No speech is synthesised: each utterance still current reports OnStart then
                    // OnDone at once, and OnError is never raised.
                    var l = listener;
                    l?.OnStart(utteranceId);
                    l?.OnDone(utteranceId);
                });
            }
            return OperationResult.Success;
        }
    }
}
