// Stand-in for Android's API: the OpenGL and NIO types ComLormevik names (Android.Opengl, Javax.Microedition.Khronos, Java.Nio).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Opengl
{
    /// <summary>
    /// A plain View here: the stub keeps no renderer and draws nothing, whereas Android's
    /// GLSurfaceView renders through a renderer on its own thread.
    /// </summary>
    public class GLSurfaceView : Android.Views.View
    {
        public GLSurfaceView(Context context)
            : base(context)
        {
        }

        public GLSurfaceView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected GLSurfaceView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}

namespace Javax.Microedition.Khronos.Opengles
{
    public interface IGL10 : IJavaObject
    {
    }
}

namespace Javax.Microedition.Khronos.Egl
{
    public interface EGLConfig : IJavaObject
    {
    }
}

namespace Java.Nio
{
    public class Buffer : Java.Lang.Object
    {
        protected Buffer(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class ByteBuffer : Buffer
    {
        protected ByteBuffer(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class IntBuffer : Buffer
    {
        protected IntBuffer(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}
