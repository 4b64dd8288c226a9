/*
 * Base for messages carrying one content value; Content is set in the constructor and only
 * subclasses can replace it.
 */
namespace ZENDENIX.Mobile.Shared
{
    public class GenericTinyMessage<TContent> : TinyMessageBase
    {
        public GenericTinyMessage(object sender, TContent content) : base(sender)
        {
            this.Content = content;
        }

        public TContent Content { get; protected set; }
    }
}
