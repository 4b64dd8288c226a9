/*
 * Holds one settings list adapter for static access; ProfileViewBuilder throws if read before
 * Initialize or after Clear, so check IsInitialized first.
 */
using ZENDENIX.Mobile.Droid.Adapters;

namespace ZENDENIX.Mobile.Droid
{
	public static class SettingsHelper
	{
		private static SettingsListAdapter adapter;

		public static bool IsInitialized => adapter != null;

		public static ProfileViewBuilder ProfileViewBuilder => adapter.ProfileViewBuilder;

		public static void Initialize(SettingsListAdapter settingsListAdapter)
		{
			adapter = settingsListAdapter;
		}

		public static void Clear()
		{
			adapter = null;
		}
	}
}
