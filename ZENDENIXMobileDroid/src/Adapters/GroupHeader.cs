namespace ZENDENIX.Mobile.Droid.Adapters
{
    public class GroupHeader<T>
    {
        public GroupHeader(T type, string title, int expandable = 0)
        {
            this.Type = type;
            this.Title = title;
            this.Expandable = expandable;
        }

        public T Type { get; }

        public string Title { get; }

        /// <summary>
        /// The number of child rows under the header; 0 = not expandable.
        /// </summary>
        public int Expandable { get; }
    }
}
