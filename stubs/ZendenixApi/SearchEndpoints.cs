// Replacement of the product's web API: property and school searches inside a radius or an area (paged), saved searches.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace ZendenixApi
{
    public static class SearchEndpoints
    {
        public const int DefaultPageSize = 25;

        public record SaveSearchRequest(PropertySearchCriteria Criteria, string UserDisplayName);

        public static void Map(RouteGroupBuilder api)
        {
            api.MapPost("/properties/search", (PropertySearchCriteria criteria, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var search = Remember(state, http.CurrentSession().Email, criteria);
                    var found = Inside(search.Criteria, state.Properties, p => p.Location);
                    if (found == null)
                    {
                        return AreaRequired();
                    }
                    int size = criteria.PageSize > 0 ? criteria.PageSize : DefaultPageSize;
                    int number = Math.Max(criteria.PageNumber, 1);
                    return Results.Ok(new
                    {
                        Criteria = criteria,
                        Results = found.Skip((number - 1) * size).Take(size).ToList(),
                        TotalCount = found.Count,
                        PageNumber = number,
                        PageSize = size,
                    });
                }
            });

            api.MapPost("/schools/search", (SchoolSearchCriteria criteria, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var known = Find(state, http.CurrentSession().Email, criteria.SearchCriteriaId);
                    if (known != null && criteria.Center == null && criteria.Polygons == null)
                    {
                        criteria.Center = known.Criteria.Center;
                        criteria.RadiusInMiles = known.Criteria.RadiusInMiles;
                        criteria.Polygons = known.Criteria.Polygons;
                    }
                    bool all = !criteria.IncludeElementarySchools && !criteria.IncludeMiddleSchools && !criteria.IncludeHighSchools;
                    var schools = state.Schools.Where(s => all
                        || (criteria.IncludeElementarySchools && s.Level == "Elementary")
                        || (criteria.IncludeMiddleSchools && s.Level == "Middle")
                        || (criteria.IncludeHighSchools && s.Level == "High"));
                    var found = Inside(criteria, schools, s => s.Location);
                    return found == null ? AreaRequired() : Results.Ok(new { Criteria = criteria, Results = found, TotalCount = found.Count });
                }
            });

            api.MapPost("/searches/saved", (SaveSearchRequest request, HttpContext http, ApiState state) =>
            {
                if (request.Criteria == null)
                {
                    return Results.BadRequest();
                }
                lock (state)
                {
                    var search = Remember(state, http.CurrentSession().Email, request.Criteria);
                    search.IsSaved = true;
                    search.UserDisplayName = string.IsNullOrWhiteSpace(request.UserDisplayName) ? search.UserDisplayName ?? $"Search {search.SearchCriteriaId}" : request.UserDisplayName.Trim();
                    return Results.Ok(new { search.SearchCriteriaId, search.IsSaved, search.UserDisplayName });
                }
            });
        }

        static ApiSearch Find(ApiState state, string email, long id)
        {
            return state.Searches.FirstOrDefault(s => s.SearchCriteriaId == id && s.Email == email);
        }

        // A search keeps its id: a new one for criteria without a known id; a known id keeps its area unless the criteria bring one.
        static ApiSearch Remember(ApiState state, string email, PropertySearchCriteria criteria)
        {
            var search = Find(state, email, criteria.SearchCriteriaId);
            if (search == null)
            {
                search = new ApiSearch { SearchCriteriaId = state.Searches.Count + 1, Email = email };
                state.Searches.Add(search);
            }
            criteria.SearchCriteriaId = search.SearchCriteriaId;
            if (search.Criteria == null || criteria.Center != null || criteria.Polygons != null)
            {
                search.Criteria = criteria;
            }
            search.Date = DateTime.UtcNow;
            return search;
        }

        // Items inside the polygons (any of them), else inside the radius of the center, nearest first; null when the criteria have no area.
        static List<T> Inside<T>(AreaCriteria criteria, IEnumerable<T> items, Func<T, GeoPoint> location)
        {
            bool hasArea = criteria.Polygons != null && criteria.Polygons.Any(p => p.Points?.Count > 2);
            if (!hasArea && (criteria.Center == null || criteria.RadiusInMiles == null))
            {
                return null;
            }
            var center = hasArea ? Geo.Centroid(criteria.Polygons) : criteria.Center;
            return items
                .Where(i => hasArea ? Geo.Inside(criteria.Polygons, location(i)) : Geo.Miles(center, location(i)) <= (double)criteria.RadiusInMiles)
                .OrderBy(i => Geo.Miles(center, location(i)))
                .ToList();
        }

        static IResult AreaRequired() => Results.BadRequest(new { Message = "A center with a radius, or polygons, is required." });
    }
}
