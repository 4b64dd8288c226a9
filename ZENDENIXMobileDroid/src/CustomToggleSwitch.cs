using System;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
    /// <summary>
    /// A two-state switch (Agent / Web in the settings header). A tap flips it; every change of
    /// Checked raises CheckedChange with the new value.
    /// </summary>
    public class CustomToggleSwitch : View, ICheckable
    {
        private bool isChecked;

        protected CustomToggleSwitch(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public CustomToggleSwitch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Click += (sender, e) => Toggle();
        }

        public event EventHandler<bool> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value)
                {
                    return;
                }
                isChecked = value;
                CheckedChange?.Invoke(this, value);
            }
        }

        public void Toggle()
        {
            Checked = !Checked;
        }
    }
}
