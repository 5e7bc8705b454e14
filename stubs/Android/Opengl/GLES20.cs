// Stand-in for the Android platform: Android.Opengl.GLES20 (no-ops; nothing is rendered).
namespace Android.Opengl
{
    public class GLES20 : Java.Lang.Object
    {
        public const int GlColorBufferBit = 0x4000;
        public static void GlClearColor(float red, float green, float blue, float alpha) { }
        public static void GlClear(int mask) { }
    }
}
