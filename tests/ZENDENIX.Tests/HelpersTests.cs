/*
 * Calls the app's static helpers for photos, audio, calls, files, maps, network and device
 * information on a started app. The simulated device is steered through its intent handlers,
 * permissions and network switches. The snapshot taken in the field initializer and the Dispose
 * method restore the handler set, connectivity, airplane mode and power saving, so one test's
 * changes don't reach the next. StartWith adds or removes a single handler before the app starts,
 * which decides whether a helper finds an app for its intent. Photo writes JPEGs with one quarter
 * painted red, so resizing and rotation can be checked by the colour at a chosen pixel.
 */
using System;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.Media;
using Android.Provider;
using Android.Views;
using SkiaSharp;
using Xunit;
using ZENDENIX.Mobile.Droid;
using ZENDENIX.Mobile.Shared.CommonEnums;
using ZENDENIX.Mobile.Shared.Sdk;
using AndroidDevice = Android.Host.Device;
using Id = ZENDENIX.Mobile.Droid.Resource.Id;

namespace ZENDENIX.Tests
{
    // The app's public helpers called on the running app.
    public class HelpersTests : IDisposable
    {
        /// <summary>
        /// Captured when xUnit constructs the instance for each test, before the test changes the
        /// set.
        /// </summary>
        readonly string[] handlers = AndroidDevice.IntentHandlers.ToArray();

        // Device settings outlive Device.Reset, so each test puts back what it changed.
        public void Dispose()
        {
            AndroidDevice.IntentHandlers.Clear();
            AndroidDevice.IntentHandlers.UnionWith(this.handlers);
            AndroidDevice.Online = true;
            AndroidDevice.AirplaneMode = AndroidDevice.PowerSaving = false;
        }

        static bool Toasted(string text) => TestHost.WaitFor(() => AndroidDevice.Toasts.Any(t => t.Contains(text)), 3000);

        /// <summary>
        /// With handled true the handler is added, and with false it is removed. The change happens
        /// before the app starts, so the helpers see the device as it will be.
        /// </summary>
        static Activity StartWith(string handler, bool handled = true) =>
            TestHost.Start(beforeStart: () => { if (handled) AndroidDevice.IntentHandlers.Add(handler); else AndroidDevice.IntentHandlers.Remove(handler); });

        // A JPEG whose top-left quarter is red, with an EXIF orientation tag.
        static string Photo(int width, int height, int orientation)
        {
            // A blue canvas with the red rectangle covering x from 0 to width/2 and y from 0 to
            // height/2, which is the top-left quarter.
            using var bitmap = new SKBitmap(width, height);
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.Blue);
                canvas.DrawRect(0, 0, width / 2, height / 2, new SKPaint { Color = SKColors.Red });
            }

            // Encoded at quality 90, so the colour checks allow some loss.
            var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            byte[] exif = { 0xFF, 0xE1, 0, 34, 0x45, 0x78, 0x69, 0x66, 0, 0, 0x49, 0x49, 42, 0, 8, 0, 0, 0, 1, 0, 0x12, 0x01, 3, 0, 1, 0, 0, 0, (byte)orientation, 0, 0, 0, 0, 0, 0, 0 };
            var path = Path.Combine(DirectoryCatalog.Current.ImageTempDirectory, Guid.NewGuid() + ".jpg");
            // The segment is inserted after the first two bytes of the encoded JPEG, before all
            // its other segments. The name is a new Guid, so files never collide.
            File.WriteAllBytes(path, jpeg.Take(2).Concat(exif).Concat(jpeg.Skip(2)).ToArray());
            return path;
        }

        [Fact]
        public void CameraAskedAgainAfterADenialShowsTheRationaleAndItsPhotoIsResizedTo721Wide()
        {
            TestHost.Start(tablet: false);
            ApiSignInTests.LinkThisDevice("agent@example.com");
            ApiSignInTests.SignIn("agent@example.com");
            Assert.True(TestHost.WaitFor(ApiSignInTests.AtHome));
            AndroidDevice.Tap("ambientSettingsButton");
            AndroidDevice.Item("settingsList", 1);
            // The first tap is denied. The second tap, after a denial, must show the rationale
            // toast exactly once.
            AndroidDevice.GrantPermissions = false;
            AndroidDevice.Tap("profileAddPhoto");
            AndroidDevice.GrantPermissions = true;
            AndroidDevice.Tap("profileAddPhoto");
            Assert.Single(AndroidDevice.Toasts, t => t.Contains("needs this permission to take your profile photo"));

            AndroidDevice.Tap(Id.TakeNewPhoto);
            AndroidDevice.AnswerResult(Result.Ok);

            // The last intent's ExtraOutput URI is where the captured photo was written. It is
            // read back after the Ok result to check it was resized to 721 wide.
            var output = (Android.Net.Uri)AndroidDevice.Intents.Last().GetParcelableExtra(MediaStore.ExtraOutput);
            using var photo = SKBitmap.Decode(AndroidDevice.Top.ContentResolver.OpenInputStream(output));
            Assert.Equal(721, photo.Width);
        }

        [Fact]
        public void WithoutACameraOnlyTheGalleryIsOffered()
        {
            // With no camera handler, the take-photo option is hidden and the gallery option opens
            // a chooser.
            var activity = StartWith(MediaStore.ActionImageCapture, false);
            AddPhotoHelper.ShowPhotoOrAlbumToast("Logo", AddPhotoHelper.REQUEST_CODE_PROFILE_LOGO, AddPhotoHelper.GenerateTempPhotoFile());
            Assert.Equal(ViewStates.Gone, AndroidDevice.Find(Id.TakeNewPhoto).Visibility);
            AndroidDevice.Tap(Id.TakePhotoFromGallery);
            Assert.Equal(Intent.ActionChooser, AndroidDevice.Intents.Last().Action);

            // A ClipData holding two URIs yields two results. An intent with only Data set yields
            // one.
            var picked = new Intent { ClipData = ClipData.NewRawUri("photos", Android.Net.Uri.Parse("content://a/1")) };
            picked.ClipData.AddItem(new ClipData.Item(Android.Net.Uri.Parse("content://a/2")));
            Assert.Equal(2, AddPhotoHelper.ProcessGalleryPhotoResults(Result.Ok, picked).Count);
            Assert.Single(AddPhotoHelper.ProcessGalleryPhotoResults(Result.Ok, new Intent().SetData(Android.Net.Uri.Parse("content://a/3"))));

            // Calling OpenCamera directly, with no camera, gives a toast instead of an intent.
            AddPhotoHelper.OpenCamera(activity, AddPhotoHelper.REQUEST_CODE_PHOTO, AddPhotoHelper.GenerateTempPhotoFile());
            Assert.True(Toasted("No camera found"));
        }

        /// <summary>
        /// The source is 4000x3000 and is scaled to 721 on its long side: 3000 × 721 / 4000 =
        /// 540.75, which ends up as 540. Orientations 6 and 8 swap the sides. The red quarter moves
        /// with the rotation: 1 stays top-left, 6 goes top-right, 3 bottom-right and 8 bottom-left.
        /// </summary>
        [Theory]
        [InlineData(1, 721, 540, 0, 0)]
        [InlineData(6, 540, 721, 1, 0)]
        [InlineData(3, 721, 540, 1, 1)]
        [InlineData(8, 540, 721, 0, 1)]
        public void LargePhotosAreResizedTo721WideAndTurnedUpright(int orientation, int width, int height, int redRight, int redBottom)
        {
            TestHost.Start();
            var path = Photo(4000, 3000, orientation);
            Assert.True(AddPhotoHelper.ResizeAndOverwriteExistingPhoto(path));

            using var result = SKBitmap.Decode(path);
            Assert.Equal((width, height), (result.Width, result.Height));
            // Samples the centre of the expected red quarter. For 721x540 bottom-right that is x =
            // 180 + 360 = 540 and y = 135 + 270 = 405.
            var red = result.GetPixel(width / 4 + redRight * width / 2, height / 4 + redBottom * height / 2);
            Assert.True(red.Red > 200 && red.Blue < 60, red.ToString());
        }

        [Fact]
        public void PhotosAtOrBelow721PixelsAreLeftAlone()
        {
            TestHost.Start();
            // A long side of exactly 721 is not resized, and the file stays byte-identical even
            // with orientation 6.
            var path = Photo(721, 400, 6);
            var before = File.ReadAllBytes(path);
            Assert.True(AddPhotoHelper.ResizeAndOverwriteExistingPhoto(path));
            Assert.Equal(before, File.ReadAllBytes(path));
        }

        [Fact]
        public void VoiceNoteIsRecordedAndPlayedBack()
        {
            TestHost.Start();
            var recorder = new MediaRecorder();
            // The file name is built from the id "7". The playback callback sets done once
            // playback ends.
            var path = AudioHelper.StartRecording(recorder, "7");
            AudioHelper.StopRecording(recorder);
            Assert.True(File.Exists(path) && path.EndsWith("notes-voice-7.3gpp"));

            var done = false;
            AudioHelper.PlayRecording(new Java.IO.File(path), () => done = true);
            Assert.True(TestHost.WaitFor(() => done));
        }

        [Fact]
        public void CallAsksPermissionThenOpensTheDialer()
        {
            StartWith(Intent.ActionDial);
            Assert.True(CallHelper.IsCallAvailable);
            // The surrounding spaces are trimmed, giving the dial URI tel:555-0100 after the
            // permission step.
            CallHelper.Call(" 555-0100 ");
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Intents.Any(i => i.Action == Intent.ActionDial && i.Data.ToString() == "tel:555-0100")));
        }

        [Fact]
        public void WithoutADialerTheCallWarns()
        {
            StartWith(Intent.ActionDial, false);
            Assert.False(CallHelper.IsCallAvailable);
            // With no dialer, IsCallAvailable is false and a call shows the warning toast.
            CallHelper.Call("5550100");
            Assert.True(Toasted("Something went wrong"));
        }

        [Fact]
        public void ServedFileIsDownloadedCachedAndOpened()
        {
            StartWith(Intent.ActionView);
            ApiSignInTests.LinkThisDevice("agent@example.com");
            ApiSignInTests.SignIn("agent@example.com");
            Assert.True(TestHost.WaitFor(ApiSignInTests.AtHome));
            // A generation time of zero makes the report file ready at once. Result blocks the
            // test until the request returns.
            TestHost.Api.ReportGenerationTime = TimeSpan.Zero;
            var report = DataSdk.Reports.RequestReportAsync(new ReportRequestInputModel { PropertyId = 1001, ReportType = ReportType.Tenant }).Result;
            // The file is downloaded into FileCacheDirectory under the given name and then opened
            // with a view intent. The loading dialog is closed once that intent is sent.
            ContentHelper.DownloadAndOpenUri(Android.Net.Uri.Parse($"api/reports/{report.ReportId}/file"), "report.pdf", HttpAcceptValue.Pdf);
            Assert.True(TestHost.WaitFor(() => AndroidDevice.Intents.Count > 0 && AndroidDevice.Dialogs.Count == 0));
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(DirectoryCatalog.Current.FileCacheDirectory, "report.pdf")));

            // Report 0 does not exist. The download fails with the error toast and leaves no file
            // in the cache.
            ContentHelper.DownloadAndOpenUri(Android.Net.Uri.Parse("api/reports/0/file"), "missing.pdf", HttpAcceptValue.Pdf);
            Assert.True(Toasted("Error downloading file"));
            Assert.False(ContentHelper.FileExists(DirectoryCatalog.Current.FileCacheDirectory, "missing.pdf"));
        }

        [Fact]
        public void WithoutAViewerOpeningAFileWarns()
        {
            StartWith(Intent.ActionView, false);
            // Bytes written through the helper read back unchanged. OpenFile with no viewer only
            // shows a toast, and Delete removes the file.
            var file = ContentHelper.GetNewFileFromBytes(DirectoryCatalog.Current.FileCacheDirectory, "a.pdf", new byte[] { 1, 2 });
            Assert.Equal(new byte[] { 1, 2 }, ContentHelper.GetBytes(file.AbsolutePath));
            ContentHelper.OpenFile(file);
            Assert.True(Toasted("No compatible viewer"));

            ContentHelper.Delete(file.AbsolutePath);
            Assert.False(ContentHelper.FileExists(DirectoryCatalog.Current.FileCacheDirectory, "a.pdf"));
        }

        [Fact]
        public void ImagesAreListedNewestFirstWithoutHiddenFilesOrFolders()
        {
            TestHost.Start();
            var dir = DirectoryCatalog.Current.ImageDirectory;
            // Creates the file and any subfolder, then sets its write time the given number of
            // minutes in the past.
            string Make(string name, int minutesAgo)
            {
                var path = Path.Combine(dir, name);
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "x");
                File.SetLastWriteTimeUtc(path, DateTime.UtcNow.AddMinutes(-minutesAgo));
                return path;
            }

            var old = Make("old.jpg", 10);
            var recent = Make("album/new.PNG", 1);
            Make(".hidden.jpg", 0);
            Make(".thumbnails/t.jpg", 0);
            Make("notes.txt", 0);
            Directory.CreateDirectory(Path.Combine(dir, "folder.jpg"));
            // Only the two images come back, newest first. The listing looks into subfolders and
            // ignores extension case. It skips dot-named files, files inside dot-named folders,
            // non-images and a folder whose name ends in .jpg.
            Assert.Equal(new[] { recent, old }, ContentHelper.GetImageFilesInPath(dir));
        }

        [Fact]
        public void NavigationUsesInvariantCoordinatesAndDistancesAreGreatCircles()
        {
            StartWith(Intent.ActionView);
            var culture = CultureInfo.CurrentCulture;
            // de-DE writes decimals with a comma, so the URI's dot-separated coordinates show the
            // helper formats them culture-independently. The culture is restored in finally.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.True(GeoHelper.TryOpenNavigation(null, new GeoPointModel { Latitude = 47.6m, Longitude = -122.3m }, "1 Main St"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal("google.navigation:q=47.6,-122.3", AndroidDevice.Intents.Last().Data.ToString());
            // The distance between these two points comes out between 233.9 and 234.1 in
            // HaversineLength's unit.
            Assert.InRange(GeoHelper.HaversineLength(new LatLng(47.6062, -122.3321), new LatLng(45.5152, -122.6784)), 233.9m, 234.1m);

            // A radius of 1 gives 361 points, each about 1.61 HaversineLength units from the
            // centre.
            var circle = GeoHelper.GetPointsAroundCircle(new GeoPointModel { Latitude = 47.6m, Longitude = -122.3m }, 1);
            Assert.Equal(361, circle.Count);
            Assert.All(circle, p => Assert.InRange(GeoHelper.HaversineLength(new LatLng(47.6, -122.3), new LatLng((double)p.Latitude, (double)p.Longitude)), 1.60m, 1.62m));
        }

        [Fact]
        public void WithNoMapsAppNavigationFails()
        {
            StartWith(Intent.ActionView, false);
            // With no maps app, TryOpenNavigation returns false and sends no intent.
            Assert.False(GeoHelper.TryOpenNavigation(new GeoPointModel(), new GeoPointModel(), "x"));
            Assert.Empty(AndroidDevice.Intents);
        }

        [Fact]
        public async Task OfflineCheckRetriesThreeTimesAndSeesANetworkComeBack()
        {
            TestHost.Start(beforeStart: () => AndroidDevice.Online = false);
            var watch = Stopwatch.StartNew();
            // Offline, the check gives up and returns false after 5.5 to 9 seconds of retries.
            Assert.False(await NetworkHelper.IsOnlineAsync(false));
            Assert.InRange(watch.Elapsed.TotalSeconds, 5.5, 9);

            // The network returns 2.5 seconds into a fresh check, and a later retry reports
            // online.
            var check = NetworkHelper.IsOnlineAsync(false);
            await Task.Delay(2500);
            AndroidDevice.Online = true;
            Assert.True(await check);

            // Power saving is reported, and the call with true still returns online.
            AndroidDevice.PowerSaving = true;
            Assert.True(NetworkHelper.IsBatterySaverModeEnabled);
            Assert.True(await NetworkHelper.IsOnlineAsync(true));
        }

        [Fact]
        public void NoNetworkDialogNamesAirplaneModeAndRunsTheChosenAction()
        {
            // Airplane mode is set before the start, so the dialog text names it.
            TestHost.Start(beforeStart: () => AndroidDevice.AirplaneMode = true);
            Assert.True(NetworkHelper.IsAirplaneModeEnabled);
            var retried = false;
            var ignored = false;
            NetworkHelper.ShowNoNetworkDialog(() => retried = true, () => ignored = true);
            Assert.Contains("Please turn off Airplane Mode", AndroidDevice.Dump());

            // The negative button runs only the second callback and closes the dialog.
            AndroidDevice.Tap(Id.featureDialog_negativeButton);
            Assert.True(ignored && !retried);
            Assert.Empty(AndroidDevice.Dialogs);
        }

        // The app's assembly loaded anew, as a new start of the app's process does.
        static string DeviceIdOfANewStart() => (string)new System.Runtime.Loader.AssemblyLoadContext(null, true)
            .LoadFromAssemblyPath(typeof(DeviceHelper).Assembly.Location).GetType(typeof(DeviceHelper).FullName).GetProperty("DeviceId").GetValue(null);

        [Fact]
        public void DevicePackageAndScreenInfoComeFromTheDevice()
        {
            TestHost.Start();
            // The id comes from a fresh load of the assembly. A different AndroidId gives a
            // different id, and the default AndroidId gives the first id again, so the id follows
            // AndroidId and stays stable across starts.
            var id = DeviceIdOfANewStart();
            TestHost.Start(beforeStart: () => AndroidDevice.AndroidId = "0123456789abcdef");
            Assert.NotEqual(id, DeviceIdOfANewStart());
            TestHost.Start();
            Assert.Equal(id, DeviceIdOfANewStart());
            Assert.Equal("StandIn Tab", DeviceHelper.DeviceName);
            Assert.StartsWith("v5.14 (514)", PackageHelper.BuildInformation);
            Assert.Equal(AndroidDevice.InstallTime, PackageHelper.InstallDate);
            // The default start is a landscape tablet, and DefaultPadding equals 8 dp converted to
            // pixels.
            Assert.True(ScreenHelper.IsTablet && ScreenHelper.IsLandscape);
            Assert.Equal(ScreenHelper.DpToPixels(8), ScreenHelper.DefaultPadding);

            // A start with tablet set to false reports a phone in portrait.
            TestHost.Start(tablet: false);
            Assert.True(!ScreenHelper.IsTablet && ScreenHelper.IsPortrait);
        }
    }
}
