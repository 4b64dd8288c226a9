/*
 * Lets the user pick walk or drive travel time from a map location and shows the reachable area as
 * a polygon. After the map is ready, event wiring moves the marker, changes the time on a 0–9 seek
 * bar or changes the drive day and hour, and each change requests a new polygon in the background.
 * The newest result is stored in the bundle and drawn on the UI thread, and the camera is fitted
 * to it. Searching publishes either a property or a school search message built from those
 * polygons and navigates back. The bundle carries the mode flags, location, time index and
 * results, and lifecycle calls are forwarded to the map view.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using ZENDENIX.Mobile.Droid.Adapters;

using Android.Views;
using Android.App;
using Android.Widget;
using Android.Locations;
using Android.Content;
using Android.Gms.Maps;
using Android.OS;
using Android.Runtime;
using Android.Gms.Maps.Model;
using Android.Graphics;
#endregion

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class MapActionsTravelTimeFragment : DataFragmentBase<MapActionsTravelTimeFragmentBundle>
    {
		#region Fields

        /// <summary>
        /// The map view that the lifecycle overrides below forward to.
        /// </summary>
        private TouchMapView mapView;
		/// <summary>
		/// Set only when the map-ready callback fires; event wiring and polygon drawing depend on
		/// it.
		/// </summary>
		private GoogleMap googleMap;
        private Marker marker;
        private Polygon polygon;
        /// <summary>
        /// Counter that grows with each polygon request, so only the latest response is applied.
        /// </summary>
        private int polygonRequest;
        private SeekBar seekBar;

		#endregion

		#region FragmentBase Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            layoutResourceId = Resource.Layout.MapActionsTravelTimeFragment;
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            this.mapView = this.layoutView.FindViewById<TouchMapView>(Resource.Id.TouchMapView);
            this.seekBar = this.layoutView.FindViewById<SeekBar>(Resource.Id.SeekBar);
            // Both overlay panels use the theme's map actions background.
            this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseInfoLayout).SetBackgroundResource(this.Theme.MapActionsBackgroundColorId);
            this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseOptionsLayout).SetBackgroundResource(this.Theme.MapActionsBackgroundColorId);
            // Registers a listener with the map view. The OnView* calls in the lifecycle overrides
            // also forward to the map view.
            this.LifetimeListeners.Add(new MapViewLifetimeListener(this.mapView));
            this.OnViewInitialize(savedInstanceState);

            MapsInitializer.Initialize(this.Activity);
            MapReadyListener mapReadyListener = new MapReadyListener();
            mapReadyListener.MapReady += this.MapInitialize;
            // MapInitialize runs when the map is ready, and SetupEvents runs from there.
            this.mapView.GetMapAsync(mapReadyListener);

            // On a fresh start, the first-time info panel appears until its dialog has been marked
            // viewed. After that, the walk/drive options panel appears directly. On recreation
            // neither panel is made visible here.
            if (savedInstanceState == null)
            {
                CustomDialogBuilder customDialogBuilder = this.ApplicationContext.Activity.CustomDialogBuilder();
                if (!customDialogBuilder.DialogViewed(DialogKey.MapActionsTravelTime))
                {
                    this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseInfoLayout).Visibility = ViewStates.Visible;
                }
                else
                {
                    this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseOptionsLayout).Visibility = ViewStates.Visible;
                }
            }
    	}

		#endregion

        private void MapInitialize(object sender, GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            // Events are wired only once the map exists, because several handlers use googleMap
            // directly.
            this.SetupEvents();
            if (this.data.Location != null && googleMap != null)
            {
                // The camera is moved only when the bundle carries a location.
                googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(this.data.Location.ToLatLng(), this.data.Zoom));
            }

            // Sets the label and thumb for the stored index.
            this.UpdateSeekBar();
        }

        protected virtual void SetupEvents()
        {
            this.layoutView.FindViewById<Button>(Resource.Id.BeginTourButton).Click += (sender, e) =>
            {
                // With the checkbox ticked, the viewed key is recorded, so later visits skip the
                // info panel.
                if (this.layoutView.FindViewById<CheckBox>(Resource.Id.HideThisMessageCheckBox).Checked)
                {
                    CustomDialogBuilder customDialogBuilder = this.ApplicationContext.Activity.CustomDialogBuilder();
                    customDialogBuilder.AddDialogViewed(DialogKey.MapActionsTravelTime);
                }

                this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseInfoLayout).Visibility = ViewStates.Gone;
                this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseOptionsLayout).Visibility = ViewStates.Visible;
            };

            this.layoutView.FindViewById<Button>(Resource.Id.WalkTimeButton).Click += (sender, e) =>
            {
                this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseOptionsLayout).Visibility = ViewStates.Gone;
                // Only this flag is set. ShowPick clears both flags before the options panel is
                // shown again.
                this.data.ShowingWalkTime = true;
                this.UpdateMode(true);
            };

            this.layoutView.FindViewById<Button>(Resource.Id.DriveTimeButton).Click += (sender, e) =>
            {
                this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseOptionsLayout).Visibility = ViewStates.Gone;
                this.data.ShowingDriveTime = true;
                this.UpdateMode(true);
            };

            this.layoutView.FindViewById<Button>(Resource.Id.DriveTimeCancelButton).Click += (sender, e) =>
            {
                NavigationHelper.Back();
            };

            this.layoutView.FindViewById<ImageButton>(Resource.Id.CurrentLocationButton).Click += (sender, e) =>
            {
                // Nothing changes when no current location is available.
                GeoPointModel geoPoint = this.GpsHelper.GetCurrentLocation(true);
                if (geoPoint != null)
                {
                    this.data.Location = geoPoint;
                    this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(geoPoint.ToLatLng(), this.googleMap.CameraPosition.Zoom));
                    this.UpdateMarker();
                    this.UpdatePolygon();
                }               
            };

            // Dragging the marker relocates the search point, recentres at the current zoom and
            // requests a new polygon. The marker is not rebuilt.
            this.googleMap.MarkerDragEnd += (sender, e) =>
            {
                this.data.Location = e.Marker.Position.ToGeoPointModel();
                this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(e.Marker.Position, this.googleMap.CameraPosition.Zoom));
                this.UpdatePolygon();
            };

            TextView dayAndTime = this.layoutView.FindViewById<TextView>(Resource.Id.DayAndTime);
            // GetDayAndTime also fills a missing day or hour in the bundle from the current time.
            dayAndTime.Text = this.GetDayAndTime();
            dayAndTime.Click += (sender, e) =>
            {
                MapActionsTravelTimeDayTimeDialog dialog = new MapActionsTravelTimeDayTimeDialog(this.Context, this.data);
                // The dialog receives the bundle itself; its Selected event refreshes the label
                // and the polygon from the bundle's day and hour.
                dialog.Selected += (sender2, e2) =>
                {
                    dayAndTime.Text = this.GetDayAndTime();
                    this.UpdatePolygon();
                };
                dialog.Show();
            };


            // Max 9 gives ten positions, matching indexes 0–9 in GetTravelTimeInMinutes and
            // GetTravelTimeLabel.
            this.seekBar.Max = 9;
            // The value is applied only when the drag ends, so intermediate positions send no
            // requests.
            this.seekBar.StopTrackingTouch += (sender, e) =>
            {
                this.data.SeekBarIndex = e.SeekBar.Progress;
                this.UpdateSeekBar();
                this.UpdatePolygon();
            };

            this.layoutView.FindViewById<Button>(Resource.Id.SearchAreaCancelButton).Click += (sender, e) =>
            {
                NavigationHelper.Back();
            };

            this.layoutView.FindViewById<Button>(Resource.Id.SearchAreaSearchButton).Click += (sender, e) =>
            {
                Apply();
            };
        }

        private void UpdateMode(bool refreshMap)
        {
            // The day/time text and the pick-date text are shown only in drive mode.
            this.layoutView.FindViewById<TextView>(Resource.Id.DayAndTime).Visibility = this.layoutView.FindViewById<TextView>(Resource.Id.PickDate).Visibility = this.data.ShowingDriveTime ? ViewStates.Visible : ViewStates.Gone;
            this.layoutView.FindViewById<TextView>(Resource.Id.TravelTimeLabel).Text = this.data.ShowingWalkTime ? "Walk Time:" : "Drive Time:";
            this.layoutView.FindViewById<TextView>(Resource.Id.TravelTimeLabel).Visibility = this.data.ShowingWalkTime || this.data.ShowingDriveTime ? ViewStates.Visible : ViewStates.Gone;

            ActionBar actionBar = this.Activity.ActionBar;
            // Rebuilds the action bar because its custom view depends on the current mode.
            this.UpdateActionBarView(actionBar);
            this.SetupDefaultActionBarEvents(actionBar);
            this.SetupCustomActionBarEvents(actionBar);
            this.UpdateActionBarColor();

            // ShowPick passes false, so the marker and polygon stay on the map while the options
            // are shown.
            if (refreshMap)
            {
                this.UpdateMarker();
                this.UpdatePolygon();
            }
        }

        private void UpdateSeekBar()
        {
            TextView selectedText = this.layoutView.FindViewById<TextView>(Resource.Id.DriveTimeRangeSelectedText);
            selectedText.Text = this.GetTravelTimeLabel();
            this.seekBar.ProgressDrawable = ResourceHelper.GetDrawable(Resource.Drawable.activity_map_actions_drive_time_range_seek_bar_progress);
            // Index 0 uses the plain thumb drawable; every other index uses the car drawable.
            this.seekBar.SetThumb(ResourceHelper.GetDrawable(this.data.SeekBarIndex == 0 ? Resource.Drawable.activity_map_actions_drive_time_range_seek_bar_thumb : Resource.Drawable.activity_map_actions_homekey_car));
        }

        private void UpdateMarker()
        {
            // The old marker is removed first, so at most one marker remains.
            if (this.marker != null)
            {
                this.marker.Remove();
            }

            if (this.data.ShowingWalkTime || this.data.ShowingDriveTime)
            {
				// Walk mode uses the running-man icon and drive mode the car icon.
				Bitmap bitmap = BitmapFactory.DecodeResource(this.ApplicationContext.Activity.Resources, this.data.ShowingWalkTime ? Resource.Drawable.activity_map_actions_drive_time_running_man : Resource.Drawable.activity_map_actions_drive_time_car); 
				BitmapDescriptor icon = BitmapDescriptorFactory.FromBitmap(bitmap);
                googleMap.TryPlaceMarker(this.data.Location, icon, 1, true, out this.marker);
            }
        }

        private void Apply()
        {
			// Polygons is set only by a successful UpdatePolygon, so searching earlier shows an
			// error and stays on the screen.
			if (this.data.Polygons == null)
			{
				TaskActionsDroid.ToastError("No polygon exists to search on.");
				return;
			}

			this.Analytics.Event(new AnalyticsEvent
			{
				Action = "Map Actions Travel Time Searched",
				Attributes = new Dictionary<string, string>{
					{"Type", (this.data.IsPropertySearch ? "Property" : "School")},
					{"Search Type", (this.data.ShowingWalkTime ? "Walk" : "Drive")}
                }
			}, true);

			// Property searches build criteria from the polygons and the stored property criteria;
			// school searches use the stored criteria id. Both messages ask for the search area
			// polygon to be shown.
			if (this.data.IsPropertySearch)
			{
				PropertySearchCriteriaModel searchCriteria = PropertySearchCriteriaBuilder.BuildForSearchBySearchArea(this.data.Polygons, this.data.PropertySearchCriteria, true);
				PropertySearchCriteriaModelMessage message = new PropertySearchCriteriaModelMessage(this, this.data.InstanceId, searchCriteria);
				message.SearchContext.IncludeSearchArea = true;
				message.SearchContext.ShowSearchAreaPolygon = true;
				MessageHub.PublishAsync(message);
			}
			else
			{
				SchoolSearchCriteriaModel schoolSearchCriteria = SchoolSearchRequestUtilities.ForKnownSearch(this.data.Polygons, this.data.SearchCriteriaId);
				SchoolSearchRequestMessage message = new SchoolSearchRequestMessage(this, this.data.InstanceId, schoolSearchCriteria);
				message.SearchContext.ShowSearchAreaPolygon = true;

				MessageHub.PublishAsync(message);
			}

            // Returns right after publishing; the search itself runs wherever the message is
            // handled.
            NavigationHelper.Back();
        }

        /// <summary>
        /// Fetches the reachable-area polygon for the current location and minutes. Travel type is
        /// 1 for walk and 2 otherwise, and the day and hour are sent only in drive mode.
        /// </summary>
        private void UpdatePolygon()
        {
            if (this.IsDestroyed)
            {
                return;
            }

            // Each call takes a new number. If requests 3 and 4 are in flight and 3 returns last,
            // it sees polygonRequest == 4 and is dropped.
            int request = ++this.polygonRequest;
            Task.Run(async () =>
            {
                MapToolPolygonViewModel result = await DataSdk.Maps.GetMapToolDriveTimePolygonAsync(this.data.Location, this.GetTravelTimeInMinutes(), this.data.ShowingDriveTime ? this.data.DayOfWeek : null, this.data.ShowingDriveTime ? this.data.HourOfDay : null, this.data.ShowingWalkTime ? 1 : 2, this.cts.Token);
                // A null result, a lost bundle or a newer request leaves the polygon and search
                // area in place.
                if (result == null || this.data == null || request != this.polygonRequest)
                {
                    return;
                }

                List<GeoPointModel> points = result.Polygons.SelectMany(p => p.Points).ToList();
                // An empty result leaves the previous polygon and the stored Polygons in place.
                if (!points.Any())
                {
                    return;
                }

                // Stored off the UI thread before drawing; Apply reads this list.
                this.data.Polygons = result.Polygons;

                this.RunOnUi(() =>
                {
                    // The previous polygon is replaced, never stacked.
                    if (this.polygon != null)
                    {
                        this.polygon.Remove();
                    }

                    PolygonParameters polygonParameters = new PolygonParameters();
                    // All points from all returned polygons are joined into one polygon outline.
                    using (PolygonOptions polygonOptions = new PolygonOptions().InvokeFillColor(polygonParameters.FillColor).InvokeStrokeColor(polygonParameters.StrokeColor).InvokeStrokeWidth(polygonParameters.StrokeWidth))
                    {
                        foreach (GeoPointModel point in points)
                        {
                            using (LatLng latLng = point.ToLatLng())
                            {
                                polygonOptions.Add(latLng);
                            }
                        }

                        this.polygon = googleMap.AddPolygon(polygonOptions);
                    }

                    LatLngBounds.Builder builder = new LatLngBounds.Builder();
                    foreach (GeoPointModel point in points)
                    {
                        builder.Include(point.ToLatLng());
                    }

                    LatLngBounds bounds = builder.Build();
                    Activity activity = this.ApplicationContext.Activity;
                    int width = activity.Resources.DisplayMetrics.WidthPixels;
                    int height = activity.Resources.DisplayMetrics.HeightPixels;
                    // For a 1080 px wide screen the padding is 162 px.
                    int padding = (int)(width * 0.15); // offset from edges of the map 15% of screen
                    CameraUpdate cu = CameraUpdateFactory.NewLatLngBounds(bounds, width, height, padding);
                    googleMap.AnimateCamera(cu);
                });
            });
        }

        /// <summary>
        /// Maps seek bar index to minutes: 0–3 give 5, 10, 15 and 20; 4–7 give 30 to 60 in steps of
        /// 10; 8 gives 90; 9 gives 120. Any other index falls back to 5.
        /// </summary>
        private int GetTravelTimeInMinutes()
        {
            switch (this.data.SeekBarIndex)
            {
                case 0:
                    return 5;
                case 1:
                    return 10;
                case 2:
                    return 15;
                case 3:
                    return 20;
                case 4:
                    return 30;
                case 5:
                    return 40;
                case 6:
                    return 50;
                case 7:
                    return 60;
                case 8:
                    return 90;
                case 9:
                    return 120;
                default:
                    return 5;
            }
        }

        /// <summary>
        /// Labels match GetTravelTimeInMinutes index for index, with 60, 90 and 120 shown in hours.
        /// </summary>
        private string GetTravelTimeLabel()
        {
            switch (this.data.SeekBarIndex)
            {
                case 0:
                    return "5 min";
                case 1:
                    return "10 min";
                case 2:
                    return "15 min";
                case 3:
                    return "20 min";
                case 4:
                    return "30 min";
                case 5:
                    return "40 min";
                case 6:
                    return "50 min";
                case 7:
                    return "1 hr";
                case 8:
                    return "1.5 hrs";
                case 9:
                    return "2 hrs";
                default:
                    return "5 min";
            }
        }

        private string GetDayAndTime()
        {
            // If either value is missing, both are set from the current time. DateTime's DayOfWeek
            // counts from Sunday as 0, which matches the switch.
            if (!this.data.DayOfWeek.HasValue || !this.data.HourOfDay.HasValue)
            {
                this.data.DayOfWeek = (int)DateTime.Now.DayOfWeek;
                this.data.HourOfDay = DateTime.Now.Hour;
            }

            string day = "";
            if (this.data.DayOfWeek.HasValue)
            {
                switch (this.data.DayOfWeek.Value)
                {
                    case 0:
                        day = "Sunday";
                        break;
                    case 1:
                        day = "Monday";
                        break;
                    case 2:
                        day = "Tuesday";
                        break;
                    case 3:
                        day = "Wednesday";
                        break;
                    case 4:
                        day = "Thursday";
                        break;
                    case 5:
                        day = "Friday";
                        break;
                    case 6:
                        day = "Saturday";
                        break;
                }
            }

            // Converts the 24-hour value to 12-hour form: hour 15 gives "3pm", 12 gives "12pm", 0
            // gives "12am". Day 3 at hour 15 reads "Wednesday, 3pm".
            return string.Format("{0}, {1}{2}", day, this.data.HourOfDay > 12 ? this.data.HourOfDay - 12 : this.data.HourOfDay == 0 ? 12 : this.data.HourOfDay, this.data.HourOfDay >= 12 ? "pm" : "am");
        }

		#region LifecycleFragmentBase Overrides

    	public override void OnSaveInstanceState(Bundle outState)
		{
            this.OnViewSaveInstanceState(outState);
            if (googleMap != null)
            {
                // The camera position is saved only once the map exists.
                MapCameraState mapCameraState = MapCameraState.FromCameraPosition(googleMap.CameraPosition);
                outState.PutObject(mapCameraState);
            }
            base.OnSaveInstanceState(outState);
		}

		public override void OnResume()
		{
			base.OnResume();
            // Resume is forwarded after the base call, while pause, low memory and destroy are
            // forwarded before it.
            this.OnViewResume();
		}

        public override void OnPause()
		{
            this.OnViewPause();
            base.OnPause();
		}

		public override void OnLowMemory()
		{
            this.OnViewLowMemory();
            base.OnLowMemory();
		}

		public override void OnDestroy()
		{
            this.OnViewDestroy();
            base.OnDestroy();
		}

		#endregion

		#region ActionBarFragmentBase Overrides

    	protected override void UpdateActionBarView(ActionBar actionBar)
        {
            // Walk mode, drive mode and neither mode each use a different custom action bar
            // layout.
            actionBar.SetCustomView(this.data.ShowingWalkTime ? Resource.Layout.MapActionsActionBarOptionsActionBarView
                                                              : this.data.ShowingDriveTime ? Resource.Layout.MapActionsDriveTimeActionBarView
                                                              : Resource.Layout.MapActionsDriveTimeTitleView);
        }

        protected override void SetupCustomActionBarEvents(ActionBar actionBar)
        {
            base.SetupCustomActionBarEvents(actionBar);

            // In either mode, both home-key views return to the walk/drive picker.
            if (this.data.ShowingWalkTime || this.data.ShowingDriveTime)
            {
                actionBar.CustomView.FindViewById<CachedImageView>(Resource.Id.HomeKeyIconImageView).Click += (sender, e) =>
                    {
                        this.ShowPick();
                    };

                actionBar.CustomView.FindViewById<CachedImageView>(Resource.Id.HomeKeyImageButton).Click += (sender, e) =>
                {
                    this.ShowPick();
                };
            }
        }

        private void ShowPick()
        {
            // Clears both modes, so the label, day/time views and action bar revert to the picker
            // state.
            this.data.ShowingWalkTime = this.data.ShowingDriveTime = false;
            this.UpdateMode(false);
            this.layoutView.FindViewById<ViewGroup>(Resource.Id.FirstTimeUseOptionsLayout).Visibility = ViewStates.Visible;
        }
		#endregion
	}

    public class MapActionsTravelTimeFragmentBundle : FragmentBundle
    {
        public bool IsPropertySearch { get; set; }

        public Guid InstanceId { get; set; }

        /// <summary>
        /// Criteria id passed to the school search when IsPropertySearch is false.
        /// </summary>
        public long SearchCriteriaId { get; set; }

        public PropertySearchCriteriaModel PropertySearchCriteria { get; set; }
        /// <summary>
        /// Search point used for the camera, the marker and the polygon requests.
        /// </summary>
        public GeoPointModel Location { get; set; }

        public float Zoom { get; set; }

        public bool ShowingWalkTime { get; set; }

        public bool ShowingDriveTime { get; set; }

        /// <summary>
        /// Day 0 is Sunday through 6 for Saturday; the hour is 0–23. Both are filled on first
        /// display and sent only in drive mode.
        /// </summary>
        public int? DayOfWeek { get; set; }
        public int? HourOfDay { get; set; }

        /// <summary>
        /// Seek bar position 0–9, converted by GetTravelTimeInMinutes.
        /// </summary>
        public int SeekBarIndex { get; set; }

        /// <summary>
        /// Latest reachable-area polygons, written by UpdatePolygon and required by Apply.
        /// </summary>
        public List<GeoPolygonModel> Polygons { get; set; }
    }
}
