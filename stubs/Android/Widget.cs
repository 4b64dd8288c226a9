// Stand-in for Mono.Android: Android.Widget text, button, image, layout, seek/picker widgets and Toast (in-memory state, nothing drawn).
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public enum ToastLength { Short = 0 }

public partial class Toast : Java.Lang.Object
{
    public Toast(Context context) { }
    public string Text { get; private set; }
    public ToastLength Duration { get; set; }
    public View View { get; set; }
    public void Show() => Device.AddToast(this.Text ?? string.Join(" / ", this.View?.Traverse().Where(v => v.IsShown && v is TextView t && t.Text.Length > 0).Select(v => ((TextView)v).Text) ?? Enumerable.Empty<string>()));
}

public partial class TextView : View
{
    string text = string.Empty;
    public TextView(Context context) : base(context) { }

    public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        if (attrs is LayoutAttributes a)
        {
            this.text = a.Text("text") ?? string.Empty;
            this.Hint = a.Text("hint");
        }
    }

    public virtual string Text { get => this.text; set => this.SetTextValue(value, null); }
    public Java.Lang.ICharSequence TextFormatted { get => this.Formatted ?? new Java.Lang.String(this.text); set => this.SetTextValue(value?.ToString(), value); }
    internal Java.Lang.ICharSequence Formatted { get; private set; }
    public string Hint { get; set; }
    public IMovementMethod MovementMethod { get; set; }
    public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
    public event EventHandler<TextChangedEventArgs> TextChanged;
    public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

    void SetTextValue(string value, Java.Lang.ICharSequence formatted)
    {
        value ??= string.Empty;
        var old = this.text;
        this.BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
        this.text = value;
        this.Formatted = formatted;
        this.TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
        // Handlers get a fresh copy of the text. Unlike an EditText's own Editable in Android,
        // changing it does not change the view.
        var editable = new SpannableStringBuilder(value);
        this.AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
    }

    public void SetText(int resid) => this.Text = this.Resources.GetString(resid);
    /// <summary>
    /// These setters store nothing here, unlike Android.
    /// </summary>
    public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) { }
    public void SetTextColor(Color color) { }
    public void SetTypeface(Typeface tf, TypefaceStyle style) { }
}

public partial class EditText : TextView
{
    public EditText(Context context) : base(context) { }
    public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public partial class Button : TextView
{
    public Button(Context context, IAttributeSet attrs) : base(context, attrs) => this.Clickable = true;
}

public partial class CompoundButton : Button, ICheckable
{
    bool isChecked;

    public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        if (attrs is LayoutAttributes a) this.isChecked = a.Bool("checked") ?? false;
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
        // Android toggles and clicks even when disabled, and returns whether a listener handled
        // the click. This stub does nothing when disabled and otherwise always returns true.
        if (!this.Enabled) return false;
        this.Toggle();
        base.PerformClick();
        return true;
    }

    public partial class CheckedChangeEventArgs(bool isChecked) : EventArgs
    {
        public bool IsChecked { get; } = isChecked;
    }
}

public partial interface ICheckable : IJavaObject
{
    bool Checked { get; set; }
    void Toggle();
}

public partial class CheckBox(Context context, IAttributeSet attrs) : CompoundButton(context, attrs);

public partial class ImageView : View
{
    public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public int ImageResource { get; private set; }
    public virtual void SetImageResource(int resId) => this.ImageResource = resId;
    public virtual void SetImageURI(Android.Net.Uri uri) { }
}

public partial class ImageButton : ImageView
{
    public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) => this.Clickable = true;
}

public partial class FrameLayout : ViewGroup
{
    public FrameLayout(Context context) : base(context) { }
    public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    internal override ViewGroup.LayoutParams ConvertLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);
    public new partial class LayoutParams(ViewGroup.LayoutParams source) : MarginLayoutParams(source);
}

public partial class LinearLayout : ViewGroup
{
    public LinearLayout(Context context) : base(context) { }
    public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
    protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    internal override ViewGroup.LayoutParams ConvertLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);
    public new partial class LayoutParams(ViewGroup.LayoutParams source) : MarginLayoutParams(source);
}

public partial class RelativeLayout(Context context, IAttributeSet attrs) : ViewGroup(context, attrs)
{
    internal override ViewGroup.LayoutParams ConvertLayoutParams(ViewGroup.LayoutParams p) => p as LayoutParams ?? new LayoutParams(p);
    public new partial class LayoutParams(ViewGroup.LayoutParams source) : MarginLayoutParams(source);
}

public partial class ScrollView(Context context, IAttributeSet attrs) : FrameLayout(context, attrs)
{
    public void ScrollTo(int x, int y)
    {
        // Android's ScrollView clamps to the child's extent and only reports a change when the
        // position moves. This stub stores the values as given and always raises both
        // notifications.
        int oldX = this.ScrollX, oldY = this.ScrollY;
        this.ScrollX = x;
        this.ScrollY = y;
        this.OnScrollChanged(x, y, oldX, oldY);
        this.RaiseScrollChange(x, y, oldX, oldY);
    }

    public bool FullScroll(FocusSearchDirection direction)
    {
        // Android scrolls to the bottom of the child content. This stub scrolls to the view's own
        // height.
        this.ScrollTo(0, direction == FocusSearchDirection.Up ? 0 : this.Height);
        return true;
    }

    protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
}

public partial class HorizontalScrollView(Context context, IAttributeSet attrs) : FrameLayout(context, attrs);
public enum FocusSearchDirection { Up = 33 }

public partial class ProgressBar : View
{
    int progress;

    public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        if (attrs is LayoutAttributes a)
        {
            this.Max = a.Int("max") ?? 100;
            this.progress = a.Int("progress") ?? 0;
        }
    }

    public int Max { get; set; } = 100;
    public int Min { get; set; }
    public virtual int Progress { get => this.progress; set => this.SetProgressValue(value, false); }
    internal virtual void SetProgressValue(int value, bool fromUser) => this.progress = Math.Max(this.Min, Math.Min(this.Max, value));
    public Drawable ProgressDrawable { get; set; }
}

public partial class SeekBar(Context context, IAttributeSet attrs) : ProgressBar(context, attrs)
{
    public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
    public event EventHandler<StartTrackingTouchEventArgs> StartTrackingTouch;
    public event EventHandler<StopTrackingTouchEventArgs> StopTrackingTouch;

    internal override void SetProgressValue(int value, bool fromUser)
    {
        var old = this.Progress;
        base.SetProgressValue(value, fromUser);
        // Android raises no progress callback when the value is unchanged, even for a user change.
        // This stub still raises it when fromUser is set.
        if (old != this.Progress || fromUser) this.ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, this.Progress, fromUser));
    }

    internal void UserSeek(int value)
    {
        this.StartTrackingTouch?.Invoke(this, new StartTrackingTouchEventArgs(this));
        this.SetProgressValue(value, true);
        this.StopTrackingTouch?.Invoke(this, new StopTrackingTouchEventArgs(this));
    }

    public partial class ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser) : EventArgs
    {
        public int Progress { get; } = progress;
    }

    public partial class StartTrackingTouchEventArgs(SeekBar seekBar) : EventArgs { }

    public partial class StopTrackingTouchEventArgs(SeekBar seekBar) : EventArgs
    {
        public SeekBar SeekBar { get; } = seekBar;
    }
    public void SetThumb(Drawable thumb) { }
}

public partial class NumberPicker(Context context, IAttributeSet attrs) : LinearLayout(context, attrs)
{
    int value;
    string[] displayed;
    public int MinValue { get; set; }
    public int MaxValue { get; set; }
    public int Value { get => this.value; set => this.value = Math.Max(this.MinValue, Math.Min(this.MaxValue, value)); }
    public void SetDisplayedValues(string[] displayedValues) => this.displayed = displayedValues;
    public event EventHandler<ValueChangeEventArgs> ValueChanged;

    internal void UserPick(int newValue)
    {
        var old = this.value;
        this.Value = newValue;
        this.ValueChanged?.Invoke(this, new ValueChangeEventArgs(old, this.value));
    }

    internal string Shown => this.displayed != null && this.value - this.MinValue >= 0 && this.value - this.MinValue < this.displayed.Length ? this.displayed[this.value - this.MinValue] : this.value.ToString();

    public partial class ValueChangeEventArgs(int oldVal, int newVal) : EventArgs
    {
        public int NewVal { get; } = newVal;
    }
}

public partial class VideoView(Context context, IAttributeSet attrs) : SurfaceView(context, attrs)
{
    public event EventHandler Prepared;
    public event EventHandler Completion;
    /// <summary>
    /// Nothing is loaded here; Prepared is simply posted to the UI thread.
    /// </summary>
    public void SetVideoURI(Android.Net.Uri uri) => Device.RunOnUi(() => this.Prepared?.Invoke(this, EventArgs.Empty));
    public void SetMediaController(MediaController controller) { }
    public void SeekTo(int msec) { }
    /// <summary>
    /// Android's stopPlayback does not report completion. This stub raises Completion.
    /// </summary>
    public void StopPlayback() => this.Completion?.Invoke(this, EventArgs.Empty);
}

public partial class MediaController(Context context) : FrameLayout(context)
{
    public void Hide() { }
}
