/*
 * Checks a password against four rules each time it is set, and shows each rule as met or unmet on
 * its icon and text view.
 */
using System.Linq;
using Android.Widget;

namespace ZENDENIX.Mobile.Droid
{
    public partial class PasswordStrength
    {
        public const int MinimumLength = 8;

        private string password = "";

        public string Password
        {
            get => password;
            set
            {
                // Null counts as empty, so every rule reads as unmet and the getter never returns
                // null.
                password = value ?? "";
                rule1IsValid = password.Length >= MinimumLength;
                rule2IsValid = password.Any(char.IsUpper);
                rule3IsValid = password.Any(char.IsLower);
                // Rule four accepts any digit or non-alphanumeric character. For example,
                // "Password" meets rules one to three but not four, while "Password1" and
                // "Password!" meet all four.
                rule4IsValid = password.Any(c => char.IsDigit(c) || !char.IsLetterOrDigit(c));

                ShowRule(icon1, text1, rule1IsValid);
                ShowRule(icon2, text2, rule2IsValid);
                ShowRule(icon3, text3, rule3IsValid);
                ShowRule(icon4, text4, rule4IsValid);
            }
        }

        private static void ShowRule(ImageView icon, TextView text, bool isValid)
        {
            // The views are null when Init did not run (no activity, or the JNI constructor).
            icon?.SetImageResource(isValid ? Resource.Drawable.password_rule_met : Resource.Drawable.password_rule_unmet);
            text?.SetTextColor(isValid ? Resource.Color.password_rule_met : Resource.Color.password_rule_unmet);
        }
    }
}
