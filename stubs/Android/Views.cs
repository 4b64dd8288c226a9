// Stand-in for Mono.Android: Android.Views View (in-memory state, nothing drawn), its events, MotionEvent, ViewTreeObserver, ViewPropertyAnimator and enums.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateUnchanged = 1,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48,
    }

    [Flags]
    public enum StatusBarVisibility
    {
        Visible = 0,
        LowProfile = 1,
        HideNavigation = 2,
        Hidden = 4,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 2,
        NotFocusable = 8,
        NotTouchModal = 32,
        KeepScreenOn = 128,
        LayoutNoLimits = 512,
        Fullscreen = 1024,
        ForceNotFullscreen = 2048,
        Secure = 8192,
        TranslucentStatus = 67108864,
        DrawsSystemBarBackgrounds = int.MinValue,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        FillHorizontal = 7,
        FillVertical = 112,
        Fill = 119,
        Start = 8388611,
        End = 8388613,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
        PointerDown = 5,
        PointerUp = 6,
        Mask = 255,
    }

    public enum Keycode
    {
        Unknown = 0,
        Back = 4,
        Enter = 66,
        Del = 67,
        Menu = 82,
        Search = 84,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public partial class MotionEvent : Java.Lang.Object
    {
        public MotionEvent(MotionEventActions action, float x, float y)
        {
            this.Action = action;
            this.X = x;
            this.Y = y;
            this.RawX = x;
            this.RawY = y;
        }

        public MotionEventActions Action { get; }

        public float X { get; }

        public float Y { get; }

        public float RawX { get; }

        public float RawY { get; }

        public float GetX() => this.X;

        public float GetY() => this.Y;

        public float GetX(int pointerIndex) => this.X;

        public float GetY(int pointerIndex) => this.Y;

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
    }

    public partial class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            this.Action = action;
            this.KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    public partial interface IViewParent : IJavaObject
    {
        IViewParent Parent { get; }

        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public partial interface IViewManager : IJavaObject
    {
        void AddView(View view, ViewGroup.LayoutParams @params);

        void RemoveView(View view);

        void UpdateViewLayout(View view, ViewGroup.LayoutParams @params);
    }

    public partial class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
        }

        protected ContextThemeWrapper(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class View : Java.Lang.Object
    {
        ViewStates visibility;
        bool enabled = true;
        Dictionary<int, Java.Lang.Object> keyedTags;
        internal Fragment fragment;
        internal (int Group, int Child) listPosition = (-1, -1);
        bool focused;

        public View(Context context)
        {
            this.Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            if (attrs is LayoutAttributes a)
            {
                this.Id = a.Id;
                this.visibility = a.Visibility;
                this.enabled = a.Bool("enabled") ?? true;
                this.Clickable = a.Bool("clickable") ?? false;
                if (a["tag"] != null)
                {
                    this.Tag = a.Text("tag");
                }

                if (a["alpha"] != null)
                {
                    this.Alpha = a.Float("alpha");
                }
            }
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; private set; }

        public virtual int Id { get; set; } = -1;

        public virtual ViewStates Visibility
        {
            get => this.visibility;
            set => this.visibility = value;
        }

        public virtual bool Enabled
        {
            get => this.enabled;
            set => this.enabled = value;
        }

        public virtual bool Selected { get; set; }

        public bool Clickable { get; set; }

        public bool Focusable { get; set; }

        public bool DrawingCacheEnabled { get; set; }

        public bool KeepScreenOn { get; set; }

        public bool HasFocus => this.FindFocus() != null;

        public float Alpha { get; set; } = 1f;

        public float TranslationX { get; set; }

        public float TranslationY { get; set; }

        public float ScaleX { get; set; } = 1f;

        public float ScaleY { get; set; } = 1f;

        public float Rotation { get; set; }

        public virtual float GetX() => this.Left + this.TranslationX;

        public virtual float GetY() => this.Top + this.TranslationY;

        public virtual void SetX(float x) => this.TranslationX = x - this.Left;

        public virtual void SetY(float y) => this.TranslationY = y - this.Top;

        public int Left { get; set; }

        public int Top { get; set; }

        public int Right => this.Left + this.Width;

        public int Bottom => this.Top + this.Height;

        public int Width => Size(this.LayoutParameters?.Width ?? -1, (this.Parent as View)?.Width ?? new DisplayMetrics().WidthPixels);

        public int Height => Size(this.LayoutParameters?.Height ?? -1, (this.Parent as View)?.Height ?? new DisplayMetrics().HeightPixels);

        static int Size(int spec, int parent) => spec >= 0 ? spec : spec == ViewGroup.LayoutParams.MatchParent ? parent : 0;

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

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
                while (view.Parent is View parent)
                {
                    view = parent;
                }

                return view;
            }
        }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public bool IsShown => this.visibility == ViewStates.Visible && (this.Parent == null || (this.Parent as View)?.IsShown == true);

        public bool IsAttachedToWindow => this.RootView is Window.DecorViewGroup;

        public IBinder WindowToken => this.IsAttachedToWindow ? new Binder() : null;

        public ViewTreeObserver ViewTreeObserver => ViewTreeObserver.ForView(this);

        public Android.Views.Animations.Animation Animation { get; private set; }

        public Android.Content.Res.Resources Resources => this.Context?.Resources ?? Android.Content.Res.Resources.ForDevice;

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public event EventHandler<TouchEventArgs> Touch;

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public event EventHandler<ScrollChangeEventArgs> ScrollChange;

        public event EventHandler<LayoutChangeEventArgs> LayoutChange;

        public event EventHandler<KeyEventArgs> KeyPress;

        public event EventHandler ViewAttachedToWindow;

        public event EventHandler ViewDetachedFromWindow;

        internal bool HasClickHandler => this.Click != null;

        public virtual bool PerformClick()
        {
            if (!this.enabled)
            {
                return false;
            }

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
                if (args.Handled)
                {
                    return true;
                }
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
            if (attached)
            {
                this.OnAttachedToWindow();
            }
            else
            {
                this.OnDetachedFromWindow();
            }

            if (this is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    child.RaiseAttached(attached);
                }
            }
        }

        protected virtual void OnAttachedToWindow()
        {
        }

        protected virtual void OnDetachedFromWindow()
        {
        }

        protected virtual void OnFinishInflate()
        {
        }

        internal void FinishInflate() => this.OnFinishInflate();

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        public void Layout(int l, int t, int r, int b)
        {
            this.Left = l;
            this.Top = t;
            this.OnLayout(true, l, t, r, b);
        }

        public void SetTag(int key, Java.Lang.Object tag) => (this.keyedTags ??= new Dictionary<int, Java.Lang.Object>())[key] = tag;

        public Java.Lang.Object GetTag(int key) => this.keyedTags != null && this.keyedTags.TryGetValue(key, out var v) ? v : null;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            this.PaddingLeft = left;
            this.PaddingTop = top;
            this.PaddingRight = right;
            this.PaddingBottom = bottom;
        }

        public int BackgroundResource { get; private set; }

        public void SetBackgroundResource(int resid) => this.BackgroundResource = resid;

        public virtual T FindViewById<T>(int id) where T : View => this.FindViewById(id) as T;

        public View FindViewById(int id)
        {
            if (id == -1)
            {
                return null;
            }

            return this.Traverse().FirstOrDefault(v => v.Id == id);
        }

        internal IEnumerable<View> Traverse()
        {
            yield return this;
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children.ToList())
                {
                    foreach (var v in child.Traverse())
                    {
                        yield return v;
                    }
                }
            }
        }

        public bool RequestFocus()
        {
            var old = this.RootView.FindFocus();
            if (old == this)
            {
                return true;
            }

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

        public bool Post(Java.Lang.IRunnable action)
        {
            Device.RunOnUi(action.Run);
            return true;
        }

        public void Invalidate()
        {
        }

        public void RequestLayout()
        {
        }

        public void BuildDrawingCache()
        {
        }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public void StartAnimation(Android.Views.Animations.Animation animation)
        {
            this.Animation = animation;
            animation?.Run(this);
            this.Animation = null;
        }

        public override string ToString() => this.GetType().Name + "{" + Device.IdName(this.Id) + "}";

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                this.Handled = handled;
            }

            public bool Handled { get; set; }
        }

        public partial class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                this.Handled = handled;
                this.Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }

        public partial class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus)
            {
                this.HasFocus = hasFocus;
            }

            public bool HasFocus { get; }
        }

        public partial class ScrollChangeEventArgs : EventArgs
        {
            public ScrollChangeEventArgs(int scrollX, int scrollY, int oldScrollX, int oldScrollY)
            {
                this.ScrollX = scrollX;
                this.ScrollY = scrollY;
                this.OldScrollX = oldScrollX;
                this.OldScrollY = oldScrollY;
            }

            public int ScrollX { get; }

            public int ScrollY { get; }

            public int OldScrollX { get; }

            public int OldScrollY { get; }
        }

        public partial class LayoutChangeEventArgs : EventArgs
        {
        }

        public partial class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                this.Handled = handled;
                this.KeyCode = keyCode;
                this.Event = e;
            }

            public bool Handled { get; set; }

            public Keycode KeyCode { get; }

            public KeyEvent Event { get; }
        }

        public static partial class MeasureSpec
        {
            public static int GetSize(int measureSpec) => measureSpec & 0x3fffffff;

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3fffffff) | (int)mode;
        }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 1073741824,
        AtMost = int.MinValue,
    }

    public partial interface IBinder : IJavaObject
    {
    }

    public partial class Binder : Java.Lang.Object, IBinder
    {
    }

    public partial class ViewTreeObserver : Java.Lang.Object
    {
        readonly View view;

        ViewTreeObserver(View view)
        {
            this.view = view;
        }

        internal static ViewTreeObserver ForView(View view) => new ViewTreeObserver(view);

        public event EventHandler<PreDrawEventArgs> PreDraw
        {
            add => Device.RunOnUi(() => value(this.view, new PreDrawEventArgs(true)));
            remove { }
        }

        public partial class PreDrawEventArgs : EventArgs
        {
            public PreDrawEventArgs(bool handled)
            {
                this.Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;

        internal ViewPropertyAnimator(View view)
        {
            this.view = view;
        }

        public ViewPropertyAnimator Alpha(float value) => this.Set(() => this.view.Alpha = value);

        public ViewPropertyAnimator TranslationX(float value) => this.Set(() => this.view.TranslationX = value);

        public ViewPropertyAnimator TranslationY(float value) => this.Set(() => this.view.TranslationY = value);

        public ViewPropertyAnimator X(float value) => this.Set(() => this.view.SetX(value));

        public ViewPropertyAnimator Y(float value) => this.Set(() => this.view.SetY(value));

        public ViewPropertyAnimator ScaleX(float value) => this.Set(() => this.view.ScaleX = value);

        public ViewPropertyAnimator ScaleY(float value) => this.Set(() => this.view.ScaleY = value);

        public ViewPropertyAnimator Rotation(float value) => this.Set(() => this.view.Rotation = value);

        public ViewPropertyAnimator SetDuration(long duration) => this;

        public ViewPropertyAnimator WithEndAction(Action action)
        {
            Device.RunOnUi(action);
            return this;
        }

        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable action) => this.WithEndAction(action.Run);

        public void Start()
        {
        }

        public void Cancel()
        {
        }

        ViewPropertyAnimator Set(Action apply)
        {
            apply();
            return this;
        }

    }
}
