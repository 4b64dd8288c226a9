// Stand-in for Mono.Android: Android.App.Dialog (Show puts it on the device's list of open dialogs, Dismiss takes it off; its content view is in memory).
using System;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;

namespace Android.App;

public partial class Dialog : Java.Lang.Object, IDialogInterface
{
    Window window;
    bool created;
    IDialogInterfaceOnCancelListener cancelListener;
    public Dialog(Context context) => this.Context = context;
    /// <summary>
    /// This stub ignores the theme resource, unlike Android, which styles the dialog with it.
    /// </summary>
    public Dialog(Context context, int themeResId) : this(context) { }
    public Context Context { get; }
    public Activity OwnerActivity => this.Context as Activity;
    public bool IsShowing { get; private set; }
    public bool Cancelable { get; private set; } = true;
    public string Title { get; private set; }
    public Window Window => this.window ??= new Window(this.Context);
    public event EventHandler DismissEvent;
    public event EventHandler CancelEvent;
    public event EventHandler ShowEvent;
    protected virtual void OnCreate(Bundle savedInstanceState) { }
    protected virtual void OnStart() { }
    protected virtual void OnStop() { }

    public virtual void OnBackPressed()
    {
        if (this.Cancelable) this.Cancel();
    }

    public bool RequestWindowFeature(int featureId) => true;
    public void SetContentView(View view) => this.Window.SetContentView(view);
    public void SetCancelable(bool flag) => this.Cancelable = flag;
    /// <summary>
    /// This stub ignores the call, unlike Android, where a touch outside the window then cancels
    /// the dialog.
    /// </summary>
    public void SetCanceledOnTouchOutside(bool cancel) { }
    public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => this.cancelListener = listener;

    public virtual void Show() => Device.RunOnUi(() =>
    {
        if (this.IsShowing) return;
        if (!this.created)
        {
            this.created = true;
            this.OnCreate(null);
        }

        this.IsShowing = true;
        Device.Dialogs.Add(this);
        this.OnStart();
        this.ShowEvent?.Invoke(this, EventArgs.Empty);
    });

    public virtual void Dismiss() => Device.RunOnUi(() =>
    {
        if (!this.IsShowing) return;
        this.IsShowing = false;
        Device.Dialogs.Remove(this);
        this.OnStop();
        this.DismissEvent?.Invoke(this, EventArgs.Empty);
    });

    public virtual void Cancel() => Device.RunOnUi(() =>
    {
        this.CancelEvent?.Invoke(this, EventArgs.Empty);
        this.cancelListener?.OnCancel(this);
        this.Dismiss();
    });
}
