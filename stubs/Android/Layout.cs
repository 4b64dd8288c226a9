// Stand-in for Mono.Android: Android.Views ViewGroup, LayoutInflater (inflates the app's Resources/layout[-large]/*.xml), Window, Display, window manager, and the drawing members of views (state only, nothing drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Views;

public partial class ViewGroup : View, IViewParent
{
    internal readonly List<View> Children = new List<View>();
    public ViewGroup(Context context) : base(context) { }
    public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
    protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    public int ChildCount => this.Children.Count;
    public event EventHandler<ChildViewAddedEventArgs> ChildViewAdded;
    public event EventHandler<ChildViewRemovedEventArgs> ChildViewRemoved;
    public View GetChildAt(int index) => index >= 0 && index < this.Children.Count ? this.Children[index] : null;
    public int IndexOfChild(View child) => this.Children.IndexOf(child);
    public virtual void AddView(View child) => this.AddView(child, -1, child.LayoutParameters);
    public virtual void AddView(View child, LayoutParams @params) => this.AddView(child, -1, @params);

    public virtual void AddView(View child, int index, LayoutParams @params)
    {
        if (child.Parent != null)
        {
            throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
        }

        child.LayoutParameters = this.ConvertLayoutParams(@params ?? child.LayoutParameters ?? this.GenerateDefaultLayoutParams());
        // An index past the end appends the child here, whereas Android throws
        // IndexOutOfBoundsException.
        if (index < 0 || index > this.Children.Count) this.Children.Add(child);
        else this.Children.Insert(index, child);

        child.Parent = this;
        this.ChildViewAdded?.Invoke(this, new ChildViewAddedEventArgs(this, child));
        if (this.IsAttachedToWindow) child.RaiseAttached(true);
    }

    protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
    internal virtual LayoutParams ConvertLayoutParams(LayoutParams p) => p;

    public virtual void RemoveView(View view)
    {
        var index = this.Children.IndexOf(view);
        if (index >= 0) this.RemoveViewAt(index);
    }

    public virtual void RemoveViewAt(int index)
    {
        var view = this.Children[index];
        var attached = this.IsAttachedToWindow;
        this.Children.RemoveAt(index);
        view.Parent = null;
        this.ChildViewRemoved?.Invoke(this, new ChildViewRemovedEventArgs(this, view));
        if (attached) view.RaiseAttached(false);
    }

    public virtual void RemoveAllViews()
    {
        while (this.Children.Count > 0) this.RemoveViewAt(this.Children.Count - 1);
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

        public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    public partial class MarginLayoutParams : LayoutParams
    {
        public MarginLayoutParams(int width, int height) : base(width, height) { }

        public MarginLayoutParams(LayoutParams source) : base(source)
        {
            if (source is MarginLayoutParams m) this.SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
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
        /// <summary>
        /// Both arguments are dropped, so unlike Mono.Android these args expose no parent or child.
        /// </summary>
        public ChildViewAddedEventArgs(View parent, View child) { }
    }

    public partial class ChildViewRemovedEventArgs : EventArgs
    {
        public ChildViewRemovedEventArgs(View parent, View child) { }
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

    public int Id
    {
        get
        {
            var value = this["id"];
            if (value == null) return -1;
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
    LayoutInflater(Context context) => this.Context = context;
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
            if (root == null || !attachToRoot) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
            this.AddChildren(element, root);
            return root;
        }

        var view = this.Build(element, root);
        var lp = root == null ? view.LayoutParameters : root.ConvertLayoutParams(view.LayoutParameters);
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
        foreach (var element in parent.Elements()) group.AddView(this.Build(element, group));
    }

    View Build(XElement element, ViewGroup parent)
    {
        var view = this.Create(element, parent);
        // Every inflated view gets MarginLayoutParams built from its own element, whereas Android
        // asks the parent ViewGroup to generate layout params from the attributes.
        view.LayoutParameters = new LayoutAttributes(element, this.Context).LayoutParams();
        if (view is ViewGroup group) this.AddChildren(element, group);
        view.FinishInflate();
        return view;
    }

    View Create(XElement element, ViewGroup parent)
    {
        var name = element.Name.LocalName;
        var attrs = new LayoutAttributes(element, this.Context);
        var view = this.Factory2?.OnCreateView(parent, name, this.Context, attrs) ?? this.Factory?.OnCreateView(name, this.Context, attrs);
        if (view != null) return view;
        var type = Device.ViewType(name);
        if (type == null) throw new InflateException("Binary XML file: Error inflating class " + name);
        // A type without a (Context, IAttributeSet) constructor falls back to its (Context)
        // constructor here, whereas Android's inflater requires the two-argument constructor.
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
    public InflateException(string message) : base(message) { }
    /// <summary>
    /// The inner exception's text is folded into the message and is not kept as the cause, unlike
    /// Android, where it becomes the Throwable's cause.
    /// </summary>
    public InflateException(string message, System.Exception inner) : base(message + (inner == null ? string.Empty : ": " + inner)) { }
}

public partial class Window : Java.Lang.Object
{
    internal sealed partial class DecorViewGroup : ViewGroup
    {
        public DecorViewGroup(Context context) : base(context)
        {
            // The decor itself carries the content id here, whereas in Android the content frame
            // is a separate view inside the decor view.
            this.Id = Android.Resource.Id.Content;
            this.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
        }
    }

    readonly Context context;
    DecorViewGroup decor;
    internal Window(Context context) => this.context = context;
    public View DecorView => this.decor ??= new DecorViewGroup(this.context);
    internal DecorViewGroup Decor => (DecorViewGroup)this.DecorView;
    public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

    public void SetContentView(View view)
    {
        this.Decor.RemoveAllViews();
        if (view != null)
        {
            // A view's own LayoutParameters win here; Android's window always uses MatchParent for
            // both sides when no params are passed.
            this.Decor.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }
    }

    /// <summary>
    /// SetFlags, SetSoftInputMode and SetBackgroundDrawable do nothing in this stub, unlike
    /// Android, which applies them to the window.
    /// </summary>
    public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) { }
    public void SetSoftInputMode(SoftInput mode) { }

    public void SetLayout(int width, int height)
    {
        this.Attributes.Width = width;
        this.Attributes.Height = height;
    }
    public void SetBackgroundDrawable(Drawable drawable) { }
}

public partial class WindowManagerLayoutParams() : ViewGroup.LayoutParams(MatchParent, MatchParent);

public partial interface IWindowManager : IJavaObject
{
    Display DefaultDisplay { get; }
}

public sealed partial class WindowManager : Java.Lang.Object, IWindowManager
{
    internal static readonly WindowManager Instance = new WindowManager();
    public Display DefaultDisplay { get; } = new Display();
}

public partial class Display : Java.Lang.Object
{
    public int Width => new DisplayMetrics().WidthPixels;
    public int Height => new DisplayMetrics().HeightPixels;
    public void GetSize(Point outSize)
    {
        outSize.X = this.Width;
        outSize.Y = this.Height;
    }
}

public partial class SurfaceView(Context context, IAttributeSet attrs) : View(context, attrs);

