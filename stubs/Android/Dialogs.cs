// Stand-in for Mono.Android: Android.App.Dialog (Show puts it on the device's list of open dialogs, Dismiss takes it off; its content view is in memory).
using System;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        Window window;
        bool created;
        IDialogInterfaceOnCancelListener cancelListener;

        public Dialog(Context context)
        {
            this.Context = context;
        }

        public Dialog(Context context, int themeResId) : this(context)
        {
        }

        protected Dialog(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }

        public Activity OwnerActivity => this.Context as Activity;

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public bool CanceledOnTouchOutside { get; private set; } = true;

        public string Title { get; private set; }

        public Window Window => this.window ??= new Window(this.Context);

        public LayoutInflater LayoutInflater => LayoutInflater.From(this.Context);

        public View CurrentFocus => this.Window.CurrentFocus;

        public event EventHandler DismissEvent;

        public event EventHandler CancelEvent;

        public event EventHandler ShowEvent;

        public event EventHandler<DialogKeyEventArgs> KeyPress;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void OnBackPressed()
        {
            if (this.Cancelable)
            {
                this.Cancel();
            }
        }

        public bool RequestWindowFeature(int featureId) => true;

        public void SetContentView(View view) => this.Window.SetContentView(view);

        public void SetContentView(int layoutResID) => this.Window.SetContentView(this.LayoutInflater.Inflate(layoutResID, null));

        public void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            view.LayoutParameters = @params;
            this.Window.SetContentView(view);
        }

        public T FindViewById<T>(int id) where T : View => this.Window.DecorView.FindViewById<T>(id);

        public View FindViewById(int id) => this.Window.DecorView.FindViewById(id);

        public void SetCancelable(bool flag) => this.Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => this.CanceledOnTouchOutside = cancel;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => this.cancelListener = listener;

        public virtual void Show()
        {
            Device.RunOnUi(() =>
            {
                if (this.IsShowing)
                {
                    return;
                }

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
        }

        public void Hide()
        {
            Device.RunOnUi(() =>
            {
                this.IsShowing = false;
                Device.Dialogs.Remove(this);
            });
        }

        public virtual void Dismiss()
        {
            Device.RunOnUi(() =>
            {
                if (!this.IsShowing)
                {
                    return;
                }

                this.IsShowing = false;
                Device.Dialogs.Remove(this);
                this.OnStop();
                this.DismissEvent?.Invoke(this, EventArgs.Empty);
            });
        }

        public virtual void Cancel()
        {
            Device.RunOnUi(() =>
            {
                this.CancelEvent?.Invoke(this, EventArgs.Empty);
                this.cancelListener?.OnCancel(this);
                this.Dismiss();
            });
        }

        public partial class DialogKeyEventArgs : EventArgs
        {
            public DialogKeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                this.Handled = handled;
                this.KeyCode = keyCode;
                this.Event = e;
            }

            public bool Handled { get; set; }

            public Keycode KeyCode { get; }

            public KeyEvent Event { get; }
        }
    }
}
