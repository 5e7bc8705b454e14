/*
 * Starts the platform speech recognizer as an activity for result and reads the first recognized
 * phrase from the returned intent. The result comes back through the activity's OnActivityResult
 * with the request code used here.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Speech;

using Universal.Common;

namespace Universal.Android.SpeechRecognition
{
    public class SpeechRecognitionProvider : ContextDependentComponent<Activity>, ISpeechRecognitionProvider
    {
        protected int mRequestCode;

        public SpeechRecognitionProvider(Activity context, int requestCode = 0) : base(context)
        {
            mRequestCode = requestCode;
        }

        public void Launch()
        {
            // Uses the request code given to the constructor, 0 by default.
            Launch(mRequestCode);
        }

        public void Launch(int requestCode)
        {
            Intent intent = new Intent(RecognizerIntent.ActionRecognizeSpeech);

            intent.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);
            // Each timing extra is 1000 ms, and only one match is asked for, in the device's
            // default locale.
            intent.PutExtra(RecognizerIntent.ExtraSpeechInputCompleteSilenceLengthMillis, 1000);
            intent.PutExtra(RecognizerIntent.ExtraSpeechInputPossiblyCompleteSilenceLengthMillis, 1000);
            intent.PutExtra(RecognizerIntent.ExtraSpeechInputMinimumLengthMillis, 1000);

            intent.PutExtra(RecognizerIntent.ExtraMaxResults, 1);
            intent.PutExtra(RecognizerIntent.ExtraLanguage, Java.Util.Locale.Default.ToLanguageTag());

            Context.StartActivityForResult(intent, requestCode);
        }

        public static void Launch(Activity activity, int requestCode = 0, Bundle extras = null)
        {
            Intent intent = new Intent(RecognizerIntent.ActionRecognizeSpeech);
            intent.PutExtra(RecognizerIntent.ExtraLanguageModel, RecognizerIntent.LanguageModelFreeForm);

            if (extras != null)
            {
                // Added after the language model extra, so a bundle carrying the same key replaces
                // it.
                intent.PutExtras(extras);
            }
            
            activity.StartActivityForResult(intent, requestCode);
        }

        public string GetSpokenPhrase(Intent data)
        {
            // An empty match list yields null, while a data intent without the results extra makes
            // FirstOrDefault throw on the null list.
            var matches = data.GetStringArrayListExtra(RecognizerIntent.ExtraResults);
            return matches.FirstOrDefault();
        }


    }
}
