// Stand-in for Android's API: Android.Views (views and layouts keep what is set on them), Android.Views.InputMethods.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum LayerType
    {
        None = 0,
        Software = 1,
        Hardware = 2,
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = -2147483648,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Center = 17,
        Top = 48,
        Bottom = 80,
    }

    public class View : Java.Lang.Object
    {
        private Binder _windowToken;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs)
            : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public Drawable Background { get; set; }
        public LayerType LayerType { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int Height => Bottom - Top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public bool IsFocused { get; private set; }

        /// <summary>The token of the window the view is in.</summary>
        public IBinder WindowToken => _windowToken ?? (_windowToken = new Binder());

        public void SetBackgroundColor(Color color)
        {
            Background = new ColorDrawable(color);
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// The paint is ignored here; Android uses it for the layer's drawing.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint)
        {
            LayerType = layerType;
        }

        /// <summary>
        /// Android can refuse focus (a view that is not focusable or not visible gives false) and
        /// takes focus from the window's other focused view; here the call always succeeds and
        /// other views keep IsFocused.
        /// </summary>
        public bool RequestFocus()
        {
            IsFocused = true;
            return true;
        }

        public virtual void ClearFocus()
        {
            IsFocused = false;
        }

        public virtual View FindFocus()
        {
            return IsFocused ? this : null;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return FindViewTraversal(id) as T;
        }

        internal virtual View FindViewTraversal(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>
        /// Android calls onMeasure, which a subclass may override; here the measured size is always
        /// the spec's size, whatever its mode, and no subclass hook runs.
        /// </summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            MeasuredWidth = MeasureSpec.GetSize(widthMeasureSpec);
            MeasuredHeight = MeasureSpec.GetSize(heightMeasureSpec);
        }

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l;
            Top = t;
            Right = r;
            Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
            {
                return (size & ~ModeMask) | ((int)mode & ModeMask);
            }

            public static int GetSize(int measureSpec)
            {
                return measureSpec & ~ModeMask;
            }

            public static MeasureSpecMode GetMode(int measureSpec)
            {
                return (MeasureSpecMode)(measureSpec & ModeMask);
            }
        }
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context)
            : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public void AddView(View child)
        {
            AddView(child, -1);
        }

        public void AddView(View child, int index)
        {
            // Android throws IllegalStateException for a child that already has a parent; here the
            // child is silently moved out of its old parent.
            child.Parent?.RemoveView(child);
            if (child.LayoutParameters == null)
            {
                child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            }
            // Android throws IndexOutOfBoundsException for an index above the child count; here
            // any such index, like -1, appends.
            if (index < 0 || index > _children.Count)
            {
                _children.Add(child);
            }
            else
            {
                _children.Insert(index, child);
            }
            child.Parent = this;
        }

        public void RemoveView(View view)
        {
            if (_children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public void RemoveAllViews()
        {
            foreach (var child in _children)
            {
                child.Parent = null;
            }
            _children.Clear();
        }

        public override void ClearFocus()
        {
            base.ClearFocus();
            foreach (var child in _children)
            {
                child.ClearFocus();
            }
        }

        public override View FindFocus()
        {
            var focused = base.FindFocus();
            for (int i = 0; focused == null && i < _children.Count; i++)
            {
                focused = _children[i].FindFocus();
            }
            return focused;
        }

        internal override View FindViewTraversal(int id)
        {
            var found = base.FindViewTraversal(id);
            for (int i = 0; found == null && i < _children.Count; i++)
            {
                found = _children[i].FindViewTraversal(id);
            }
            return found;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public LayoutParams(LayoutParams source)
            {
                Width = source.Width;
                Height = source.Height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height)
                : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source)
                : base(source)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    public class Window : Java.Lang.Object
    {
        private View _decorView;

        internal Window(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public View DecorView => _decorView ?? (_decorView = new FrameLayout(Context));
    }

    /// <summary>
    /// Builds a layout resource from its XML file, Resources/layout/&lt;name&gt;.xml beside the program,
    /// as Android does: one view per element (a class of Android.Widget), android:id="@+id/x" as the
    /// app's Resource.Id.x. The layout's name comes from the app's Resource class (aapt's numbers).
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static readonly XNamespace _android = "http://schemas.android.com/apk/res/android";
        private readonly Context _context;

        internal LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context)
        {
            return new LayoutInflater(context);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = ResourceFields("Layout").First(f => (int)f.GetRawConstantValue() == resource).Name;
            var view = Build(XElement.Load(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml")));
            // When root is given but attachToRoot is false, Android still uses root to build
            // layout params for the returned view; here root is then ignored.
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        /// <summary>
        /// Only the element name and android:id are read; Android also applies layout_width,
        /// layout_height and the other attributes, and treats a name with a dot as a full class
        /// name, which this lookup under Android.Widget does not.
        /// </summary>
        private View Build(XElement element)
        {
            var view = (View)Activator.CreateInstance(typeof(FrameLayout).Assembly.GetType("Android.Widget." + element.Name.LocalName), _context);
            var id = (string)element.Attribute(_android + "id");
            if (id != null)
            {
                var idName = id.Substring(id.IndexOf('/') + 1);
                view.Id = (int)ResourceFields("Id").First(f => f.Name == idName).GetRawConstantValue();
            }
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }
            return view;
        }

        /// <summary>The constants of the app's Resource.&lt;kind&gt; class.</summary>
        private static IEnumerable<System.Reflection.FieldInfo> ResourceFields(string kind)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (System.Reflection.ReflectionTypeLoadException)
                {
                    continue;
                }
                foreach (var type in types.Where(t => t.Name == kind && t.DeclaringType?.Name == "Resource"))
                {
                    foreach (var field in type.GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                    {
                        yield return field;
                    }
                }
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            return windowToken != null;
        }
    }
}
