/*
 * An id-and-name pair compared by Id alone, so entries with the same Id but different Names are
 * equal, and two null Ids are equal too.
 */
namespace ZENDENIX.Mobile.Shared.Sdk
{
    public class LookupViewModelOfNullableInt32
    {
        public int? Id { get; set; }

        public string Name { get; set; }

        public override bool Equals(object obj)
        {
            return obj is LookupViewModelOfNullableInt32 other && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
