/*
 * Provides file and content utilities built on Android's FileProvider, ContentResolver and
 * java.io.File. It creates directories and files, exposes them as content URIs under one provider
 * authority, reads URIs into bytes or streams, and lists image files newest-first. OpenFile hands
 * a file to an external viewer through a chooser. DownloadAndOpenUri first fetches the file
 * through the shared web API client into the file cache directory. GetFileUri is the route to
 * content URIs for the photo and audio helpers, so each file it gets must lie under a path the
 * provider exposes. FileListFilter drives the recursive directory scans.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.Provider;
using Android.Webkit;

using AndroidX.Core.Content;

using ZENDENIX.Mobile.Droid.Activities;
using ZENDENIX.Mobile.Shared;

using Uri = Android.Net.Uri;

namespace ZENDENIX.Mobile.Droid
{
    #pragma warning disable CA1416 // This call site is reachable on all platforms. 'GetExternalFilesDir(string?)' is unsupported on: 'ios' 14.0 and later
    public static class ContentHelper
    {
        static TimeSpan FileDownloadTimeout = new TimeSpan(0, 0, 60);
        /// <summary>
        /// Authority passed to FileProvider.GetUriForFile; it has to match the provider authority
        /// declared in the app manifest, or URI creation fails.
        /// </summary>
        public const string FileSharingPermission = "com.zendenix.mobile.droid.fileprovider";
        /// <summary>
        /// Serializes the write-and-wrap in GetNewFileFromBytes across threads.
        /// </summary>
        static readonly Object fileLock = new Object();
        /// <summary>
        /// Does nothing when the file is null or missing, or no activity is current. The viewer
        /// gets only read permission on the content URI. The Java file wrapper is disposed
        /// afterwards, so callers must not reuse the passed object.
        /// </summary>
        public static void OpenFile(Java.IO.File file, string failureMessage = null)
        {
            if (file != null && file.Exists() && ApplicationContext.Activity != null)
            {
                var activity = ApplicationContext.Activity;
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView);
                var photoUri = FileProvider.GetUriForFile(activity, FileSharingPermission, file);
                intent.SetDataAndType(photoUri, ContentHelper.GetMimeTypeFromFile(file));
                intent.SetFlags(Android.Content.ActivityFlags.GrantReadUriPermission);
                intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                var customIntent = Android.Content.Intent.CreateChooser(intent, "Open File");
                if (activity != null && !activity.TryLaunchIntent(customIntent))
                    activity.NotificationDialogBuilder().Warning(string.IsNullOrEmpty(failureMessage) ? "No compatible viewer was found.  Unable to view file." : failureMessage);

                file.Dispose();
            }
        }
        /// <summary>
        /// Downloads the file at the given uri into the file cache and opens it in a compatible viewer
        /// </summary>
        public static void DownloadAndOpenUri(Uri uri, string fileName, CommonEnums.HttpAcceptValue acceptValue, bool retry = false)
        {
            // The same token source goes to Task.Run, GetAsync and WaitForTask.
            var cts = new CancellationTokenSource();

            ApplicationContext.Activity.WaitForTask(TaskActionsDroid.LogExceptions(Task.Run(async () =>
            {
                try
                {
                    var factory = ServiceLocator.Get<IWebApiHttpClientFactory>();
                    var client = factory.Get(acceptValue, retry) as WebApiHttpClient;
                    var httpResponseMessage = await client.GetAsync(uri.ToString(), cts.Token);
                    httpResponseMessage.EnsureNoServerError(uri.ToString());
                    var bytes = await httpResponseMessage.Content.ReadAsByteArrayAsync();
                    // Any cached file with the same name is overwritten.
                    var file = GetNewFileFromBytes(DirectoryCatalog.Current.FileCacheDirectory, fileName, bytes);

                    // Sweet, now view the PDF in another app
                    ContentHelper.OpenFile(file);
                }
                catch (Exception ex)
                {
                    // A disposed-object error triggers one more attempt with retry set to true,
                    // which starts a fresh download and progress wait; a second failure of any
                    // kind, or any other error, is rethrown.
                    if (ex.Message.Contains("Cannot access a disposed object") && !retry)
                        DownloadAndOpenUri(uri, fileName, acceptValue, true);
                    else
                        throw;
                }
            }, cts.Token)), "Downloading file...", "Error downloading file", null, cts);
        }
        static string GetMimeTypeFromFile(Java.IO.File file)
        {
            if (file == null)
                return null;

            return MimeTypeMap.Singleton.GetMimeTypeFromExtension(file.Extension());
        }
        static string GetExtensionFromMediaType(string mimeType)
        {
            return MimeTypeMap.Singleton.GetExtensionFromMimeType(mimeType);
        }
        public static List<string> GetImageFilesInPath(string directoryPath)
        {
            var searchExtensions = new string[] { ".jpg", ".png" };

            return GetFilesInPath(directoryPath, searchExtensions);
        }
        /// <summary>
        /// Returns absolute paths sorted newest-first by last-modified time, so files modified at
        /// 300, 100 and 200 come back as 300, 200, 100. A missing directory gives an empty list.
        /// </summary>
        public static List<string> GetFilesInPath(string directoryPath, string[] searchExtensions = null)
        {
            var dir = new Java.IO.File(directoryPath);

            if (!dir.Exists())
                return new List<string>();

            var files = GetJavaFilesInPath(dir, searchExtensions);

            return files
                .OrderByDescending((f) => f.LastModified())
                .Select((f) => f.AbsolutePath)
                .ToList();
        }
        /// <summary>
        /// Recurses into the subdirectories that the filter accepts, so thumbnail and hidden ones
        /// are skipped. Files in subdirectories are added before this directory's own files.
        /// </summary>
        static List<Java.IO.File> GetJavaFilesInPath(Java.IO.File dir, string[] searchExtensions = null)
        {
            var result = new List<Java.IO.File>();

            // This listing passes no extensions, so every non-hidden, non-thumbnail entry is
            // accepted and only directories are kept for recursion; a null listing becomes an
            // empty list.
            var recursives = dir
                .ListFiles(new FileListFilter())?
                .Where((d) => d.IsDirectory)
                .ToList() ?? new List<Java.IO.File>();

            recursives.ForEach((d) => result.AddRange(GetJavaFilesInPath(d, searchExtensions)));

            var filter = new FileListFilter { SearchExtensions = searchExtensions };
            // The extension filter also sees directory names, but directories are dropped by the
            // IsDirectory check anyway.
            var files = dir.ListFiles(filter) ?? new Java.IO.File[0];
            result.AddRange(files.Where((f) => !f.IsDirectory));

            return result;
        }
        /// <summary>
        /// Creates the directory and any missing parents when absent, then returns it.
        /// </summary>
        public static Java.IO.File GetDirectory(string directoryName)
        {
            var dir = new Java.IO.File(directoryName);

            if (!dir.Exists())
                dir.Mkdirs();

            return dir;
        }
        /// <summary>
        /// Ensures the directory exists but creates no file; the path is only combined.
        /// </summary>
        public static string GetNewFilePath(string directoryName, string fileName)
        {
            var dir = ContentHelper.GetDirectory(directoryName);
            var path = System.IO.Path.Combine(dir.Path, fileName);
            return path;
        }

        /// <summary>
        /// Writes the bytes to directoryName/fileName, replacing any existing file of that name,
        /// and returns a Java file wrapper for it.
        /// </summary>
        public static Java.IO.File GetNewFileFromBytes(string directoryName, string fileName, byte[] bytes)
        {
            var dir = ContentHelper.GetDirectory(directoryName);
            var path = System.IO.Path.Combine(dir.Path, fileName);
            Java.IO.File file = null;
            lock (fileLock)
            {
                System.IO.File.WriteAllBytes(path, bytes);

                file = new Java.IO.File(dir, fileName);
                return file;
            }

        }
        /// <summary>
        /// Creates the directory as a side effect when it is missing.
        /// </summary>
        public static bool FileExists(string directoryName, string fileName)
        {
            var file = GetFile(directoryName, fileName);
            return file.Exists();
        }
        public static Java.IO.File GetFile(string directoryName, string fileName)
        {
            var dir = ContentHelper.GetDirectory(directoryName);
            return new Java.IO.File(dir, fileName);
        }
        public static Java.IO.File GetFile(string path)
        {
            return new Java.IO.File(path);
        }
        /// <summary>
        /// Each directory's list is sorted newest-first on its own and the lists are concatenated,
        /// so the whole result is not globally ordered by date; missing directories contribute
        /// nothing.
        /// </summary>
        public static List<string> GetImageDirectoryFilePaths()
        {
            // if no directory was specified, go through known files
            // NOTE: Directory.GetFiles for Android was throwing an unauthorized messgae in our test, but we need to scan the directory on the C:\ drive
            // possibly just due to the android version, but better to go through the DirectoryCatalog.Current.DcimDirectory path since it's the best possible path around
            // Dcim = Digital Camera Images; See also: https://en.wikipedia.org/wiki/Design_rule_for_Camera_File_system
            var dirs = new List<string>
            {
                DirectoryCatalog.Current.DcimDirectory,
                DirectoryCatalog.Current.ImageDirectory
            };
            var extSdCard = GetExternalSdCardDirectory("DCIM/");
            if (extSdCard != null)
                dirs.Add(extSdCard.Path);
            return dirs.SelectMany((directory) => ContentHelper.GetImageFilesInPath(directory)).ToList();
        }
        /// <summary>
        /// Checks three mount points in order and returns the first that exists, or null when none
        /// does.
        /// </summary>
        static Java.IO.File GetExternalSdCardDirectory(string subDirectory = "")
        {
            string extSdCard = $"/mnt/external_sd/{subDirectory}";
            var file = new Java.IO.File(extSdCard);
            if (!file.Exists())
            {
                extSdCard = $"/mnt/extSdCard/{subDirectory}";
                file = new Java.IO.File(extSdCard);
                if (!file.Exists())
                {
                    extSdCard = $"/storage/extSdCard/{subDirectory}";
                    file = new Java.IO.File(extSdCard);
                    if (!file.Exists())
                        return null;
                }
            }

            return file;
        }
        /// <summary>
        /// Copies the whole content into memory so the resolver stream can be closed. The caller
        /// owns the returned stream, which is rewound to position 0. A missing file gives null.
        /// </summary>
        public static MemoryStream GetStream(Uri contentUri)
        {
            try
            {
                using (var inputStream = ApplicationContext.Activity.ContentResolver.OpenInputStream(contentUri))
                {
                    var streamCopy = new MemoryStream();
                    inputStream.CopyTo(streamCopy);
                    streamCopy.Seek(0, SeekOrigin.Begin);
                    return streamCopy;
                }
            }
            catch (Java.IO.FileNotFoundException)
            {
                return null;
            }
        }
        /// <summary>
        /// Returns null when no activity is current or the content is not found; other exceptions
        /// propagate.
        /// </summary>
        public static byte[] GetBytes(Uri contentUri)
        {
            try
            {
                var activity = ApplicationContext.Activity;
                if (activity != null)
                {
                    using (var inputStream = activity.ContentResolver.OpenInputStream(contentUri))
                    {
                        using (var reader = new MemoryStream())
                        {
                            inputStream.CopyTo(reader);

                            return reader.ToArray();
                        }
                    }
                }

                return null;

            }
            catch (Java.IO.FileNotFoundException)
            {
                return null;
            }
        }
        public static byte[] GetBytes(string filePath)
        {
            return GetBytes(ContentHelper.GetFileUri(filePath));
        }
        /// <summary>
        /// Java's createTempFile creates the empty file at once, needs a prefix of at least three
        /// characters and inserts a random part between prefix and suffix.
        /// </summary>
        public static Java.IO.File CreateTempFile(string prefix, string suffix, string directory)
        {
            return Java.IO.File.CreateTempFile(prefix, suffix, new Java.IO.File(directory));
        }
        public static Uri GetFileUri(Java.IO.File file)
        {
            return FileProvider.GetUriForFile(ApplicationContext.Activity, FileSharingPermission, file);
        }
        public static Uri GetFileUri(string filePath)
        {
            return GetFileUri(new Java.IO.File(filePath));
        }
        /// <summary>
        /// GetResourceName throws NotFoundException for an unknown id, which maps to false.
        /// </summary>
        public static bool ResourceExists(int resourceId)
        {
            try
            {
                var name = Android.App.Application.Context.Resources.GetResourceName(resourceId);

                return !String.IsNullOrEmpty(name);
            }
            catch (Android.Content.Res.Resources.NotFoundException)
            {
                return false;
            }
        }
        /// <summary>
        /// File.Delete does not throw for a missing file; only access-denied errors are caught and
        /// logged, and other I/O errors propagate.
        /// </summary>
        public static void Delete(string filePath)
        {
            try
            {
                System.IO.File.Delete(filePath);
            }
            catch (System.UnauthorizedAccessException exception)
            {
                System.Diagnostics.Debug.WriteLine("Unauthorized Exception - ", exception.Message);
            }
        }
    }
    /// <summary>
    /// Used twice per directory scan: without extensions to find subdirectories, and with
    /// extensions to pick files.
    /// </summary>
    internal class FileListFilter : Java.Lang.Object, Java.IO.IFilenameFilter
    {
        /// <summary>
        /// Null or empty accepts every name that passes the hidden and thumbnail checks.
        /// </summary>
        public string[] SearchExtensions { get; set; }
        /// <summary>
        /// The hidden and thumbnail checks run first, so such entries are rejected even when an
        /// extension matches. Only the file name is lowercased, so "IMG.JPG" matches ".jpg", but an
        /// upper-case search extension never matches.
        /// </summary>
        public bool Accept(Java.IO.File dir, string filename)
        {
            // exlude thumbnail directories or folders that start with a dot
            if (filename.Contains(".thumbnails") || filename.StartsWith("."))
                return false;

            // check specified extensions
            return SearchExtensions == null || !SearchExtensions.Any() || SearchExtensions.Any((e) => filename.ToLowerInvariant().EndsWith(e));
        }
    }
}
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'GetExternalFilesDir(string?)' is unsupported on: 'ios' 14.0 and later
