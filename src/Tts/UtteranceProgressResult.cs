/*
 * Lists the stages of an utterance that text-to-speech progress reports can describe.
 */
namespace Universal.Android.Tts
{
    public enum UtteranceProgressResult
    {
        Start,
        Done,
        Error
    }

}
