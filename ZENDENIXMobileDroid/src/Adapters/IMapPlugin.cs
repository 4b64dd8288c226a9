/*
 * Contract for a map plugin that a MapAdapter attaches and detaches. The plugin exposes event,
 * marker and draw managers, a highlight, traffic-count queries for a rectangle, overlay results
 * and area search; MapChangeStateManager calls the area search for redo search.
 */
using System;
using System.Threading.Tasks;
using ZENDENIX.Mobile.Shared.Sdk;

namespace ZENDENIX.Mobile.Droid.Adapters
{
    public interface IMapPlugin
    {
        Guid InstanceId { get; }

        string SearchDescription { get; }

        MapEventManagerBase EventManager { get; }

        MapMarkerManagerBase MarkerManager { get; }

        MapDrawManager DrawManager { get; }

        void Attach(MapAdapter adapter);

        void Detach();

        object GetHighlight();

        void RemoveHighlight();

        Task QueryTrafficCounts(GeoRectangleModel rectangle);

        void RemoveTrafficCounts();

        void ShowOverlayResults();

        void SearchArea(GeoPolygonModel area);
    }
}
