// Stand-in for Mono.Android: Android.Widget text, button, image, layout, seek/picker widgets and Toast (in-memory state, nothing drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public partial class Toast : Java.Lang.Object
    {
        public Toast(Context context)
        {
        }

        public string Text { get; private set; }

        public ToastLength Duration { get; set; }

        public View View { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };

        public static Toast MakeText(Context context, Java.Lang.ICharSequence text, ToastLength duration) => MakeText(context, text?.ToString(), duration);

        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context.Resources.GetString(resId), duration);

        public void SetText(string text) => this.Text = text;

        public void Show() => Device.AddToast(this.Text ?? string.Join(" / ", this.View?.Traverse().Where(v => v.IsShown && v is TextView t && t.Text.Length > 0).Select(v => ((TextView)v).Text) ?? Enumerable.Empty<string>()));

        public void Cancel()
        {
        }
    }

    public partial class TextView : View
    {
        string text = string.Empty;
        readonly List<ITextWatcher> watchers = new List<ITextWatcher>();

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is LayoutAttributes a)
            {
                this.text = a.Text("text") ?? string.Empty;
                this.Hint = a.Text("hint");
            }
        }

        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual string Text
        {
            get => this.text;
            set => this.SetTextValue(value, null);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => this.Formatted ?? new Java.Lang.String(this.text);
            set => this.SetTextValue(value?.ToString(), value);
        }

        internal Java.Lang.ICharSequence Formatted { get; private set; }

        public string Hint { get; set; }

        public string Error { get; set; }

        public IMovementMethod MovementMethod { get; set; }

        public GravityFlags Gravity { get; set; }

        public float TextSize { get; set; } = 14f;

        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        public event EventHandler<EditorActionEventArgs> EditorAction;

        void SetTextValue(string value, Java.Lang.ICharSequence formatted)
        {
            value ??= string.Empty;
            var old = this.text;
            this.BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            foreach (var w in this.watchers.ToList())
            {
                w.BeforeTextChanged(new Java.Lang.String(old), 0, old.Length, value.Length);
            }

            this.text = value;
            this.Formatted = formatted;
            this.TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            foreach (var w in this.watchers.ToList())
            {
                w.OnTextChanged(new Java.Lang.String(value), 0, old.Length, value.Length);
            }

            var editable = new SpannableStringBuilder(value);
            this.AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in this.watchers.ToList())
            {
                w.AfterTextChanged(editable);
            }
        }

        public void SetText(string text, BufferType type) => this.Text = text;

        public void SetText(Java.Lang.ICharSequence text, BufferType type) => this.TextFormatted = text;

        public void SetText(int resid) => this.Text = this.Resources.GetString(resid);

        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom)
        {
        }

        public int Length() => this.text.Length;

        public enum BufferType
        {
            Normal = 0,
            Spannable = 1,
            Editable = 2,
        }

        public partial class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, Android.Views.InputMethods.ImeAction actionId, KeyEvent e)
            {
                this.Handled = handled;
                this.ActionId = actionId;
                this.Event = e;
            }

            public bool Handled { get; set; }

            public Android.Views.InputMethods.ImeAction ActionId { get; }

            public KeyEvent Event { get; }
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
            this.Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Focusable = true;
        }

        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int SelectionStart { get; private set; }

        public int SelectionEnd { get; private set; }

        public void SetSelection(int index) => this.SelectionStart = this.SelectionEnd = index;

        public void SetSelection(int start, int stop)
        {
            this.SelectionStart = start;
            this.SelectionEnd = stop;
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            this.Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Clickable = true;
        }

        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class CompoundButton : Button, ICheckable
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is LayoutAttributes a)
            {
                this.isChecked = a.Bool("checked") ?? false;
            }
        }

        public CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual bool Checked
        {
            get => this.isChecked;
            set
            {
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                }
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual void Toggle() => this.Checked = !this.Checked;

        public override bool PerformClick()
        {
            if (!this.Enabled)
            {
                return false;
            }

            this.Toggle();
            base.PerformClick();
            return true;
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                this.IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public partial interface ICheckable : IJavaObject
    {
        bool Checked { get; set; }

        void Toggle();
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ImageResource { get; private set; }

        public ScaleType ScaleType { get; private set; }

        public virtual void SetImageResource(int resId) => this.ImageResource = resId;
    }

    public sealed partial class ScaleType : Java.Lang.Object
    {
        readonly string name;

        ScaleType(string name)
        {
            this.name = name;
        }

        public static ScaleType Center { get; } = new ScaleType("CENTER");

        public static ScaleType Matrix { get; } = new ScaleType("MATRIX");

        public override string ToString() => this.name;
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
            this.Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.Clickable = true;
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected ImageButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override ViewGroup.LayoutParams ConvertLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public new partial class LayoutParams : MarginLayoutParams
        {//DONE//DONE
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                this.Gravity = gravity;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is LayoutAttributes a && a["orientation"] == "vertical")
            {
                this.Orientation = Orientation.Vertical;
            }
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; }

        public GravityFlags Gravity { get; set; }

        internal override ViewGroup.LayoutParams ConvertLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                this.Weight = weight;
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }

            public float Weight { get; set; }

            public GravityFlags Gravity { get; set; }
        }
    }

    public enum LayoutRules
    {
        LeftOf = 0,
        RightOf = 1,
        Above = 2,
        Below = 3,
        AlignBaseline = 4,
        AlignLeft = 5,
        AlignTop = 6,
        AlignRight = 7,
        AlignBottom = 8,
        AlignParentLeft = 9,
        AlignParentTop = 10,
        AlignParentRight = 11,
        AlignParentBottom = 12,
        CenterInParent = 13,
        CenterHorizontal = 14,
        CenterVertical = 15,
        StartOf = 16,
        EndOf = 17,
        AlignStart = 18,
        AlignEnd = 19,
        AlignParentStart = 20,
        AlignParentEnd = 21,
    }

    public partial class RelativeLayout : ViewGroup
    {
        public const int True = -1;

        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal override ViewGroup.LayoutParams ConvertLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public new partial class LayoutParams : MarginLayoutParams
        {
            readonly Dictionary<LayoutRules, int> rules = new Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(ViewGroup.LayoutParams source) : base(source)
            {
            }
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected ScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public void ScrollTo(int x, int y)
        {
            int oldX = this.ScrollX, oldY = this.ScrollY;
            this.ScrollX = x;
            this.ScrollY = y;
            this.OnScrollChanged(x, y, oldX, oldY);
            this.RaiseScrollChange(x, y, oldX, oldY);
        }

        public bool FullScroll(FocusSearchDirection direction)
        {
            this.ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : this.Height);
            return true;
        }

        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
        }
    }

    public partial class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public enum FocusSearchDirection
    {
        Backward = 1,
        Forward = 2,
        Left = 17,
        Up = 33,
        Right = 66,
        Down = 130,
    }

    public partial class ProgressBar : View
    {
        int progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs is LayoutAttributes a)
            {
                this.Max = a.Int("max") ?? 100;
                this.progress = a.Int("progress") ?? 0;
            }
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs)
        {
        }

        protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int Max { get; set; } = 100;

        public int Min { get; set; }

        public virtual int Progress
        {
            get => this.progress;
            set => this.SetProgressValue(value, false);
        }

        internal virtual void SetProgressValue(int value, bool fromUser)
        {
            this.progress = Math.Max(this.Min, Math.Min(this.Max, value));
        }
    }

    public partial class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }

        protected SeekBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;

        public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

        internal override void SetProgressValue(int value, bool fromUser)
        {
            var old = this.Progress;
            base.SetProgressValue(value, fromUser);
            if (old != this.Progress || fromUser)
            {
                this.ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, this.Progress, fromUser));
            }
        }

        internal void UserSeek(int value)
        {
            this.StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
            this.SetProgressValue(value, true);
            this.StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
        }

        public partial class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                this.SeekBar = seekBar;
                this.Progress = progress;
                this.FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }

            public int Progress { get; }

            public bool FromUser { get; }
        }

        public partial class StartTrackingTouchEventArgs : EventArgs
        {
            public StartTrackingTouchEventArgs(SeekBar seekBar)
            {
                this.SeekBar = seekBar;
            }

            public SeekBar SeekBar { get; }
        }

        public partial class StopTrackingTouchEventArgs : EventArgs
        {
            public StopTrackingTouchEventArgs(SeekBar seekBar)
            {
                this.SeekBar = seekBar;
            }

            public SeekBar SeekBar { get; }
        }
    }

    public partial class NumberPicker : LinearLayout
    {
        int value;
        string[] displayed;

        public NumberPicker(Context context) : base(context)
        {
        }

        public NumberPicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected NumberPicker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int Value
        {
            get => this.value;
            set => this.value = Math.Max(this.MinValue, Math.Min(this.MaxValue, value));
        }

        public void SetDisplayedValues(string[] displayedValues) => this.displayed = displayedValues;

        public event EventHandler<ValueChangeEventArgs> ValueChanged;

        internal void UserPick(int newValue)
        {
            var old = this.value;
            this.Value = newValue;
            this.ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, this.value));
        }

        internal string Shown => this.displayed != null && this.value - this.MinValue >= 0 && this.value - this.MinValue < this.displayed.Length ? this.displayed[this.value - this.MinValue] : this.value.ToString();

        public partial class ValueChangeEventArgs : EventArgs
        {
            public ValueChangeEventArgs(int oldVal, int newVal)
            {
                this.OldVal = oldVal;
                this.NewVal = newVal;
            }

            public int OldVal { get; }

            public int NewVal { get; }
        }
    }
}

namespace Android.Widget
{
    public partial class VideoView : SurfaceView
    {
        public VideoView(Context context) : base(context)
        {
        }

        public VideoView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected VideoView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Android.Net.Uri VideoUri { get; private set; }

        public MediaController MediaController { get; private set; }

        public bool IsPlaying { get; private set; }

        public int CurrentPosition { get; private set; }

        public event EventHandler Prepared;

        public event EventHandler Completion;

        public void SetVideoURI(Android.Net.Uri uri)
        {
            this.VideoUri = uri;
            this.CurrentPosition = 0;
            Device.RunOnUi(() => this.Prepared?.Invoke(this, EventArgs.Empty));
        }

        public void SetMediaController(MediaController controller) => this.MediaController = controller;

        public void SeekTo(int msec) => this.CurrentPosition = msec;

        public void Start() => this.IsPlaying = true;

        public void Pause() => this.IsPlaying = false;

        public void StopPlayback()
        {
            this.IsPlaying = false;
            this.Completion?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context)
        {
        }

        public MediaController(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public bool IsShowing { get; private set; }

        public void Show() => this.IsShowing = true;

        public void Show(int timeout) => this.IsShowing = true;

        public void Hide() => this.IsShowing = false;
    }
}

namespace Android.Views
{
    public partial class SurfaceView : View
    {
        public SurfaceView(Context context) : base(context)
        {
        }

        public SurfaceView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected SurfaceView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }
}
