// Stand-in for the Android platform: framework resource ids (Android.Resource) and Android.Manifest permissions.
namespace Android
{
    public sealed partial class Resource
    {
        public sealed partial class Attribute
        {
            public const int ListPreferredItemHeightSmall = 0x01010387, ListPreferredItemPaddingLeft = 0x010103a3, ListPreferredItemPaddingRight = 0x010103a4;
        }
        public sealed partial class Color
        {
            public const int White = 0x0106000b, Black = 0x0106000c;
        }
        public sealed partial class Id
        {
            public const int Content = 0x01020002, Text1 = 0x01020014, Title = 0x01020016, Button1 = 0x01020019;
        }
        public sealed partial class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }
    }

    public sealed partial class Manifest
    {
        public sealed partial class Permission
        {
            public const string Camera = "android.permission.CAMERA", RecordAudio = "android.permission.RECORD_AUDIO",
                WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE", Vibrate = "android.permission.VIBRATE";
        }
    }
}
