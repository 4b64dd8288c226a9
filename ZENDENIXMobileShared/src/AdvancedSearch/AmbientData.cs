/*
 * The ambient request's result model; AmbientUtilities overwrites Location and RadiusInMiles with
 * the requested values before caching it.
 */
using System.Collections.Generic;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Shared.AdvancedSearch
{
    // What is around a location: the ambient column's content.
    public class AmbientData
    {
        public GeoPointModel Location { get; set; }

        public decimal RadiusInMiles { get; set; }

        public int PropertyCount { get; set; }

        public decimal? AveragePrice { get; set; }

        /// <summary>
        /// Both lists start empty, so an instance where they are never set holds empty lists, not
        /// null.
        /// </summary>
        public List<PropertySearchDetailViewModel> Properties { get; set; } = new List<PropertySearchDetailViewModel>();

        public List<SchoolModel> Schools { get; set; } = new List<SchoolModel>();
    }
}
