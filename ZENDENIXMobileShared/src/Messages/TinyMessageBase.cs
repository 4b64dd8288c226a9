/*
 * Base of all hub messages; holds the sender given at construction, which may be null.
 */
namespace ZENDENIX.Mobile.Shared
{
    public abstract class TinyMessageBase : ITinyMessage
    {
        protected TinyMessageBase(object sender)
        {
            this.Sender = sender;
        }

        public object Sender { get; }
    }
}
