using System;
using System.Collections.Generic;

namespace Universal.Common
{
    public class MediaType
    {
        public string Type { get; }
        public string Subtype { get; }
        public IDictionary<string, string> Parameters { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public MediaType(string mediaType)
        {
            if (mediaType == null)
                throw new ArgumentNullException(nameof(mediaType));
            var parts = mediaType.Split(';');
            var slash = parts[0].IndexOf('/');
            if (slash <= 0 || slash == parts[0].Trim().Length - 1)
                throw new FormatException($"'{mediaType}' is not a media type of the form type/subtype.");
            Type = parts[0].Substring(0, slash).Trim().ToLowerInvariant();
            Subtype = parts[0].Substring(slash + 1).Trim().ToLowerInvariant();
            for (int i = 1; i < parts.Length; i++)
            {
                var eq = parts[i].IndexOf('=');
                if (eq > 0)
                    Parameters[parts[i].Substring(0, eq).Trim()] = parts[i].Substring(eq + 1).Trim().Trim('"');
            }
        }

        public override string ToString() => $"{Type}/{Subtype}";
    }
}
