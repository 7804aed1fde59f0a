// The host's part: the services, an export, a read-back and an import of each kind, then one export enqueued twice.
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.WidgetMng.Business;
using GALREVAN.WidgetMng.ImportExportBusiness;
using GALREVAN.WidgetMng.Models;
using GALREVAN.WidgetMng.Models.Navigation;
using Hangfire;
using Hangfire.InMemory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Text.Json;

// The factory is disposed at the end of the top-level statements; single-line output keeps each
// Print call on one console line.
using var logs = LoggerFactory.Create(x => x.AddSimpleConsole(o => o.SingleLine = true));
var log = logs.CreateLogger("Example");
// Rows are serialized to JSON so that a whole list fits into one log message.
void Print(string what, object rows) => log.LogInformation("{What}: {Rows}", what, JsonSerializer.Serialize(rows));
// Both import/export services share these settings; the tests show that a file exported under one
// secret cannot be imported under another.
var settings = new TokenProviderSettings { Secret = "example-secret" };
var navigationService = new NavigationService();
var layoutService = new LayoutService();
var navigations = new NavigationImportExportService(navigationService, settings, logs.CreateLogger<INavigationImportExportService>());
// Only layouts get a page size, of 2, through the ImportExport:PageSize key, so exporting the
// three layouts saved below reads pages of two and one; navigations use the default size.
var layouts = new LayoutImportExportService(layoutService, settings,
    new ConfigurationBuilder().AddInMemoryCollection([new("ImportExport:PageSize", "2")]).Build(), logs.CreateLogger<LayoutImportExportService>());
// Rows are saved and exported under source and imported under target, so the two sets stay apart
// in the same services.
Guid source = Guid.NewGuid(), target = Guid.NewGuid();
// The folder is fixed, so each run overwrites the files of the last one.
var root = Path.Combine(Path.GetTempPath(), "widgetmng-example");
var admin = new ActorModel { Name = "admin" };

await navigationService.SaveAsync(source, [new() { Id = Guid.NewGuid(), Name = "Home", Url = "/" }], admin);
await layoutService.SaveAsync(source, new[] { "main", "wide", "print" }.Select(x => new LayoutRequestModel { Id = Guid.NewGuid(), Name = x, Markup = x }), admin);
await navigations.ExportJsonNavigations(source, root, "navigations.json", new NavigationQueryModel());
await layouts.ExportJsonLayouts(source, root, "layouts.json", new LayoutQueryModel());
Print("read back", await navigations.DecryptJsonNavigations($"{root}/navigations.json"));
Print("read back", await layouts.DecryptJsonLayouts($"{root}/layouts.json"));

// The import stamps every row with target and the importing actor, leaving the source rows as they
// were.
await navigations.ImportJsonNavigations(target, $"{root}/navigations.json");
await layouts.ImportJsonLayouts(target, $"{root}/layouts.json");
Print("imported", await navigationService.GetAllAsync(target, new() { CurrentPage = 1, PageSize = 10 }));
Print("imported", await layoutService.GetAllAsync(target, new() { CurrentPage = 1, PageSize = 10 }));

// No server is started, so the jobs are only enqueued and never performed.
var client = new BackgroundJobClient(new InMemoryStorage());
for (var i = 1; i <= 2; i++)
{
    // Both tries build the same job with equal arguments; Enqueue returns null when a client
    // filter cancels creation, and the ?? turns that into the refusal text.
    log.LogInformation("enqueue {Try}: {Result}", i, client.Enqueue<NavigationImportExportService>(
        x => x.ExportJsonNavigations(source, root, "queued.json", new NavigationQueryModel())) ?? "refused, the same export is queued");
}
