/*
 * Shows a dialog for choosing a day of week and an hour in 12-hour form, writes the choice back
 * into the shared travel-time bundle and raises Selected. The constructor fills the bundle with
 * the current day and hour when either is missing; Show wires the buttons, converts the stored
 * 24-hour hour into hour and am/pm pickers, then displays the dialog, and OK converts back.
 */
using System;
using Android.Content;
using Android.Widget;
using Android.Views;

using ZENDENIX.Mobile.Droid.Activities;

namespace ZENDENIX.Mobile.Droid.Fragments
{
  public class MapActionsTravelTimeDayTimeDialog : DialogBase
  {
    NumberPicker dayPicker;
    NumberPicker hourPicker;
    NumberPicker ampmPicker;

    public View contentView { get; private set; }

    MapActionsTravelTimeFragmentBundle data { get; set; }

    public event EventHandler<EventArgs> Selected;

    public MapActionsTravelTimeDayTimeDialog(Context context, MapActionsTravelTimeFragmentBundle data) 
      : 
      base(context, new DialogLifetimeListener(), Resource.Style.CustomDialog)
    {
      this.data = data;

      // Both values are replaced if either is missing, so day and hour always come from the same
      // moment.
      if (!data.DayOfWeek.HasValue || !data.HourOfDay.HasValue)
      {
        // DayOfWeek numbers Sunday as 0, matching picker index 0 for "Sunday".
        this.data.DayOfWeek = (int)DateTime.Now.DayOfWeek;
        this.data.HourOfDay = DateTime.Now.Hour;
      }

      var inflater = (LayoutInflater)this.ApplicationContext.Activity.GetSystemService("layout_inflater");
      this.contentView = inflater.Inflate(Resource.Layout.DialogMapActionsTravel, null);

      #region Remove Dialog title

      this.RequestWindowFeature((int)WindowFeatures.NoTitle);

      #endregion

      this.SetContentView(this.contentView);

      this.dayPicker = this.contentView.FindViewById<NumberPicker>(Resource.Id.numberpicker_day);
      this.dayPicker.MinValue = 0;
      this.dayPicker.MaxValue = 6;
      this.dayPicker.SetDisplayedValues(new string[] { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" });

      this.hourPicker = this.contentView.FindViewById<NumberPicker>(Resource.Id.numberpicker_hour);
      this.hourPicker.MinValue = 1;
      this.hourPicker.MaxValue = 12;

      this.ampmPicker = this.contentView.FindViewById<NumberPicker>(Resource.Id.numberpicker_ampm);
      this.ampmPicker.MinValue = 0;
      this.ampmPicker.MaxValue = 1;
      this.ampmPicker.SetDisplayedValues(new string[] { "am", "pm" });
    }

    public override void Show()
    {
      var btnOk = this.contentView.FindViewById<Button>(Resource.Id.traveltime_day_time_ok);
      var btnCancel = this.contentView.FindViewById<Button>(Resource.Id.traveltime_day_time_cancel);

      btnOk.Click += (sender, e) =>
      {
        this.data.DayOfWeek = this.dayPicker.Value;
        // Converts back to 24-hour form: 12 am gives 0, 12 pm gives 12, 3 pm gives 15.
        this.data.HourOfDay = this.hourPicker.Value % 12 + (this.ampmPicker.Value == 1 ? 12 : 0);
        OnSelected(sender, e);
        this.Dismiss();
      };

      btnCancel.Click += (sender, e) =>
      {
        this.Dismiss();
      };

      this.dayPicker.Value = this.data.DayOfWeek.Value;
      // Converts 24-hour to 12-hour: 0 shows 12 am, 13 shows 1 pm, 12 shows 12 pm.
      this.hourPicker.Value = this.data.HourOfDay.Value % 12 == 0 ? 12 : this.data.HourOfDay.Value % 12;
      this.ampmPicker.Value = this.data.HourOfDay.Value < 12 ? 0 : 1;

      base.Show();
    }

    /// <summary>
    /// Returns whether any handler was subscribed and invoked.
    /// </summary>
    protected bool OnSelected(object sender, EventArgs e)
    {
      var @event = Selected;
      if (@event != null)
      {
        @event(sender, e);
        return true;
      }

      return false;
    }

  }
}
