/*
 * Lets the user pick a point on a map and one of seven fixed radii, draws a circle of that radius
 * around the point, and on apply publishes a radius search for properties or schools before
 * navigating back. The map arrives asynchronously: Initialize requests it, and MapInitialize
 * stores it, wires the event handlers and draws the marker, seek bar label and circle, so those
 * handlers and update methods rely on googleMap being set. The bundle holds the state (location,
 * zoom, seek bar index, search kind); the location, drag and seek bar handlers write into it and
 * then redraw from it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;

using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using ZENDENIX.Mobile.Droid.Controls;
using ZENDENIX.Mobile.Droid.Adapters;
using ZENDENIX.Mobile.Droid.Workflows;
using Android.Graphics;

namespace ZENDENIX.Mobile.Droid.Fragments
{
  public class MapActionsDistanceFragment : DataFragmentBase<MapActionsDistanceFragmentBundle>
  {
    TouchMapView mapView;
    GoogleMap googleMap;
    /// <summary>
    /// The marker, radiusCircle and radiusLabelMarker fields hold the map objects currently drawn,
    /// so each update removes the old one before adding a new one and no duplicates pile up.
    /// </summary>
    Marker marker;
    Circle radiusCircle;
    Marker radiusLabelMarker;
    SeekBar seekBar;

    public override void OnCreate(Android.OS.Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      this.layoutResourceId = Resource.Layout.FragmentMapActionsDistance;
    }

    protected override void Initialize(Android.OS.Bundle savedInstanceState)
    {
      this.mapView = this.layoutView.FindViewById<TouchMapView>(Resource.Id.map_actions_distance_map);
      this.seekBar = this.layoutView.FindViewById<SeekBar>(Resource.Id.map_action_distance_seekbar);
      this.layoutView.FindViewById<ViewGroup>(Resource.Id.map_actions_distance_alert_container).SetBackgroundResource(this.Theme.MapActionsBackgroundColorId);

      this.LifetimeListeners.Add(new MapViewLifetimeListener(this.mapView));
      FragmentExtensions.OnViewInitialize(this, savedInstanceState);

      // Initializes the Maps API so factories such as CameraUpdateFactory and
      // BitmapDescriptorFactory can be used.
      MapsInitializer.Initialize(Activity);

      // Event wiring and all drawing wait for this callback; until it runs, googleMap is null.
      MapReadyListener mapReady = new MapReadyListener();
      mapReady.MapReady += this.MapInitialize;
      this.mapView.GetMapAsync(mapReady);

      var customDialogBuilder = this.ApplicationContext.Activity.CustomDialogBuilder();
      // The tip is shown only on a fresh creation, not on restore, and only while its dialog key
      // has not been recorded as viewed.
      if (savedInstanceState == null && !customDialogBuilder.DialogViewed(DialogKey.MapActionsDistance))
      {
        this.layoutView.FindViewById<ViewGroup>(Resource.Id.map_actions_distance_alert_container).Visibility = ViewStates.Visible;
      }

    }

    private void MapInitialize(object sender, GoogleMap googleMap)
    {
      this.googleMap = googleMap;
      this.SetupEvents();

      // Without a bundle location the camera is left where the map starts.
      if (this.data.Location != null && googleMap != null)
      {
        googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(this.data.Location.ToLatLng(), this.data.Zoom));
      }

      this.UpdateMarker();
      this.UpdateSeekBar();
      this.UpdateRadius();
    }

    protected virtual void SetupEvents()
    {
      #region CheckBox

      this.layoutView.FindViewById<Button>(Resource.Id.map_actions_distance_hide).Click += (sender, e) =>
      {
        // The tip is recorded as viewed only when the checkbox is ticked; otherwise it is hidden
        // now but shown again next time.
        if (this.layoutView.FindViewById<CheckBox>(Resource.Id.map_actions_distance_hide_checkbox).Checked)
        {
          var customDialogBuilder = this.ApplicationContext.Activity.CustomDialogBuilder();
          customDialogBuilder.AddDialogViewed(DialogKey.MapActionsDistance);
        }

        this.layoutView.FindViewById<ViewGroup>(Resource.Id.map_actions_distance_alert_container).Visibility = ViewStates.Gone;
      };

      #endregion

      this.layoutView.FindViewById<ImageButton>(Resource.Id.map_actions_distance_location_btn).Click += (sender, e) =>
      {
        // A null location leaves the bundle, marker and circle unchanged; otherwise the camera
        // recentres at its current zoom.
        var currentLocation = GpsHelper.GetCurrentLocation(true);

        if (currentLocation != null)
        {
          this.data.Location = currentLocation;
          this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(currentLocation.ToLatLng(), this.googleMap.CameraPosition.Zoom));
          this.UpdateMarker();
          this.UpdateRadius();
        }
      };

      // The map has already moved the dragged marker, so only the bundle location, camera and
      // circle are updated here.
      this.googleMap.MarkerDragEnd += (sender, e) =>
      {
        this.data.Location = e.Marker.Position.ToGeoPointModel();
        this.googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngZoom(e.Marker.Position, this.googleMap.CameraPosition.Zoom));
        this.UpdateRadius();
      };
      
      #region Seekbar

      // Max of 6 gives seven positions, 0 to 6, matching the cases in GetRadiusInMiles.
      this.seekBar.Max = 6;
      // Runs only when the finger is lifted, so the circle and camera are redrawn once per gesture
      // rather than on every progress step.
      this.seekBar.StopTrackingTouch += (sender, e) =>
      {
        this.data.SeekBarIndex = e.SeekBar.Progress;
        this.UpdateSeekBar();
        this.UpdateRadius();
      };

      #endregion

      this.layoutView.FindViewById<Button>(Resource.Id.map_actions_distance_cancel_btn).Click += (sender, e) =>
      {
        NavigationHelper.Back();
      };

      this.layoutView.FindViewById<Button>(Resource.Id.map_actions_distance_apply_btn).Click += (sender, e) => { this.Apply(); };
    }

    private void UpdateSeekBar()
    {
      var textView = this.layoutView.FindViewById<TextView>(Resource.Id.map_actions_distance_seekbar_text);
      var radius = this.GetRadiusInMiles();
      // Only index 0 gives 1, so only it reads "1 mile"; every other index reads e.g. "10 miles".
      textView.Text = radius.ToString() + (radius == 1 ? " mile" : " miles");

      this.seekBar.ProgressDrawable = Resource.Drawable.distance_seek_line.GetDrawable();
      // Index 0 uses the end thumb drawable, every other index the regular thumb.
      this.seekBar.SetThumb((this.data.SeekBarIndex == 0 ? Resource.Drawable.distance_seek_end : Resource.Drawable.distance_seek_thumb).GetDrawable());
    }

    private void UpdateMarker()
    {
      if (this.marker != null)
      {
        this.marker.Remove();
      }

      var bitmap = BitmapFactory.DecodeResource(ApplicationContext.Activity.Resources, Resource.Drawable.ic_needle);
      var icon = BitmapDescriptorFactory.FromBitmap(bitmap);
      this.googleMap.TryPlaceMarker(this.data.Location, icon, 1f, true, out this.marker);
    }

    private void Apply()
    {
      this.Analytics.Event(new AnalyticsEvent { Action = "Map Actions Distance Searched", Attributes = new Dictionary<string, string> { { "Type", this.data.IsPropertySearch ? "Property" : "School" } } }, true);

      var radius = this.GetRadiusInMiles();

      // The property path rebuilds the existing criteria around the radius; the school path builds
      // criteria from the stored search criteria id instead.
      if (data.IsPropertySearch)
      {
        var updatedPropertySearchCriteria = PropertySearchCriteriaBuilder.BuildForSearchByRadius(this.data.Location, this.data.PropertySearchCriteria, radius, true);
        var message = new PropertySearchCriteriaModelMessage(this, this.data.InstanceId, updatedPropertySearchCriteria);
        message.SearchContext.IncludeSearchArea = true;
        message.SearchContext.ShowSearchAreaPolygon = true;

        this.MessageHub.PublishAsync<PropertySearchCriteriaModelMessage>(message);
      }
      else
      {
        SchoolSearchCriteriaModel schoolSearchCriteria = SchoolSearchRequestUtilities.ForKnownSearch(this.data.Location, this.data.SearchCriteriaId, radius);
        SchoolSearchRequestMessage message = new SchoolSearchRequestMessage(this, this.data.InstanceId, schoolSearchCriteria);
        message.SearchContext.ShowSearchAreaPolygon = true;

        this.MessageHub.PublishAsync<SchoolSearchRequestMessage>(message);
      }

      // PublishAsync is not awaited, so navigation happens right after the message is handed to
      // the hub.
      NavigationHelper.Back(); 
    }

    private void UpdateRadius()
    {
      // Without a location no circle, camera move or label is drawn.
      if (this.data.Location == null)
      {
        return;
      }

      var radius = this.GetRadiusInMiles();
      // 1609.34 metres per mile: index 3 gives 10 miles, so 16093.4 metres.
      double radiusInMeters = radius * 1609.34;

      if (this.radiusCircle != null)
      {
        this.radiusCircle.Remove();
      }

      PolygonParameters polygonTheme = new PolygonParameters();
      // The using block disposes the options object once AddCircle has consumed it.
      using (var circleOptions = new CircleOptions()
                                      .InvokeCenter(this.data.Location.ToLatLng())
                                      .InvokeRadius(radiusInMeters)
                                      .InvokeFillColor(polygonTheme.FillColor)
                                      .InvokeStrokeColor(polygonTheme.StrokeColor)
                                      .InvokeStrokeWidth(polygonTheme.StrokeWidth))
        this.radiusCircle = this.googleMap.AddCircle(circleOptions);

      LatLngBounds.Builder builder = new LatLngBounds.Builder();
      // The camera bounds are built from these points so the whole circle fits on screen.
      var lstPts = GeoHelper.GetPointsAroundCircle(this.radiusCircle.Center.ToGeoPointModel(), radius);

      foreach (GeoPointModel pt in lstPts)
      {
        builder.Include(pt.ToLatLng());
      }

      var bounds = builder.Build();
      var width = ApplicationContext.Activity.Resources.DisplayMetrics.WidthPixels;
      var height = ApplicationContext.Activity.Resources.DisplayMetrics.HeightPixels;
      // Padding is 15% of screen width, e.g. 1080 pixels gives 162.
      var padding = (int)(width * 0.15);

      // Bounds are fitted to the full display size taken from DisplayMetrics, not to the map
      // view's own size.
      var cu = CameraUpdateFactory.NewLatLngBounds(bounds, width, height, padding);
      this.googleMap.AnimateCamera(cu);

      if (this.radiusLabelMarker != null)
      {
        this.radiusLabelMarker.Remove();
      }

      var mapIconFactory = new MapIconFactory();
      var iconDrawable = ApplicationContext.Activity.GetDrawable(Resource.Drawable.p_bubble);
      // Label text is the radius followed by "m", e.g. "10m".
      var icon = mapIconFactory.CreateIcon(MapIconFactory.MapIconContainerType.CenterText, iconDrawable, radius + "m", Resource.Color.white);
      var iconDescriptor = BitmapDescriptorFactory.FromBitmap(icon);

      // Element 315 of the returned points places the label, so the list must hold at least 316
      // points or indexing throws.
      var position = lstPts[315];
      this.googleMap.TryPlaceMarker(position, iconDescriptor, 1f, true, out this.radiusLabelMarker);
    }

    /// <summary>
    /// Maps the seek bar index to miles: 0→1, 1→3, 2→5, 3→10, 4→15, 5→20, 6→25; any other index
    /// falls back to 1.
    /// </summary>
    private int GetRadiusInMiles()
    {
      switch (this.data.SeekBarIndex)
      {
        case 0:
          return 1;
        case 1:
          return 3;
        case 2:
          return 5;
        case 3:
          return 10;
        case 4:
          return 15;
        case 5:
          return 20;
        case 6:
          return 25;
        default:
          return 1;
      }
    }

    public override void OnSaveInstanceState(Android.OS.Bundle outState)
    {
      this.OnViewSaveInstanceState(outState);

      if (this.googleMap != null)
      {
        // The camera is saved only once the map has been delivered.
        var cameraState = MapCameraState.FromCameraPosition(this.googleMap.CameraPosition);
        outState.PutObject<MapCameraState>(cameraState);
      }

      base.OnSaveInstanceState(outState);
    }

    public override void OnResume()
    {
      base.OnResume();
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

    #region OVERRIDES

    protected override void UpdateActionBarView(ActionBar actionBar)
    {
      actionBar.SetCustomView(Resource.Layout.ActionbarStandard);
    }

    #endregion
  }

  /// <summary>
  /// Carries the input and the edited state between the fragment and its caller; Location, Zoom and
  /// SeekBarIndex are read to draw, and SeekBarIndex and Location are updated in place.
  /// </summary>
  public class MapActionsDistanceFragmentBundle : FragmentBundle
  {
    public bool IsPropertySearch { get; set; }

    public Guid InstanceId { get; set; }

    public PropertySearchCriteriaModel PropertySearchCriteria { get; set; }

    public long SearchCriteriaId { get; set; }

    public GeoPointModel Location { get; set; }

    public float Zoom { get; set; }

    public int SeekBarIndex { get; set; }
  }
}
