// Stand-in for Mono.Android: Android.Views View (in-memory state, nothing drawn), its events, MotionEvent, ViewTreeObserver, ViewPropertyAnimator and enums.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Host;
using Android.Runtime;
using Android.Util;

namespace Android.Views;

public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

[Flags]
public enum SoftInput { StateHidden = 2, StateVisible = 4 }

[Flags]
public enum StatusBarVisibility { Hidden = 4 }

[Flags]
public enum WindowManagerFlags { Fullscreen = 1024 }

public enum WindowFeatures { NoTitle = 1 }

public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

public partial class MotionEvent(MotionEventActions action, float x, float y) : Java.Lang.Object
{
    public MotionEventActions Action { get; } = action;
    public float X { get; } = x;
    public float Y { get; } = y;
    public float GetX() => this.X;
    public float GetY() => this.Y;
}

public partial interface IViewParent : IJavaObject { }

public partial class ContextThemeWrapper : ContextWrapper
{
    public ContextThemeWrapper() { }
}

public partial class View : Java.Lang.Object
{
    ViewStates visibility;
    bool enabled = true;
    Dictionary<int, Java.Lang.Object> keyedTags;
    internal (int Group, int Child) listPosition = (-1, -1);
    bool focused;
    public View(Context context) => this.Context = context;

    public View(Context context, IAttributeSet attrs) : this(context)
    {
        if (attrs is LayoutAttributes a)
        {
            this.Id = a.Id;
            this.visibility = a.Visibility;
            this.enabled = a.Bool("enabled") ?? true;
            this.Clickable = a.Bool("clickable") ?? false;
            if (a["tag"] != null) this.Tag = a.Text("tag");
            if (a["alpha"] != null) this.Alpha = a.Float("alpha");
        }
    }

    protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    public Context Context { get; private set; }
    public virtual int Id { get; set; } = -1;
    public virtual ViewStates Visibility { get => this.visibility; set => this.visibility = value; }
    public virtual bool Enabled { get => this.enabled; set => this.enabled = value; }
    public virtual bool Selected { get; set; }
    public bool Clickable { get; set; }
    public bool DrawingCacheEnabled { get; set; }
    public float Alpha { get; set; } = 1f;
    /// <summary>
    /// Android reports the size found by layout, which is 0 before layout. This stub works the size
    /// out from LayoutParameters, then the parent, then the display.
    /// </summary>
    public int Width => Size(this.LayoutParameters?.Width ?? -1, (this.Parent as View)?.Width ?? new DisplayMetrics().WidthPixels);
    public int Height => Size(this.LayoutParameters?.Height ?? -1, (this.Parent as View)?.Height ?? new DisplayMetrics().HeightPixels);
    static int Size(int spec, int parent) => spec >= 0 ? spec : spec == ViewGroup.LayoutParams.MatchParent ? parent : 0;
    public int ScrollX { get; set; }
    public int ScrollY { get; set; }
    public StatusBarVisibility SystemUiVisibility { get; set; }
    public Java.Lang.Object Tag { get; set; }
    public IViewParent Parent { get; internal set; }

    public View RootView
    {
        get
        {
            var view = this;
            while (view.Parent is View parent) view = parent;
            return view;
        }
    }

    public ViewGroup.LayoutParams LayoutParameters { get; set; }
    public bool IsShown => this.visibility == ViewStates.Visible && (this.Parent == null || (this.Parent as View)?.IsShown == true);
    public bool IsAttachedToWindow => this.RootView is Window.DecorViewGroup;
    public IBinder WindowToken => this.IsAttachedToWindow ? new Binder() : null;
    public Android.Content.Res.Resources Resources => this.Context?.Resources ?? Android.Content.Res.Resources.ForDevice;
    public event EventHandler Click;
    public event EventHandler<TouchEventArgs> Touch;
    public event EventHandler<FocusChangeEventArgs> FocusChange;
    public event EventHandler<ScrollChangeEventArgs> ScrollChange;
    public event EventHandler ViewAttachedToWindow;
    public event EventHandler ViewDetachedFromWindow;
    internal bool HasClickHandler => this.Click != null;

    public virtual bool PerformClick()
    {
        // Android's performClick runs the listener even when the view is disabled. This stub
        // returns false and raises nothing in that case.
        if (!this.enabled) return false;
        var handled = this.HasClickHandler;
        this.Click?.Invoke(this, EventArgs.Empty);
        return handled;
    }

    public virtual bool DispatchTouchEvent(MotionEvent e)
    {
        if (this.Touch != null)
        {
            var args = new TouchEventArgs(true, e);
            this.Touch(this, args);
            if (args.Handled) return true;
        }

        return this.OnTouchEvent(e);
    }

    public virtual bool OnTouchEvent(MotionEvent e)
    {
        if (e.Action == MotionEventActions.Up && this.Clickable)
        {
            this.PerformClick();
            return true;
        }

        return this.Clickable;
    }

    internal void RaiseScrollChange(int x, int y, int oldX, int oldY) => this.ScrollChange?.Invoke(this, new ScrollChangeEventArgs(x, y, oldX, oldY));

    internal void RaiseAttached(bool attached)
    {
        (attached ? this.ViewAttachedToWindow : this.ViewDetachedFromWindow)?.Invoke(this, EventArgs.Empty);
        if (attached) this.OnAttachedToWindow();
        else this.OnDetachedFromWindow();

        if (this is ViewGroup group) foreach (var child in group.Children) child.RaiseAttached(attached);
    }

    protected virtual void OnAttachedToWindow() { }
    protected virtual void OnDetachedFromWindow() { }
    protected virtual void OnFinishInflate() { }
    internal void FinishInflate() => this.OnFinishInflate();
    public void SetTag(int key, Java.Lang.Object tag) => (this.keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;
    public Java.Lang.Object GetTag(int key) => this.keyedTags != null && this.keyedTags.TryGetValue(key, out var v) ? v : null;
    /// <summary>
    /// Padding and background are not stored here, unlike Android.
    /// </summary>
    public void SetPadding(int left, int top, int right, int bottom) { }
    public void SetBackgroundResource(int resid) { }
    public virtual T FindViewById<T>(int id) where T : View => this.FindViewById(id) as T;
    public View FindViewById(int id) => id == -1 ? null : this.Traverse().FirstOrDefault(v => v.Id == id);

    internal IEnumerable<View> Traverse()
    {
        yield return this;
        if (this is ViewGroup group) foreach (var child in group.Children.ToList()) foreach (var v in child.Traverse()) yield return v;
    }

    /// <summary>
    /// Android gives false and keeps focus where it is for a view that cannot take focus. This stub
    /// always moves focus and returns true.
    /// </summary>
    public bool RequestFocus()
    {
        var old = this.RootView.FindFocus();
        if (old == this) return true;
        old?.SetFocused(false);
        this.SetFocused(true);
        return true;
    }

    void SetFocused(bool value)
    {
        if (this.focused != value)
        {
            this.focused = value;
            this.FocusChange?.Invoke(this, new FocusChangeEventArgs(value));
        }
    }

    public View FindFocus() => this.Traverse().FirstOrDefault(v => v.focused);

    public bool Post(Action action)
    {
        Device.RunOnUi(action);
        return true;
    }

    public void Invalidate() { }
    public void RequestLayout() { }
    public void BuildDrawingCache() { }
    public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);
    public void StartAnimation(Android.Views.Animations.Animation animation) => animation?.Run(this);
    public override string ToString() => this.GetType().Name + "{" + Device.IdName(this.Id) + "}";

    public partial class TouchEventArgs(bool handled, MotionEvent e) : EventArgs
    {
        public bool Handled { get; set; } = handled;
        public MotionEvent Event { get; } = e;
    }

    public partial class FocusChangeEventArgs(bool hasFocus) : EventArgs { }

    public partial class ScrollChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The stub keeps none of these positions, so handlers cannot read the scroll values that
        /// Xamarin's event args expose.
        /// </summary>
        public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY) { }
    }

    public virtual void SetBackgroundColor(Color color) { }
    public Bitmap DrawingCache => this.DrawingCacheEnabled ? Bitmap.CreateBitmap(Math.Max(1, this.Width), Math.Max(1, this.Height), Bitmap.Config.Argb8888) : null;
}

public partial interface IBinder : IJavaObject { }
public partial class Binder : Java.Lang.Object, IBinder { }

public partial class ViewPropertyAnimator : Java.Lang.Object
{
    readonly View view;
    internal ViewPropertyAnimator(View view) => this.view = view;
    /// <summary>
    /// The final alpha is applied at once and the duration is ignored, where Android animates over
    /// time.
    /// </summary>
    public ViewPropertyAnimator Alpha(float value) => this.Set(() => this.view.Alpha = value);
    public ViewPropertyAnimator SetDuration(long duration) => this;

    ViewPropertyAnimator Set(Action apply)
    {
        apply();
        return this;
    }

}
