/*
 * Holds a listing's state, organization, agent id and three flags; equality and hashing use only
 * state, organization and agent id.
 */
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared
{
    public class ListingSource
    {
        public LookupViewModelOfNullableInt32 State { get; set; }
        public OrgLookupViewModel Organization { get; set; }
        public string AgentId { get; set; }
        public bool IsAgentIdValid { get; set; }
        public bool IsPreferred { get; set; }
        public bool IsAdminOverride { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires an exact runtime type match, so a subclass instance never equals a base
            // instance.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return this.Equals((ListingSource)obj);
        }

        public bool Equals(ListingSource toCompare)
        {
            // A null State on the argument matches any State; Organization goes through static
            // Equals, which tolerates nulls.
            return (toCompare.State == null || toCompare.State.Equals(State)) && Equals(toCompare.Organization, Organization) && toCompare.AgentId == AgentId;
        }

        public override int GetHashCode()
        {
            // Folds fields as hash*23 plus field hash from 17; a null field adds 0.
            var hash = 17;
            hash = hash * 23 + (this.State?.GetHashCode() ?? 0);
            hash = hash * 23 + (this.Organization?.GetHashCode() ?? 0);
            hash = hash * 23 + (this.AgentId?.GetHashCode() ?? 0);
            return hash;
        }
    }
}
