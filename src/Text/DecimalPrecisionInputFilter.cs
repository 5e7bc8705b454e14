/*
 * Limits text input to digits with at most one decimal point and at most Precision digits after
 * it. The filter builds the text the edit would produce, then accepts the edit unchanged by
 * returning null or blocks it by returning an empty replacement.
 */
using System;
using System.Linq;
using System.Text;
using Android.Text;
using Java.Lang;

namespace Universal.Android.Text
{
    public class DecimalPrecisionInputFilter : Java.Lang.Object, IInputFilter
    {
        private static string AllowedCharacters = "0123456789.";

        public int Precision { get; private set; }

        public DecimalPrecisionInputFilter(int precision)
        {
            Precision = precision;
        }

        public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            string destString = dest.ToString();

            Java.Lang.StringBuilder builder = new Java.Lang.StringBuilder();
            builder.Append(destString);
            // Puts source's [start, end) range in place of dest's [dstart, dend) range, giving the
            // text as it would read after the edit.
            builder.Replace(dstart, dend, source.ToString().Substring(start, end - start));

            string result = builder.ToString();

            // Signs, commas and spaces fail this check, so the edit is rejected.
            if (result.All(x => AllowedCharacters.Contains(x)))
            {
                if (result.Contains('.'))
                {
                    if (result.Where(x => x == '.').Count() == 1)
                    {
                        // With Precision 2, "3.14" is accepted and "3.141" is rejected; "12."
                        // passes because nothing follows the point yet.
                        if (result.Split('.')[1].Length > Precision)
                            return new Java.Lang.String("");

                        return null;
                    }

                    // Reached when the text would contain a second decimal point.
                    return new Java.Lang.String("");
                }

                return null;
            }

            return new Java.Lang.String("");
            
        }
    }
}
