// Stand-in for the Android platform: Javax.Microedition.Khronos.Egl (EGL 1.0 calls succeed without a GPU).
using Android.Runtime;

namespace Javax.Microedition.Khronos.Egl
{
    public interface IEGL : IJavaObject { }

    public interface IEGL10 : IEGL
    {
        EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay);
        bool EglInitialize(EGLDisplay display, int[] majorMinor);
        bool EglChooseConfig(EGLDisplay display, int[] attribList, EGLConfig[] configs, int configSize, int[] numConfig);
        EGLContext EglCreateContext(EGLDisplay display, EGLConfig config, EGLContext shareContext, int[] attribList);
        EGLSurface EglCreateWindowSurface(EGLDisplay display, EGLConfig config, Java.Lang.Object nativeWindow, int[] attribList);
        bool EglMakeCurrent(EGLDisplay display, EGLSurface draw, EGLSurface read, EGLContext context);
        bool EglSwapBuffers(EGLDisplay display, EGLSurface surface);
        bool EglDestroySurface(EGLDisplay display, EGLSurface surface);
        bool EglDestroyContext(EGLDisplay display, EGLContext context);
        bool EglTerminate(EGLDisplay display);
    }

    public abstract class EGL10
    {
        public const int EglAlphaSize = 0x3021, EglBlueSize = 0x3022, EglGreenSize = 0x3023, EglRedSize = 0x3024, EglNone = 0x3038, EglRenderableType = 0x3040;
        public static readonly Java.Lang.Object EglDefaultDisplay = new Java.Lang.Object();
        public static readonly EGLContext EglNoContext = new EGLContext();
        public static readonly EGLSurface EglNoSurface = new EGLSurface();
    }

    public class EGLDisplay : Java.Lang.Object { }
    public class EGLConfig : Java.Lang.Object { }
    public class EGLSurface : Java.Lang.Object { }

    public class EGLContext : Java.Lang.Object
    {
        static readonly IEGL egl = new Egl();
        public static IEGL EGL => egl;
    }

    class Egl : Java.Lang.Object, IEGL10
    {
        public EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay) => new EGLDisplay();
        /// <summary>
        /// The version is fixed at 1.4 in this stub, where real EGL reports the version of its own
        /// implementation.
        /// </summary>
        public bool EglInitialize(EGLDisplay display, int[] majorMinor) { if (majorMinor?.Length >= 2) { majorMinor[0] = 1; majorMinor[1] = 4; } return true; }
        /// <summary>
        /// The attribute list is ignored, and one blank config is reported whenever there is room
        /// for it. Real EGL returns only configs that match the requested attributes, and possibly
        /// none.
        /// </summary>
        public bool EglChooseConfig(EGLDisplay display, int[] attribList, EGLConfig[] configs, int configSize, int[] numConfig)
        {
            if (configs != null && configSize > 0) configs[0] = new EGLConfig();
            if (numConfig?.Length > 0) numConfig[0] = 1;
            return true;
        }
        public EGLContext EglCreateContext(EGLDisplay display, EGLConfig config, EGLContext shareContext, int[] attribList) => new EGLContext();
        public EGLSurface EglCreateWindowSurface(EGLDisplay display, EGLConfig config, Java.Lang.Object nativeWindow, int[] attribList) => new EGLSurface();
        public bool EglMakeCurrent(EGLDisplay display, EGLSurface draw, EGLSurface read, EGLContext context) => true;
        public bool EglSwapBuffers(EGLDisplay display, EGLSurface surface) => true;
        public bool EglDestroySurface(EGLDisplay display, EGLSurface surface) => true;
        public bool EglDestroyContext(EGLDisplay display, EGLContext context) => true;
        public bool EglTerminate(EGLDisplay display) => true;
    }
}
