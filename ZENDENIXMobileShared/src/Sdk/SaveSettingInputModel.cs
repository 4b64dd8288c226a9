/*
 * One named setting with a JSON value, for one property mode.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class SaveSettingInputModel
    {
        public string Name { get; set; }

        // A JSON text
        public string Value { get; set; }

        public PropertyMode PropertyMode { get; set; }
    }
}
