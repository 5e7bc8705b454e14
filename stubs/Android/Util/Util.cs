// Stand-in for the Android platform: Android.Util (attribute sets, metrics, log).
using System.Collections.Generic;
using System.Linq;

namespace Android.Util
{
    public interface IAttributeSet : Android.Runtime.IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
    }

    public class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        readonly List<KeyValuePair<string, string>> items;
        public XmlAttributeSet(IEnumerable<KeyValuePair<string, string>> attributes) { items = attributes.ToList(); }
        public int AttributeCount => items.Count;
        public string GetAttributeName(int index) => items[index].Key;
        public string GetAttributeValue(int index) => items[index].Value;
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new instance here starts at 1080 by 1920 pixels and density 3, while Android's
        /// constructor leaves these fields zero until they are filled.
        /// </summary>
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 1920;
        public float Density { get; set; } = 3f;
        public float ScaledDensity { get; set; } = 3f;
        public void SetTo(DisplayMetrics o) { WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels; Density = o.Density; ScaledDensity = o.ScaledDensity; }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public int ResourceId { get; set; }
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) => unit switch
        {
            ComplexUnitType.Dip => value * metrics.Density,
            ComplexUnitType.Sp => value * metrics.ScaledDensity,
            _ => value
        };
        public static float ComplexToDimension(int data, DisplayMetrics metrics) => ApplyDimension((ComplexUnitType)(data & 0xf), data >> 8, metrics);
        public float GetDimension(DisplayMetrics metrics) => ComplexToDimension(Data, metrics);
    }

    public static class Log
    {
        public static List<(char Level, string Tag, string Message)> Entries { get; } = new();
        /// <summary>
        /// Keeps entries in memory and returns 0 instead of writing to the system log.
        /// </summary>
        static int Add(char level, string tag, string msg) { Entries.Add((level, tag, msg)); return 0; }
        public static int Info(string tag, string msg) => Add('I', tag, msg);
        public static int Warn(string tag, string msg) => Add('W', tag, msg);
    }
}
