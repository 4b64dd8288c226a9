/*
 * An id and name compared by Id alone, so entries that differ only in Name are equal, and null Ids
 * match each other.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class OrgLookupViewModel
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            return obj is OrgLookupViewModel other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
