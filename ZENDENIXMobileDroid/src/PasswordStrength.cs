/*
 * Compound view that inflates a four-line password strength layout into itself and keeps four
 * icons, four texts and four rule flags. IsValid is true only when all four flags are.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid
{
	public partial class PasswordStrength : LinearLayout
	{
		/// <summary>
		/// All false until set, so IsValid starts false.
		/// </summary>
		private bool rule1IsValid, rule2IsValid, rule3IsValid, rule4IsValid;
		private ImageView icon1, icon2, icon3, icon4;
		private TextView text1, text2, text3, text4;

        /// <summary>
        /// Used when the runtime wraps an existing Java object; it neither inflates nor binds any
        /// views.
        /// </summary>
        protected PasswordStrength(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
       
        public PasswordStrength(Context context) : base(context) { Init(); }
		public PasswordStrength(Context context, IAttributeSet attrs) : base(context, attrs) { Init(attrs); }
		public PasswordStrength(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Init(attrs); }
		
		private void Init(IAttributeSet attrs = null)
        {
            // Inflates with the current activity rather than the constructor's context; with no
            // activity the view stays empty and every view field null.
            var context = ApplicationContext.Activity;
            if (context == null)
            {
                return;
            }

			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);

			// attachToRoot true makes the layout's views children of this LinearLayout, so
			// FindViewById on this view finds them.
			inflater.Inflate(Resource.Layout.password_strength, this, true);

			icon1 = FindViewById<ImageView>(Resource.Id.password_strength_icon1);
			icon2 = FindViewById<ImageView>(Resource.Id.password_strength_icon2);
			icon3 = FindViewById<ImageView>(Resource.Id.password_strength_icon3);
			icon4 = FindViewById<ImageView>(Resource.Id.password_strength_icon4);
			text1 = FindViewById<TextView>(Resource.Id.password_strength_text1);
			text2 = FindViewById<TextView>(Resource.Id.password_strength_text2);
			text3 = FindViewById<TextView>(Resource.Id.password_strength_text3);
			text4 = FindViewById<TextView>(Resource.Id.password_strength_text4);

			// Set last, once all eight views are bound.
			this.Password = "";
		}

		public bool IsValid => rule1IsValid && rule2IsValid && rule3IsValid && rule4IsValid;
	}
}
