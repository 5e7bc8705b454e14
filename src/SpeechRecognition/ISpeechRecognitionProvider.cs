/*
 * Contract for starting speech recognition and reading the spoken phrase from a result Intent.
 */
using Android.Content;

namespace Universal.Android.SpeechRecognition
{
    public interface ISpeechRecognitionProvider
    {
        void Launch();
        void Launch(int requestCode);
        string GetSpokenPhrase(Intent data);
    }
}
