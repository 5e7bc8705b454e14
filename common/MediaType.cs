/*
 * Parses a string such as "Text/HTML; charset=utf-8" into a lower-case type and subtype, dropping
 * any parameters after the first semicolon.
 */
using System;

namespace Universal.Common
{
    public class MediaType
    {
        public string Type { get; }
        public string Subtype { get; }

        public MediaType(string mediaType)
        {
            if (mediaType == null)
                throw new ArgumentNullException(nameof(mediaType));
            var parts = mediaType.Split(';');
            var slash = parts[0].IndexOf('/');
            // Rejects a missing slash, a leading slash, or a slash that is last after trimming:
            // "text/" fails, "text/plain" passes.
            if (slash <= 0 || slash == parts[0].Trim().Length - 1)
                throw new FormatException($"'{mediaType}' is not a media type of the form type/subtype.");
            Type = parts[0].Substring(0, slash).Trim().ToLowerInvariant();
            Subtype = parts[0].Substring(slash + 1).Trim().ToLowerInvariant();
        }

        public override string ToString() => $"{Type}/{Subtype}";
    }
}
