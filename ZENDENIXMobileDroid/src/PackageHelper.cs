/*
 * Reports facts about the installed app: APK build time, version code and name, first install
 * time, package name and a build summary. Build time, version code and install time are each
 * computed once, on first read, through Lazy. They fall back to DateTime.MinValue or int.MaxValue
 * if a lookup fails. Version name and package name are read fresh each time.
 */
using System;
using Android.App;
using Android.Content.PM;
using Java.Util.Zip;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid
{
	public static class PackageHelper
	{
		private static Lazy<DateTime> apkBuildDate = new Lazy<DateTime>(() =>
		{
		    var activity = ApplicationContext.Activity;
		    ZipFile zip = null;

		    try
		    {
                var applicationInfo = activity.PackageManager.GetApplicationInfo(activity.PackageName, 0);
                zip = new ZipFile(applicationInfo.SourceDir);
                // The build date is the modification time of the classes.dex entry in the APK zip,
                // which ZipEntry reports in milliseconds since the epoch.
                var entry = zip.GetEntry("classes.dex");
                var time = entry.Time;
                return time.FromEpochTime();
            }
            catch
		    {
                // Any failure, including no current activity, gives MinValue; the finally block
                // still closes the zip.
                return DateTime.MinValue;
            }
            finally
		    {
		        if(zip != null)
		        {
		            zip.Close();
                }
            }
		});

		private static Lazy<int> versionCode = new Lazy<int>(() =>
		{
		    var context = global::Android.App.Application.Context;
		    if(context == null)
		    {
		        // int.MaxValue marks that no version code could be read, whether from a missing
		        // context or a failed lookup.
		        return int.MaxValue;
            }

		    try
		    {
		        var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                return packageInfo.VersionCode;
            }
            catch
		    {
		        return int.MaxValue;
            }
		});

		private static Lazy<DateTime> installDate = new Lazy<DateTime>(() =>
		{
		    var context = global::Android.App.Application.Context;

		    if(context == null)
		    {
		        return DateTime.MinValue;
            }
            try
		    {
		        var packageInfo = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                return packageInfo.FirstInstallTime.FromEpochTime();
            }
            catch
		    {
                return DateTime.MinValue;
            }
		});

		public static DateTime ApkBuildDate => apkBuildDate.Value;
        public static string BuildInformation
		{
			get
			{
				// Example: name "2.1", code 45 and no settings give "v2.1 (45) - ".
				return $"v{VersionName} ({VersionCode}) - {AuthContext.Settings?.ApiEnvironment}";
			}
		}
		public static string PackageName => Application.Context.PackageName;
		public static string VersionName
		{
			get
			{
				// Unlike the cached values, this has no fallback, so a lookup failure reaches the
				// caller.
				var packageInfo = Application.Context.PackageManager.GetPackageInfo(PackageName, 0);
				return packageInfo.VersionName;
			}
		}
        public static int VersionCode => versionCode.Value;
        public static DateTime InstallDate => installDate.Value;
    }
}
