/*
 * Wraps MediaRecorder and MediaPlayer for voice notes: recordings go to a 3GPP file with AMR
 * narrowband audio in the audio temp directory, and playback players release themselves once
 * playback completes.
 */
using System;

using Android.Media;

namespace ZENDENIX.Mobile.Droid
{
    public static class AudioHelper
    {
        public static string StartRecording(MediaRecorder recorder, string id)
        {
            var path = ContentHelper.GetNewFilePath(DirectoryCatalog.Current.AudioTempDirectory, $"notes-voice-{id}.3gpp");

            // MediaRecorder needs this order of source, format, encoder, output file, Prepare and
            // Start; out of order, the calls throw an illegal-state error.
            recorder.SetAudioSource(AudioSource.Mic);
            recorder.SetOutputFormat(OutputFormat.AmrNb);
            recorder.SetAudioEncoder(AudioEncoder.AmrNb);
            recorder.SetOutputFile(path);
            recorder.Prepare();
            recorder.Start();

            return path;
        }
        /// <summary>
        /// The recorder ends released and disposed, so each new recording needs a new recorder.
        /// </summary>
        public static void StopRecording(MediaRecorder recorder)
        {
            recorder.Stop();
            recorder.Reset();
            recorder.Release();
            recorder.Dispose();
        }
        public static MediaPlayer PlayResource(int resourceId, Action completed)
        {
            var player = MediaPlayer.Create(ApplicationContext.Activity, resourceId);

            return PlayAndSelfRelease(player, completed);
        }
        public static MediaPlayer PlayRecording(Java.IO.File file, Action completed)
        {
            var audioUri = ContentHelper.GetFileUri(file);
            var player = MediaPlayer.Create(ApplicationContext.Activity, audioUri);

            return PlayAndSelfRelease(player, completed);
        }
        /// <summary>
        /// Once Completion fires, the callback runs and the player is released, so the returned
        /// instance must not be used past that point.
        /// </summary>
        static MediaPlayer PlayAndSelfRelease(MediaPlayer player, Action completed)
        {
            ApplicationContext.Activity.RunOnUi(() =>
            {
                player.Completion += (sender, e) =>
                {
                    completed?.Invoke();
                    player.Release();
                    player.Dispose();
                    player = null;
                };
            });

            player.Start();

            return player;
        }
    }
}
