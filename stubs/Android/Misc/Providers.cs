// Stand-in for the Android platform: Android.Provider (Settings.Secure, MediaStore, OpenableColumns, DocumentsContract) and Android.Speech.RecognizerIntent.
using Android.Content;
using Uri = Android.Net.Uri;

namespace Android.Provider
{
    public sealed class Settings
    {
        public sealed class Secure
        {
            public const string AndroidId = "android_id";
            public static string GetString(ContentResolver resolver, string name)
            {
                // Only android_id is answered here and other names give null; its value is derived
                // from the package name alone, unlike a real device id.
                if (name != AndroidId) return null;
                var hash = System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes("android_id:" + AppManifest.Package));
                return System.Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            }
        }
    }

    public sealed class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";

        public sealed class Images
        {
            public sealed class Media
            {
                public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/images/media");
                public static Android.Graphics.Bitmap GetBitmap(ContentResolver cr, Uri url)
                {
                    using var input = cr.OpenInputStream(url);
                    return Android.Graphics.BitmapFactory.DecodeStream(input);
                }
            }
        }
        public sealed class Video { public sealed class Media { public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/video/media"); } }
        public sealed class Audio { public sealed class Media { public static Uri ExternalContentUri { get; } = Uri.Parse("content://media/external/audio/media"); } }
    }

    public static class OpenableColumns { public const string DisplayName = "_display_name"; }

    public sealed class DocumentsContract
    {
        public static bool IsDocumentUri(Context context, Uri uri)
        {
            // The context and authority are ignored and only the scheme and path shape are
            // checked, whereas Android also requires the authority to be a documents provider.
            if (uri?.Scheme != ContentResolver.SchemeContent) return false;
            var p = uri.PathSegments;
            return p.Count == 2 && p[0] == "document" || p.Count == 4 && p[0] == "tree" && p[2] == "document";
        }
        public static string GetDocumentId(Uri documentUri)
        {
            var p = documentUri.PathSegments;
            if (p.Count >= 2 && p[0] == "document") return p[1];
            if (p.Count >= 4 && p[0] == "tree" && p[2] == "document") return p[3];
            throw new Java.Lang.IllegalArgumentException("Invalid URI: " + documentUri);
        }
    }
}

namespace Android.Speech
{
    public static class RecognizerIntent
    {
        public const string ActionRecognizeSpeech = "android.speech.action.RECOGNIZE_SPEECH", ExtraLanguageModel = "android.speech.extra.LANGUAGE_MODEL",
            LanguageModelFreeForm = "free_form", ExtraLanguage = "android.speech.extra.LANGUAGE",
            ExtraMaxResults = "android.speech.extra.MAX_RESULTS", ExtraResults = "android.speech.extra.RESULTS",
            ExtraSpeechInputCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_COMPLETE_SILENCE_LENGTH_MILLIS",
            ExtraSpeechInputPossiblyCompleteSilenceLengthMillis = "android.speech.extras.SPEECH_INPUT_POSSIBLY_COMPLETE_SILENCE_LENGTH_MILLIS",
            ExtraSpeechInputMinimumLengthMillis = "android.speech.extras.SPEECH_INPUT_MINIMUM_LENGTH_MILLIS";
    }
}
