// Stand-in for Mono.Android: Android.Views ViewGroup, LayoutInflater (inflates the app's Resources/layout[-large]/*.xml), Window, Display, window manager and input method manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android
{
    public static partial class Resource
    {
        public static partial class Id
        {
            public const int Content = 0x01020002;
            public const int List = 0x0102000a;
            public const int Empty = 0x01020004;
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
        }

        public static partial class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
        }

        public static partial class Style
        {
        }
    }
}

namespace Android.Views
{
    public partial class ViewGroup : View, IViewParent, IViewManager
    {
        internal readonly List<View> Children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => this.Children.Count;

        public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;

        public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;

        IViewParent IViewParent.Parent => this.Parent;

        public View GetChildAt(int index) => index >= 0 && index < this.Children.Count ? this.Children[index] : null;

        public int IndexOfChild(View child) => this.Children.IndexOf(child);

        public virtual void AddView(View child) => this.AddView(child, -1, child.LayoutParameters);

        public virtual void AddView(View child, int index) => this.AddView(child, index, child.LayoutParameters);

        public virtual void AddView(View child, LayoutParams @params) => this.AddView(child, -1, @params);

        public virtual void AddView(View child, int width, int height) => this.AddView(child, -1, new LayoutParams(width, height));

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }

            child.LayoutParameters = this.ConvertLayoutParams(@params ?? child.LayoutParameters ?? this.GenerateDefaultLayoutParams());
            if (index < 0 || index > this.Children.Count)
            {
                this.Children.Add(child);
            }
            else
            {
                this.Children.Insert(index, child);
            }

            child.Parent = this;
            this.ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
            if (this.IsAttachedToWindow)
            {
                child.RaiseAttached(true);
            }
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal virtual LayoutParams ConvertLayoutParams(LayoutParams p) => p;

        public void UpdateViewLayout(View view, LayoutParams @params) => view.LayoutParameters = @params;

        public virtual void RemoveView(View view)
        {
            var index = this.Children.IndexOf(view);
            if (index >= 0)
            {
                this.RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            var view = this.Children[index];
            var attached = this.IsAttachedToWindow;
            this.Children.RemoveAt(index);
            view.Parent = null;
            this.ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
            if (attached)
            {
                view.RaiseAttached(false);
            }
        }

        public virtual void RemoveAllViews()
        {
            while (this.Children.Count > 0)
            {
                this.RemoveViewAt(this.Children.Count - 1);
            }
        }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
        }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                this.Width = width;
                this.Height = height;
            }

            public LayoutParams(LayoutParams source) : this(source.Width, source.Height)
            {
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public MarginLayoutParams(LayoutParams source) : base(source)
            {
                if (source is MarginLayoutParams m)
                {
                    this.SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
                }
            }

            public int LeftMargin { get; set; }

            public int TopMargin { get; set; }

            public int RightMargin { get; set; }

            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                this.LeftMargin = left;
                this.TopMargin = top;
                this.RightMargin = right;
                this.BottomMargin = bottom;
            }
        }

        public partial class ChildViewAddedEventArgs : EventArgs
        {
            public ChildViewAddedEventArgs(View parent, View child)
            {
                this.Parent = parent;
                this.Child = child;
            }

            public View Parent { get; }

            public View Child { get; }
        }

        public partial class ChildViewRemovedEventArgs : EventArgs
        {
            public ChildViewRemovedEventArgs(View parent, View child)
            {
                this.Parent = parent;
                this.Child = child;
            }

            public View Parent { get; }

            public View Child { get; }
        }
    }

    internal sealed partial class LayoutAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly List<KeyValuePair<string, string>> attributes;
        readonly Context context;

        internal LayoutAttributes(XElement element, Context context)
        {
            this.context = context;
            this.attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).Select(a => new KeyValuePair<string, string>(a.Name.LocalName, a.Value)).ToList();
        }

        public string this[string name] => this.attributes.FirstOrDefault(a => a.Key == name).Value;

        public int AttributeCount => this.attributes.Count;

        public string GetAttributeName(int index) => this.attributes[index].Key;

        public string GetAttributeValue(int index) => this.attributes[index].Value;

        public string GetAttributeValue(string namespaceUri, string name) => this[name];

        public int Id
        {
            get
            {
                var value = this["id"];
                if (value == null)
                {
                    return -1;
                }

                var name = value.Substring(value.IndexOf('/') + 1);
                return value.StartsWith("@android:") ? Device.FrameworkId(name) : Device.ResourceId("id", name);
            }
        }

        public ViewStates Visibility => this["visibility"] switch
        {
            "gone" => ViewStates.Gone,
            "invisible" => ViewStates.Invisible,
            _ => ViewStates.Visible,
        };

        public string Text(string name) => this[name] == null ? null : (this.context?.Resources ?? Android.Content.Res.Resources.ForDevice).ResolveText(this[name]);

        public bool? Bool(string name) => this[name] == null ? null : this[name] == "true";

        public float Float(string name) => float.Parse(this[name], CultureInfo.InvariantCulture);

        public int? Int(string name) => this[name] == null ? null : int.Parse(this[name], CultureInfo.InvariantCulture);

        public ViewGroup.MarginLayoutParams LayoutParams()
        {
            var lp = new ViewGroup.MarginLayoutParams(this.Size("layout_width"), this.Size("layout_height"));
            var all = this["layout_margin"] == null ? 0 : this.Size("layout_margin");
            lp.SetMargins(
                this["layout_marginLeft"] == null ? all : this.Size("layout_marginLeft"),
                this["layout_marginTop"] == null ? all : this.Size("layout_marginTop"),
                this["layout_marginRight"] == null ? all : this.Size("layout_marginRight"),
                this["layout_marginBottom"] == null ? all : this.Size("layout_marginBottom"));
            return lp;
        }

        public int Size(string name) => this[name] switch
        {
            null => ViewGroup.LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            var v when v.StartsWith("@dimen/") => (int)Android.Content.Res.Resources.ToPixels(Android.Content.Res.Resources.ForDevice.DimenValue(v.Substring(7))),
            var v => (int)Android.Content.Res.Resources.ToPixels(v),
        };
    }

    public partial class LayoutInflater : Java.Lang.Object
    {
        LayoutInflater(Context context)
        {
            this.Context = context;
        }

        public Context Context { get; }

        public IFactory Factory { get; set; }

        public IFactory2 Factory2 { get; set; }

        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Context, LayoutInflater> inflaters = new System.Runtime.CompilerServices.ConditionalWeakTable<Context, LayoutInflater>();

        public static LayoutInflater From(Context context) => context == null ? new LayoutInflater(null) : inflaters.GetValue(context, c => new LayoutInflater(c));

        public View Inflate(int resource, ViewGroup root) => this.Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var element = Device.LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }

                this.AddChildren(element, root);
                return root;
            }

            var view = this.Create(element, root);
            var attrs = new LayoutAttributes(element, this.Context);
            var lp = root == null ? attrs.LayoutParams() : root.ConvertLayoutParams(attrs.LayoutParams());
            if (view is ViewGroup group)
            {
                this.AddChildren(element, group);
            }

            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view, lp);
                return root;
            }

            view.LayoutParameters = lp;
            return view;
        }

        void AddChildren(XElement parent, ViewGroup group)
        {
            foreach (var element in parent.Elements())
            {
                var name = element.Name.LocalName;
                if (name == "include")
                {
                    var layout = (string)element.Attribute("layout");
                    var id = Device.ResourceId("layout", layout.Substring(layout.IndexOf('/') + 1));
                    var before = group.ChildCount;
                    this.Inflate(id, group, true);
                    var attrs = new LayoutAttributes(element, this.Context);
                    if (group.ChildCount > before && attrs["id"] != null)
                    {
                        group.GetChildAt(group.ChildCount - 1).Id = attrs.Id;
                    }

                    if (group.ChildCount > before && attrs["visibility"] != null)
                    {
                        group.GetChildAt(group.ChildCount - 1).Visibility = attrs.Visibility;
                    }

                    continue;
                }

                if (name == "requestFocus")
                {
                    continue;
                }

                var view = this.Create(element, group);
                var a = new LayoutAttributes(element, this.Context);
                if (view is ViewGroup childGroup)
                {
                    this.AddChildren(element, childGroup);
                }

                view.FinishInflate();
                group.AddView(view, a.LayoutParams());
            }
        }

        View Create(XElement element, ViewGroup parent)
        {
            var name = element.Name.LocalName;
            if (name == "view")
            {
                name = (string)element.Attribute("class");
            }

            var attrs = new LayoutAttributes(element, this.Context);
            var view = this.Factory2?.OnCreateView(parent, name, this.Context, attrs) ?? this.Factory?.OnCreateView(name, this.Context, attrs);
            if (view != null)
            {
                return view;
            }

            var type = Device.ViewType(name);
            if (type == null)
            {
                throw new InflateException("Binary XML file: Error inflating class " + name);
            }

            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            try
            {
                return ctor != null
                    ? (View)ctor.Invoke(new object[] { this.Context, attrs })
                    : (View)Activator.CreateInstance(type, this.Context);
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Binary XML file: Error inflating class " + name + ": " + e.InnerException.Message, e.InnerException);
            }
        }

        public partial interface IFactory : IJavaObject
        {
            View OnCreateView(string name, Context context, IAttributeSet attrs);
        }

        public partial interface IFactory2 : IFactory
        {
            View OnCreateView(View parent, string name, Context context, IAttributeSet attrs);
        }
    }

    public partial class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, System.Exception inner) : base(message + (inner == null ? string.Empty : ": " + inner))
        {
        }
    }

    public partial class Window : Java.Lang.Object
    {
        internal sealed partial class DecorViewGroup : ViewGroup
        {
            public DecorViewGroup(Context context) : base(context)
            {
                this.Id = Android.Resource.Id.Content;
                this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            }
        }

        readonly Context context;
        DecorViewGroup decor;

        internal Window(Context context)
        {
            this.context = context;
        }

        public View DecorView => this.decor ??= new DecorViewGroup(this.context);

        internal DecorViewGroup Decor => (DecorViewGroup)this.DecorView;

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        public WindowManagerFlags Flags { get; private set; }

        public SoftInput SoftInputMode { get; private set; }

        public View CurrentFocus => this.DecorView.FindFocus();

        public void SetContentView(View view)
        {
            this.Decor.RemoveAllViews();
            if (view != null)
            {
                this.Decor.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            }
        }

        public void SetContentView(int layoutResId) => this.SetContentView(LayoutInflater.From(this.context).Inflate(layoutResId, null));

        public T FindViewById<T>(int id) where T : View => this.DecorView.FindViewById<T>(id);

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => this.Flags = (this.Flags & ~mask) | (flags & mask);

        public void AddFlags(WindowManagerFlags flags) => this.Flags |= flags;

        public void SetSoftInputMode(SoftInput mode) => this.SoftInputMode = mode;

        public void SetLayout(int width, int height)
        {
            this.Attributes.Width = width;
            this.Attributes.Height = height;
        }
    }

    public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public GravityFlags Gravity { get; set; }

        public float Alpha { get; set; } = 1f;

        public int X { get; set; }

        public int Y { get; set; }

        public WindowManagerFlags Flags { get; set; }

        public SoftInput SoftInputMode { get; set; }
    }

    public partial interface IWindowManager : IViewManager
    {
        Display DefaultDisplay { get; }
    }

    public sealed partial class WindowManager : Java.Lang.Object, IWindowManager
    {
        internal static readonly WindowManager Instance = new WindowManager();

        public Display DefaultDisplay { get; } = new Display();

        public void AddView(View view, ViewGroup.LayoutParams @params)
        {
        }

        public void RemoveView(View view)
        {
        }

        public void UpdateViewLayout(View view, ViewGroup.LayoutParams @params)
        {
        }
    }

    public enum SurfaceOrientation
    {
        Rotation0 = 0,
        Rotation90 = 1,
        Rotation180 = 2,
        Rotation270 = 3,
    }

    public partial class Display : Java.Lang.Object
    {
        public int Width => new DisplayMetrics().WidthPixels;

        public int Height => new DisplayMetrics().HeightPixels;

        public SurfaceOrientation Rotation => Device.Landscape != Device.IsTablet ? SurfaceOrientation.Rotation90 : SurfaceOrientation.Rotation0;
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1,
        NotAlways = 2,
    }

    public enum ImeAction
    {
        Unspecified = 0,
        None = 1,
        Go = 2,
        Search = 3,
        Send = 4,
        Next = 5,
        Done = 6,
    }

    public partial class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
        {
            Device.KeyboardShown = false;
            return true;
        }
    }
}
