/*
 * Abstract layer over ActivityBase with no members of its own; SecureActivity derives from it.
 */
namespace ZENDENIX.Mobile.Droid.Activities
{
    public abstract class AccountActivityBase : ActivityBase
    {
    }
}
