// Stand-in for Android's API: Android.Widget (widgets keep what is set on them), Android.Text.InputTypes, Android.Util.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context)
            : base(context)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height)
                : base(width, height)
            {
            }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context)
            : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class TextView : View
    {
        public TextView(Context context)
            : base(context)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Null until set here; Android's TextView starts with empty text, so Text is never null
        /// there.
        /// </summary>
        public string Text { get; set; }
        public string Hint { get; set; }
        public Color TextColor { get; private set; }
        public Color HintTextColor { get; private set; }
        public int MaxLines { get; private set; } = int.MaxValue;
        public InputTypes InputType { get; set; }
        public GravityFlags Gravity { get; set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public void SetHintTextColor(Color color)
        {
            HintTextColor = color;
        }

        public void SetMaxLines(int maxLines)
        {
            MaxLines = maxLines;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context)
            : base(context)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context)
            : base(context)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context)
            : base(context)
        {
        }

        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Drawable ProgressDrawable { get; set; } = new Drawable();
        public int Max { get; set; } = 100;
        /// <summary>
        /// Kept as set here; Android clamps progress to the range 0 to Max.
        /// </summary>
        public int Progress { get; set; }
    }

    public class AbsSeekBar : ProgressBar
    {
        public AbsSeekBar(Context context)
            : base(context)
        {
        }

        protected AbsSeekBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Drawable Thumb { get; set; } = new Drawable();
    }

    public class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context)
            : base(context)
        {
        }

        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }

    public class Scroller : Java.Lang.Object
    {
        public Scroller(Context context)
        {
        }

        protected Scroller(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0,
        ClassText = 1,
        TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384,
        TextVariationEmailAddress = 32,
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
    }

    /// <summary>Android's log, written to the console.</summary>
    public static class Log
    {
        private static int Write(string level, string tag, string msg)
        {
            Console.WriteLine($"{level}/{tag}: {msg}");
            // Always 0 here; Android returns the number of bytes written.
            return 0;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
    }
}
