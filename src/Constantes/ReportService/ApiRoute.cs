/*
 * Route segment strings for a report service, grouped by controller; {idReport} is a template
 * token in the SSRS generate route.
 */
namespace renrevan.Constantes.ReportService
{
    internal class ApiRoute
    {
        internal class Report
        {
            public const string Controller = "report-builder";
            public const string GenerateSsrsReport = "{idReport}/generate/ssrs";
        }

        internal class Metadata
        {
            public const string Controller = "metadata";
            public const string GetReportsByCategoryTree = "report/categories/tree";
        }
    }
}
