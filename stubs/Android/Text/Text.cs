// Stand-in for the Android platform: Android.Text (input filters and spanned text).
using Android.Runtime;
using Java.Lang;

namespace Android.Text
{
    public interface ISpanned : ICharSequence { }

    public interface IInputFilter : IJavaObject
    {
        ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    public class TextChangedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Drops start and both counts, which the real event args expose as properties.
        /// </summary>
        public TextChangedEventArgs(System.Collections.Generic.IEnumerable<char> text, int start, int beforeCount, int afterCount) { Text = text; }
        public System.Collections.Generic.IEnumerable<char> Text { get; }
    }

    public class SpannedString : Object, ISpanned
    {
        readonly string text;
        public SpannedString(ICharSequence source) { text = source?.ToString() ?? ""; }
        internal SpannedString(string text) { this.text = text ?? ""; }
        public override string ToString() => text;
    }
}
