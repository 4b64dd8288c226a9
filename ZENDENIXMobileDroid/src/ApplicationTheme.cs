/*
 * Picks one of two fixed, shared sets of colour and drawable resource ids by property mode, so
 * screens can tint their action bar, map actions and ambient indicator to match.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid
{
    /// <summary>
    /// The resource ids that differ between the agent and the web property mode.
    /// </summary>
    public class ApplicationTheme
    {
        static readonly ApplicationTheme Agent = new ApplicationTheme
        {
            ActionBarColorId = Resource.Color.theme_agent_action_bar,
            MapActionsBackgroundColorId = Resource.Color.theme_agent_map_actions_background,
            AmbientSearchIndicatorArrowDrawableId = Resource.Drawable.ambient_indicator_arrow_agent,
            AmbientSearchIndicatorArrowReloadDrawableId = Resource.Drawable.ambient_indicator_arrow_reload_agent
        };

        static readonly ApplicationTheme Web = new ApplicationTheme
        {
            ActionBarColorId = Resource.Color.theme_web_action_bar,
            MapActionsBackgroundColorId = Resource.Color.theme_web_map_actions_background,
            AmbientSearchIndicatorArrowDrawableId = Resource.Drawable.ambient_indicator_arrow_web,
            AmbientSearchIndicatorArrowReloadDrawableId = Resource.Drawable.ambient_indicator_arrow_reload_web
        };

        /// <summary>
        /// Setters are private, so only the two instances above fill these ids and every caller can
        /// share them.
        /// </summary>
        public int ActionBarColorId { get; private set; }

        public int MapActionsBackgroundColorId { get; private set; }

        public int AmbientSearchIndicatorArrowDrawableId { get; private set; }

        public int AmbientSearchIndicatorArrowReloadDrawableId { get; private set; }

        public static ApplicationTheme Get(PropertyMode mode)
        {
            // Web maps to the web set; every other mode value falls back to the agent set.
            return mode == PropertyMode.Web ? Web : Agent;
        }
    }
}
