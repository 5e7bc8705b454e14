// Stand-in for the Android platform: Resources, Theme, TypedArray, Configuration and the resource id table.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public class Configuration : Java.Lang.Object { }

    public class AssetManager : Java.Lang.Object { }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public AssetManager Assets { get; } = new AssetManager();
        public Theme NewTheme() => new Theme(this);

        public Drawable GetDrawable(int id) => GetDrawable(id, null);
        /// <summary>
        /// The theme argument is ignored. For drawable and mipmap ids, only the width and height
        /// attributes on the root of drawable/&lt;name&gt;.xml are read, each -1 when absent or
        /// when there is no such XML.
        /// </summary>
        public Drawable GetDrawable(int id, Theme theme)
        {
            var r = ResourceTable.Find(id);
            if (r.Type == "color") return new ColorDrawable(GetColor(id));
            if (r.Type != "drawable" && r.Type != "mipmap") throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            int w = -1, h = -1;
            var x = ResourceTable.ReadXml(r.Assembly, "drawable/" + r.Name + ".xml");
            if (x != null)
            {
                var a = x.Root.Attributes().ToDictionary(t => t.Name.LocalName, t => t.Value);
                w = a.TryGetValue("width", out var ws) ? (int)ResourceTable.Dimension(ws, DisplayMetrics) : -1;
                h = a.TryGetValue("height", out var hs) ? (int)ResourceTable.Dimension(hs, DisplayMetrics) : -1;
            }
            return new ResourceDrawable(id, w, h);
        }

        public Android.Graphics.Color GetColor(int id) => GetColor(id, null);
        /// <summary>
        /// The theme argument is ignored here.
        /// </summary>
        public Android.Graphics.Color GetColor(int id, Theme theme)
        {
            var r = ResourceTable.Find(id);
            if (r.Type != "color") throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var v = ResourceTable.Value("color", r.Name, r.Assembly);
            if (v == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return new Android.Graphics.Color(ResourceTable.Color(v));
        }

        public string GetString(int id) => ResourceTable.Value("string", ResourceTable.Find(id).Name, ResourceTable.Find(id).Assembly) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));

        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }

        public class Theme : Java.Lang.Object
        {
            internal Theme(Resources resources) { }
            static readonly Dictionary<int, float> dimensionsDp = new()
            {
                [Android.Resource.Attribute.ListPreferredItemPaddingLeft] = 16, [Android.Resource.Attribute.ListPreferredItemPaddingRight] = 16,
                [Android.Resource.Attribute.ListPreferredItemHeightSmall] = 48,
            };
            /// <summary>
            /// Only the three attributes in dimensionsDp resolve, each to a fixed whole number of
            /// dp, and resolveRefs is ignored; any other attribute returns false, though an Android
            /// theme would resolve it.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                if (!dimensionsDp.TryGetValue(resid, out var dp)) return false;
                outValue.Data = ((int)dp << 8) | (int)ComplexUnitType.Dip;
                return true;
            }
        }
    }

    public class TypedArray : Java.Lang.Object
    {
        readonly Context context;
        readonly string[] values, keys;
        readonly Assembly owner;

        internal TypedArray(Context context, IAttributeSet set, int[] attrs)
        {
            this.context = context;
            values = new string[attrs?.Length ?? 0];
            keys = new string[values.Length];
            if (set == null || attrs == null) return;
            var names = ResourceTable.StyleableNames(attrs, out owner);
            for (int i = 0; i < attrs.Length; i++)
            {
                var n = names?[i];
                if (n == null)
                {
                    var r = ResourceTable.Find(attrs[i]);
                    if (r.Type != "attribute") continue;
                    n = r.Assembly == typeof(Android.Resource).Assembly ? "android:" + char.ToLowerInvariant(r.Name[0]) + r.Name.Substring(1) : r.Name;
                }
                keys[i] = n;
                for (int k = 0; k < set.AttributeCount; k++)
                    if (set.GetAttributeName(k) == n && set.GetAttributeValue(k) is string v && !v.StartsWith("?")) values[i] = v;
            }
        }

        Resources Res => context?.Resources ?? Resources.System;
        /// <summary>
        /// Does nothing here, so reads after Recycle still work; on Android the array goes back to
        /// a pool and later calls throw.
        /// </summary>
        public void Recycle() { }
        public bool HasValue(int index) => values[index] != null;

        public string GetString(int index)
        {
            var v = values[index];
            if (v != null && v.StartsWith("@string/")) return Res.GetString(ResourceTable.GetIdentifier(null, v, true));
            return v;
        }
        public bool GetBoolean(int index, bool defValue) => bool.TryParse(values[index], out var b) ? b : defValue;
        public int GetInt(int index, int defValue)
        {
            var v = values[index];
            if (v == null) return defValue;
            if (v.StartsWith("0x") && int.TryParse(v.Substring(2), NumberStyles.HexNumber, null, out var h)) return h;
            if (int.TryParse(v, out var i)) return i;
            // A name that is neither hex nor decimal is looked up as an enum or flag value of the
            // attribute in values/attrs.xml, with "|" parts OR-ed together; if no match is found,
            // defValue is returned.
            var e = ResourceTable.EnumValue(owner, AttrName(index), v);
            return e ?? defValue;
        }
        public float GetFloat(int index, float defValue) => float.TryParse(values[index], NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defValue;
        public int GetResourceId(int index, int defValue)
        {
            var v = values[index];
            if (v == null || !v.StartsWith("@")) return defValue;
            var id = ResourceTable.GetIdentifier(null, v, true);
            return id == 0 ? defValue : id;
        }
        public int GetDimensionPixelSize(int index, int defValue)
        {
            var v = values[index];
            if (v == null || v.StartsWith("@")) return defValue;
            var f = ResourceTable.Dimension(v, Res.DisplayMetrics);
            var p = (int)(f >= 0 ? f + 0.5f : f - 0.5f);
            return p != 0 ? p : f == 0 ? 0 : f > 0 ? 1 : -1;
        }
        public Android.Graphics.Color GetColor(int index, int defValue)
        {
            var v = values[index];
            if (v == null) return new Android.Graphics.Color(defValue);
            if (v.StartsWith("@")) return Res.GetColor(ResourceTable.GetIdentifier(null, v, true));
            return new Android.Graphics.Color(ResourceTable.Color(v));
        }
        public Drawable GetDrawable(int index)
        {
            var v = values[index];
            if (v == null) return null;
            if (v.StartsWith("#")) return new ColorDrawable(new Android.Graphics.Color(ResourceTable.Color(v)));
            return Res.GetDrawable(ResourceTable.GetIdentifier(null, v, true));
        }
        string AttrName(int index) => keys[index]?.Replace("android:", "");
    }

    // Maps resource ids to (assembly, type, name) through every loaded *.Resource class and Android.Resource.
    internal static class ResourceTable
    {
        static Dictionary<int, (Assembly Assembly, string Type, string Name)> byId;
        static Dictionary<(string, string, bool), int> byName;
        static List<(Type Styleable, Assembly Assembly)> styleables;
        static int assemblyCount, nextDynamicId = 0x7f7f0000;

        static void Load()
        {
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            if (byId != null && asms.Length == assemblyCount) return;
            assemblyCount = asms.Length;
            var dynamic = byName?.Where(kv => kv.Value >= 0x7f7f0000).ToList();
            byId = new(); byName = new(); styleables = new();
            var types = new List<Type> { typeof(Android.Resource) };
            foreach (var asm in asms)
            {
                if (asm.IsDynamic || asm == typeof(Android.Resource).Assembly || !asm.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android")) continue;
                try { types.AddRange(asm.GetTypes().Where(t => t.Name == "Resource" && !t.IsNested && t.GetNestedTypes().Length > 0)); } catch (ReflectionTypeLoadException) { }
            }
            foreach (var t in types)
            {
                bool android = t == typeof(Android.Resource);
                foreach (var nested in t.GetNestedTypes())
                {
                    var type = nested.Name.ToLowerInvariant();
                    if (type == "styleable") { styleables.Add((nested, t.Assembly)); continue; }
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (f.FieldType != typeof(int)) continue;
                        int id = (int)f.GetValue(null);
                        var entry = (t.Assembly, type, f.Name);
                        if (!byId.TryGetValue(id, out var old) || (ReadXml(old.Assembly, old.Type + "/" + old.Name + ".xml") == null && ReadXml(t.Assembly, type + "/" + f.Name + ".xml") != null))
                            byId[id] = entry;
                        var key = (type, android ? Norm(f.Name) : f.Name, android);
                        byName.TryAdd(key, id);
                    }
                }
            }
            if (dynamic != null) foreach (var kv in dynamic) { byName[kv.Key] = kv.Value; byId[kv.Value] = (null, kv.Key.Item1, kv.Key.Item2); }
        }

        static string Norm(string name) => name.Replace("_", "").Replace(".", "").ToLowerInvariant();

        public static (Assembly Assembly, string Type, string Name) Find(int id)
        {
            Load();
            return byId.TryGetValue(id, out var r) ? r : (null, null, null);
        }

        internal static int GetIdentifier(string type, string name, bool create)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            bool plus = false;
            if (name[0] == '@' || name[0] == '?')
            {
                if (name[0] == '?' && !name.Contains('/')) name = "?attr/" + name.Substring(1);
                plus = name.StartsWith("@+");
                name = name.Substring(plus ? 2 : 1);
                var slash = name.IndexOf('/');
                if (slash < 0) return 0;
                type = name.Substring(0, slash);
                name = (type.StartsWith("android:") ? "android:" : "") + name.Substring(slash + 1);
                if (type.StartsWith("android:")) type = type.Substring(8);
            }
            if (type == "attr") type = "attribute";
            bool android = name.StartsWith("android:");
            if (android) name = name.Substring(8);
            if (type == "style") name = name.Replace('.', '_');
            Load();
            if (byName.TryGetValue((type, android ? Norm(name) : name, android), out var id)) return id;
            if (!android && !create) return 0;
            if (android || (!plus && type != "id")) return 0;
            // Ids created here start at 0x7f7f0000 and exist only in this table; Load carries them
            // over when it rebuilds after new assemblies appear.
            id = nextDynamicId++;
            byName[(type, name, false)] = id;
            byId[id] = (null, type, name);
            return id;
        }

        internal static string[] StyleableNames(int[] attrs, out Assembly owner)
        {
            Load();
            owner = null;
            foreach (var (t, asm) in styleables)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    if (f.FieldType != typeof(int[]) || !ReferenceEquals(f.GetValue(null), attrs)) continue;
                    owner = asm;
                    var names = new string[attrs.Length];
                    var prefix = f.Name + "_";
                    foreach (var c in t.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (c.FieldType != typeof(int) || !c.Name.StartsWith(prefix)) continue;
                        var rest = c.Name.Substring(prefix.Length);
                        int i = (int)c.GetValue(null);
                        if (i >= 0 && i < names.Length && names[i] == null)
                            names[i] = rest.StartsWith("android_") ? "android:" + rest.Substring(8) : rest;
                    }
                    return names;
                }
            return null;
        }

        static readonly Dictionary<(Assembly, string), System.Xml.Linq.XDocument> xml = new();
        public static System.Xml.Linq.XDocument ReadXml(Assembly asm, string name)
        {
            if (asm == null) return null;
            if (xml.TryGetValue((asm, name), out var d)) return d;
            using var s = asm.GetManifestResourceStream(name);
            return xml[(asm, name)] = s == null ? null : System.Xml.Linq.XDocument.Load(s);
        }

        static readonly Dictionary<string, string> frameworkColors = new() { ["black"] = "#ff000000", ["white"] = "#ffffffff", ["transparent"] = "#00000000", ["darkergray"] = "#ffaaaaaa" };

        // A values/*.xml entry (color, string) of the given assembly or of any loaded assembly.
        public static string Value(string type, string name, Assembly asm)
        {
            if (name == null) return null;
            if (asm == typeof(Android.Resource).Assembly) return type == "color" && frameworkColors.TryGetValue(Norm(name), out var fc) ? fc : null;
            foreach (var a in new[] { asm }.Concat(AppDomain.CurrentDomain.GetAssemblies()))
            {
                if (a == null || a.IsDynamic) continue;
                foreach (var res in a.GetManifestResourceNames().Where(n => n.StartsWith("values/") && n.EndsWith(".xml")))
                {
                    var e = ReadXml(a, res).Root.Elements(type).FirstOrDefault(x => (string)x.Attribute("name") == name);
                    if (e == null) continue;
                    var v = e.Value.Trim();
                    if (v.StartsWith("@")) { var r = Find(GetIdentifier(null, v, false)); return Value(type, r.Name, r.Assembly); }
                    return v;
                }
            }
            return null;
        }

        internal static int? EnumValue(Assembly asm, string attr, string value)
        {
            var doc = ReadXml(asm, "values/attrs.xml");
            if (doc == null) return null;
            int? result = null;
            foreach (var part in value.Split('|'))
            {
                var e = doc.Descendants("attr").Where(a => (string)a.Attribute("name") == attr || attr == null)
                    .SelectMany(a => a.Elements()).FirstOrDefault(x => (x.Name == "enum" || x.Name == "flag") && (string)x.Attribute("name") == part.Trim());
                if (e == null) return null;
                var s = (string)e.Attribute("value");
                int v = s.StartsWith("0x") ? int.Parse(s.Substring(2), NumberStyles.HexNumber) : int.Parse(s);
                result = (result ?? 0) | v;
            }
            return result;
        }

        public static int Color(string v)
        {
            var h = v.TrimStart('#');
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
            var u = uint.Parse(h, NumberStyles.HexNumber);
            if (h.Length == 6) u |= 0xff000000;
            return unchecked((int)u);
        }

        public static float Dimension(string v, DisplayMetrics m)
        {
            v = v.Trim();
            int i = v.Length;
            while (i > 0 && char.IsLetter(v[i - 1])) i--;
            var n = float.Parse(v.Substring(0, i), CultureInfo.InvariantCulture);
            var unit = v.Substring(i) switch
            {
                "dp" or "dip" => ComplexUnitType.Dip, "sp" => ComplexUnitType.Sp, _ => ComplexUnitType.Px
            };
            return TypedValue.ApplyDimension(unit, n, m);
        }
    }
}
