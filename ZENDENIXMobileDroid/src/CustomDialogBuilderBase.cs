/*
 * Wires the feature-dialog layout's positive and negative buttons from a NotificationArgs, and
 * keeps a persisted record of dialog keys already shown. The button methods take the inflated view
 * and bind click handlers that call the args' listener and actions. The viewed-keys list is stored
 * under one settings key and is read and rewritten whole on each change. The static settings field
 * is set by every constructor, so an instance must exist before that list is touched.
 */
using System;
using Android.App;
using Android.Utilities;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;
using System.Collections.Generic;

namespace ZENDENIX.Mobile.Droid
{
	public class CustomDialogBuilderBase : DialogBuilderBase
	{
		const string DIALOGS_VIEWED_KEY = "Dialogs-Viewed";
		static ISettingsService settings;

		public CustomDialogBuilderBase(Activity context) : base(context)
		{
			settings = ServiceLocator.Get<ISettingsService>();
		}

		protected void ConfigureDefaultPositiveButton(NotificationArgs args, View view)
		{
			// The button is shown only when it is not hidden and no replacement view is given. A
			// replacement view still wins when HidePositiveButton is set, through the else branch.
			if (!args.HidePositiveButton && args.PositiveActionsContentView == null)
			{
				var positiveButton = view.FindViewById<Button>(Resource.Id.featureDialog_positiveButton);
				positiveButton.Visibility = ViewStates.Visible;
				positiveButton.Text = args.PositiveButtonText ?? context.Resources.GetString(Resource.String.feature_dialog_default_positive);

				positiveButton.Click += (sender, e) =>
				{
					// A validator returning false leaves the dialog open and runs none of the
					// actions.
					bool valid = args.ValidatePositiveAction == null || args.ValidatePositiveAction();
					if (valid)
					{
						// With the default listener this dismisses rather than cancels, so the
						// cancel handlers and NegativeAction do not run after a positive click.
						args.CustomDialogListener.Dismiss();
						if (args.PositiveAction != null)
							args.PositiveAction();
						
						var checkboxView = view.FindViewById<CheckBox>(Resource.Id.featureDialog_checkBox);

						// The don't-show-again action runs only after a valid positive click with
						// the box ticked.
						if (args.DontShowAgainAction != null && checkboxView.Checked)
							args.DontShowAgainAction();
					}
				};

				// The Default style leaves the button as the layout draws it.
				switch (args.PositiveButtonStyle)
				{
					case NotificationArgs.ButtonStyle.RedWithWhiteText:
						positiveButton.SetBackgroundResource(Resource.Drawable.selector_bg_red_rounded_light);
					break;

					case NotificationArgs.ButtonStyle.WhiteWithRedText:
                        positiveButton.SetBackgroundResource(Resource.Drawable.selector_bg_white_rounded_with_borders);
						positiveButton.SetTextColor(context.Resources.GetColor(Resource.Color.red));
					break;
				}
            }
			else if (args.PositiveActionsContentView != null)
			{
				var positiveButton = view.FindViewById<Button>(Resource.Id.featureDialog_positiveButton);
				var buttonFrame = view.FindViewById<FrameLayout>(Resource.Id.featureDialog_buttonFrame);
				// IndexOfChild gives -1 if the button is not a direct child of the frame, and
				// AddView then appends the replacement at the end.
				var buttonIndex = buttonFrame.IndexOfChild(positiveButton);
				var buttonParent = positiveButton.Parent as ViewGroup;
				buttonParent.RemoveView(positiveButton);
                
				buttonFrame.AddView(args.PositiveActionsContentView, buttonIndex, 
					new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

            }
		}

		protected void ConfigureDefaultNegativeButton(NotificationArgs args, Dialog dialog, View view)
		{
            if (!args.HideNegativeButton)
			{
				var negativeButton = view.FindViewById<Button>(Resource.Id.featureDialog_negativeButton);
				negativeButton.Visibility = ViewStates.Visible;
				negativeButton.Text = args.NegativeButtonText ?? context.Resources.GetString(Resource.String.feature_dialog_default_negative);

				negativeButton.Click += (sender, e) =>
				{
					// With the default listener this cancels the dialog, which raises the
					// CancelEvent below, where NegativeAction runs.
					args.CustomDialogListener.Cancel();
				};

				// Subscribed only when the button is visible. NegativeAction then also runs on any
				// other cancel, such as back, but never while the button is hidden.
				dialog.CancelEvent += (sender, e) =>
				{
					if (args.NegativeAction != null)
						args.NegativeAction();
				};
			}
		}

		public bool DialogViewed(DialogKey dialogKey)
		{
			var dialogsViewed = DialogsViewed;
			return dialogsViewed.Contains(dialogKey);
		}

		public void AddDialogViewed(DialogKey dialogKey)
		{
			var dialogsViewed = DialogsViewed;
			// Keys are appended without a duplicate check; ShowOnce calls DialogViewed first.
			dialogsViewed.Add(dialogKey);
			DialogsViewed = dialogsViewed;
		}

		static List<DialogKey> DialogsViewed
		{
			// A missing entry yields a new empty list, so the first lookup answers false instead
			// of failing.
			get { return settings.Get<List<DialogKey>>(DIALOGS_VIEWED_KEY, () => { return new List<DialogKey>(); }); }
			set { settings.Save(DIALOGS_VIEWED_KEY, value); }
		}
	}
}
