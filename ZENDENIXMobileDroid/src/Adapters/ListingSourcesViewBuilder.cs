/*
 * Listing-sources settings view. Populate rebuilds one row per profile source and keeps each row's
 * agent-id field in agentIds at the same index as its source; Save reads those fields back by
 * index. Save builds edited copies and compares them with the shown sources. Only when they differ
 * does it write them into the profile and save it on a background task behind a wait dialog.
 * Dispose cancels the token source handed to that wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using ZENDENIX.Mobile.Shared;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    /// <summary>
    /// "MLS / CIE Sources": the profile's listing sources with their agent ids. Save sends the
    /// profile only when a source no longer equals the stored one.
    /// </summary>
    public class ListingSourcesViewBuilder : IDisposable
    {
        private CancellationTokenSource cts;
        /// <summary>
        /// Parallel to agentIds: index i in each list refers to the same row.
        /// </summary>
        private List<ListingSource> sources = new List<ListingSource>();
        private readonly List<EditText> agentIds = new List<EditText>();

        public View Create()
        {
            var view = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_listing_sources, null);
            view.FindViewById<Button>(Resource.Id.listingSourcesSave).Click += (sender, e) => Save();
            return view;
        }

        public void Populate(View view)
        {
            // A null profile or a null source list yields an empty list, so only the empty message
            // shows.
            sources = AuthContext.Profile?.ListingSources ?? new List<ListingSource>();
            agentIds.Clear();

            var list = view.FindViewById<LinearLayout>(Resource.Id.listingSourcesList);
            list.RemoveAllViews();
            foreach (var source in sources)
            {
                var row = ApplicationContext.Activity.LayoutInflater.Inflate(Resource.Layout.settings_listing_source_item, null);
                row.FindViewById<TextView>(Resource.Id.listingSourceName).Text =
                    $"{source.State?.Name} {source.Organization?.Name}{(source.IsPreferred ? " (preferred)" : "")}";
                var agentId = row.FindViewById<EditText>(Resource.Id.listingSourceAgentId);
                agentId.Text = source.AgentId;
                row.FindViewById<TextView>(Resource.Id.listingSourceAgentIdValid).Text = source.IsAgentIdValid ? "Valid" : "Invalid";
                agentIds.Add(agentId);
                list.AddView(row);
            }
            view.FindViewById<TextView>(Resource.Id.listingSourcesEmpty).Visibility = sources.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void Save()
        {
            var edited = sources.Select((source, i) => new ListingSource
            {
                State = source.State,
                Organization = source.Organization,
                AgentId = agentIds[i].Text,
                IsAgentIdValid = source.IsAgentIdValid && agentIds[i].Text == source.AgentId,
                IsPreferred = source.IsPreferred,
                IsAdminOverride = source.IsAdminOverride
            }).ToList();

            var activity = ApplicationContext.Activity;
            // Compares element by element using ListingSource's own equality.
            if (edited.SequenceEqual(sources))
            {
                activity.NotificationDialogBuilder().Ok("No changes to save.", ToastLength.Short);
                return;
            }

            var profile = AuthContext.Profile;
            // The profile and the shown sources are updated before the save completes, so a second
            // Save with no new edits reports no changes.
            profile.ListingSources = edited;
            sources = edited;
            // A new token source is created for each save; Dispose acts on the one held last.
            cts = new CancellationTokenSource();
            activity.WaitForTask(
                TaskActionsDroid.LogExceptions(Task.Run(() => AuthContext.SaveProfileAsync(profile))),
                "Saving listing sources...",
                "Error saving listing sources",
                null,
                cts);
        }

        public void Dispose()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }
}
