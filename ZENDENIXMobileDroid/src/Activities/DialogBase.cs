/*
 * A dialog base tied both ways to a DialogLifetimeListener. Both constructors store the listener
 * and point its Dialog back at this dialog, so the listener can dismiss the dialog when it is
 * destroyed.
 */
using Android.App;

namespace ZENDENIX.Mobile.Droid.Activities
{
	public class DialogBase : Dialog
	{
		public DialogBase(Context context, DialogLifetimeListener lifetimeListener) : base(context)
		{
			this.LifetimeListener = lifetimeListener;
			lifetimeListener.Dialog = this;
		}

		public DialogBase(Context context, DialogLifetimeListener lifetimeListener, int theme) : base(context, theme)
		{
			this.LifetimeListener = lifetimeListener;
			lifetimeListener.Dialog = this;
		}

		public DialogLifetimeListener LifetimeListener { get; }

		protected ApplicationContextAccessor ApplicationContext => ApplicationContextAccessor.Instance;
	}
}
