/*
 * Contract for speaking text, either without waiting or as an awaitable task.
 */
using System.Threading.Tasks;

namespace Universal.Android.Tts
{
    public interface ITtsProvider
    {
        void Speak(string text);

        Task SpeakAsync(string text);
    }
}
