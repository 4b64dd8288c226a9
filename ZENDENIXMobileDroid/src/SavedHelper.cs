using System;
using ZENDENIX.Mobile.Droid.Workflows;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    public static class SavedHelper
    {
        /// <summary>
        /// Saves (or renames) the search on the server, asking for its name first when
        /// promptForName, and hands the saved state and final name to onSaved.
        /// </summary>
        public static void AddSearch(PropertySearchCriteriaModel criteria, bool promptForName, string userDisplayName, Action<SavedSearchModel> onSaved)
        {
            if (promptForName)
                ReportHelper.ShowNameDialog(userDisplayName, name => Save(criteria, name, onSaved));
            else
                Save(criteria, userDisplayName, onSaved);
        }

        private static void Save(PropertySearchCriteriaModel criteria, string userDisplayName, Action<SavedSearchModel> onSaved)
        {
            ProgressWorkflow.Run(() => DataSdk.Saved.SaveSearchAsync(criteria, userDisplayName), "Saving search...", "Error saving search", onSaved);
        }
    }
}
