// Replacement of the product's web API: report requests (queue, already-queued and daily-cap answers) and report status and file.
using System;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace ZendenixApi
{
    public static class ReportEndpoints
    {
        public record ReportRequest(long PropertyId, string ReportType);

        public static void Map(RouteGroupBuilder api)
        {
            api.MapPost("/reports", (ReportRequest request, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    string email = http.CurrentSession().Email;
                    var mine = state.Reports.Where(r => r.Email == email).ToList();
                    if (mine.Any(r => r.PropertyId == request.PropertyId && r.ReportType == request.ReportType && r.IsQueued))
                    {
                        return Results.Ok(new { ReportId = (int?)null, IsReportAlreadyQueued = true, IsReportFrequencyCapped = false });
                    }
                    if (mine.Count(r => r.RequestedDate.Date == DateTime.UtcNow.Date) >= state.DailyReportCap)
                    {
                        return Results.Ok(new { ReportId = (int?)null, IsReportAlreadyQueued = false, IsReportFrequencyCapped = true });
                    }
                    if (!state.Properties.Any(p => p.PropertyId == request.PropertyId))
                    {
                        return Results.NotFound();
                    }
                    var report = new ApiReportRequest
                    {
                        ReportId = state.Reports.Count + 1,
                        Email = email,
                        PropertyId = request.PropertyId,
                        ReportType = request.ReportType,
                        RequestedDate = DateTime.UtcNow,
                        ReadyDate = DateTime.UtcNow.Add(state.ReportGenerationTime),
                    };
                    state.Reports.Add(report);
                    return Results.Ok(new { ReportId = (int?)report.ReportId, IsReportAlreadyQueued = false, IsReportFrequencyCapped = false });
                }
            });

            api.MapGet("/reports/{id:int}", (int id, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var report = state.Reports.FirstOrDefault(r => r.ReportId == id && r.Email == http.CurrentSession().Email);
                    return report == null ? Results.NotFound() : Results.Ok(new { report.ReportId, report.PropertyId, report.ReportType, report.RequestedDate, IsReady = !report.IsQueued });
                }
            });

            api.MapGet("/reports/{id:int}/file", (int id, HttpContext http, ApiState state) =>
            {
                lock (state)
                {
                    var report = state.Reports.FirstOrDefault(r => r.ReportId == id && r.Email == http.CurrentSession().Email);
                    if (report == null || report.IsQueued)
                    {
                        return Results.NotFound();
                    }
                    var property = state.Properties.First(p => p.PropertyId == report.PropertyId);
                    string text = $"%PDF-1.4\n% {report.ReportType} report for {property.Address}, {property.City}\n%%EOF\n";
                    return Results.File(Encoding.ASCII.GetBytes(text), "application/pdf", $"report-{report.ReportId}.pdf");
                }
            });
        }
    }
}
