/*
 * Shows a screen with a yes/no question, an explanatory video, a link button and a header back
 * button. Its question section is hidden on later visits once any answer has been cached.
 * Answering stores that cached flag, restyles the two choices, shows the matching response text
 * and sends the vote in the background. The fragment slides in from the bottom and out to the
 * bottom, and releases its video view and media controller when destroyed.
 */
#region Using Directives

using System;
using System.Threading.Tasks;

using Android.OS;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using Android.Media;
using Android.Content;
using ZENDENIX.Mobile.Shared;
using ZENDENIX.Mobile.Shared.Sdk;
using Android.Animation;
using Android.Runtime;

#endregion

namespace ZENDENIX.Mobile.Droid.Fragments
{
    public class BrokerOptOutFragment : DataFragmentBase<BrokerOptOutFragmentBundle>
    {
        /// <summary>
        /// Cache key whose true value means the question has been answered, whichever answer was
        /// chosen.
        /// </summary>
        private const string ANSWERED_QUESTION = "broker-opt-out-answered-question";

        /// <summary>
        /// Static, so every instance shares whichever cache service the latest OnCreate resolved.
        /// </summary>
        private static ICacheService cacheService;

        private VideoView videoView;
        private MediaController mediaController;

        #region FragmentBase Overrides

        public override void OnCreate(Bundle savedInstanceState)
        {
            // The bundle is created before base.OnCreate runs, so a bundle exists even when none
            // was supplied.
            if (this.data == null)
            {
                this.data = new BrokerOptOutFragmentBundle();
            }

            base.OnCreate(savedInstanceState);

            this.layoutResourceId = Resource.Layout.BrokerOptOutFragment;
            this.analyticsView = "Map Results Settings";

            cacheService = ServiceLocator.Get<ICacheService>();
        }

        protected override void Initialize(Bundle savedInstanceState)
        {
            bool answeredQuestion = false;
            cacheService.TryGet<bool>(ANSWERED_QUESTION, out answeredQuestion);
            // The section is shown unless the cache yields true. Answering does not hide it now;
            // it disappears the next time Initialize runs.
            this.layoutView.FindViewById<ViewGroup>(Resource.Id.WhyShareElsewhereLayout).Visibility = !answeredQuestion ? ViewStates.Visible : ViewStates.Gone;
            this.SetupVideo();
            this.SetupEvents();
        }

        private void SetupEvents()
        {
            // The second question text and the yes image both record a yes; the no image and the
            // first question text both record a no.
            this.layoutView.FindViewById<TextView>(Resource.Id.FaqQuestionTextView2).Click += (sender, e) =>
            {
                this.AnswerQuestion(true);
            };

            this.layoutView.FindViewById<ImageView>(Resource.Id.FaqQuestionCheckBoxYesAnimImageView).Click += (sender, e) =>
            {
                this.AnswerQuestion(true);
            };

            this.layoutView.FindViewById<ImageView>(Resource.Id.FaqQuestionCheckBoxNoAnimImageView).Click += (sender, e) =>
            {
                this.AnswerQuestion(false);
            };

            this.layoutView.FindViewById<TextView>(Resource.Id.FaqQuestionTextView1).Click += (sender, e) =>
            {
                this.AnswerQuestion(false);
            };

            // The media controller exists only after the video is prepared, so scrolling before
            // then has nothing to hide.
            this.layoutView.ScrollChange += (sender, e) =>
            {
                if (this.mediaController != null)
                {
                    this.mediaController.Hide();
                }
            };

            this.layoutView.FindViewById<DrawableButton>(Resource.Id.WhyShareElsewherePreScheduleTrainingButton).Click += (sender, e) =>
            {
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse("http://training.example/workshops"));
                this.StartActivity(intent);
            };

            // Makes links inside this text clickable instead of plain styled text.
            this.layoutView.FindViewById<TextView>(Resource.Id.WhyShareElsewhereNarrpr2Text).MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;

            this.layoutView.FindViewById<ImageButton>(Resource.Id.WhyShareElsewhereHeaderImageButton).Click += (sender, e) =>
            {
                NavigationHelper.Back();
            };
        }

        /// <summary>
        /// Sets the answered flag to true for either answer, then styles the chosen text bold and
        /// the other normal, swaps the yes/no images to their on/off drawables and shows only the
        /// matching response. For example, yes = false bolds the first question text, turns the no
        /// image on and shows the no response.
        /// </summary>
        private void AnswerQuestion(bool yes)
        {
            cacheService.Set(ANSWERED_QUESTION, true);
            Typeface tf = DefaultTypeTextFactory.GetDefaultTypeface(this.ApplicationContext.Activity);
            this.layoutView.FindViewById<TextView>(Resource.Id.FaqQuestionTextView2).SetTypeface(tf, yes ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            this.layoutView.FindViewById<ImageView>(Resource.Id.FaqQuestionCheckBoxYesAnimImageView).SetImageResource(yes ? Resource.Drawable.ic_checkbox_yes_on : Resource.Drawable.ic_checkbox_yes_off);
            this.layoutView.FindViewById<ImageView>(Resource.Id.FaqQuestionCheckBoxNoAnimImageView).SetImageResource(!yes ? Resource.Drawable.ic_checkbox_no_on : Resource.Drawable.ic_checkbox_no_off);
            this.layoutView.FindViewById<TextView>(Resource.Id.FaqQuestionTextView1).SetTypeface(tf, !yes ? TypefaceStyle.Bold : TypefaceStyle.Normal);
            this.layoutView.FindViewById<TextView>(Resource.Id.FaqResponseYes).Visibility = yes ? ViewStates.Visible : ViewStates.Gone;
            this.layoutView.FindViewById<TextView>(Resource.Id.FaqResponseNo).Visibility = !yes ? ViewStates.Visible : ViewStates.Gone;

            // The vote is sent on a thread pool task with the fragment's cancellation token. The
            // UI has already been updated and does not wait for it.
            Task.Run(async () =>
            {
                await DataSdk.Users.SaveMlsOfficeBrokerOptInVoteAsync(yes, this.cts.Token);
            });
        }

        private void SetupVideo()
        {
            this.videoView = this.layoutView.FindViewById<VideoView>(Resource.Id.WhyShareElsewhereVideoView);
            // The handler is attached before the URI is set, so the controller is created and
            // attached once the video has been prepared.
            this.videoView.Prepared += this.VideoViewPrepared;
            this.videoView.SetVideoURI(Android.Net.Uri.Parse("https://player.vimeo.com/external/297140578.hd.mp4?s=VIMEO_ACCESS_SIGNATURE&profile_id=175"));
        }

        private void VideoViewPrepared(object sender, EventArgs e)
        {
            this.mediaController = new MediaController(this.Context);
            this.videoView.SetMediaController(mediaController);
            // Positions the video at 100 ms; playback is not started here.
            this.videoView.SeekTo(100);

        }

        #endregion

        #region ActionBarFragmentBase Overrides

        protected override void UpdateActionBarView(ActionBar actionBar)
        {
            // The action bar is hidden; the layout's header image button provides the back
            // navigation.
            actionBar.Hide();
        }

        #endregion

        #region FragmentBase Overrides

        /// <summary>
        /// Slides vertically by the full screen height over 300 ms. On a 1920 px tall display,
        /// entering animates translationY from 1920 to 0 and leaving animates it from 0 to 1920.
        /// </summary>
        public override Animator OnCreateAnimator(FragmentTransit transit, bool enter, int nextAnim)
        {
            Display display = this.Activity.WindowManager.DefaultDisplay;

            Point size = new Point();
            display.GetSize(size);
            int height = size.Y;

            if (enter)
            {
                ObjectAnimator anim = ObjectAnimator.OfFloat(this, "translationY", height, 0);
                anim.SetDuration(300);
                return anim;
            }

            ObjectAnimator anim2 = ObjectAnimator.OfFloat(this, "translationY", 0, height);
            anim2.SetDuration(300);
            return anim2;
        }

        public override void OnDestroy()
        {
            // Each view is stopped and disposed only while its native handle is still valid, then
            // cleared so the fields are not reused.
            if (this.videoView != null && this.videoView.Handle.IsValid())
            {
                this.videoView.StopPlayback();
                this.videoView.Dispose();
                this.videoView = null;
            }

            if (this.mediaController != null && this.mediaController.Handle.IsValid())
            {
                this.mediaController.Dispose();
                this.mediaController = null;
            }

            base.OnDestroy();
        }
        #endregion
    }

    public class BrokerOptOutFragmentBundle : FragmentBundle { }
}
