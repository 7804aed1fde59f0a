/*
 * These tests export both kinds through the real import/export services over in-memory stores,
 * read the encrypted files back, and import them into a second application. Fake loggers record
 * one progress message for each page read. A further test uses Hangfire's in-memory storage to
 * check that an identical export is refused while queued and accepted once performed. Each test
 * gets fresh application ids and its own temp folder.
 */
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.WidgetMng.Business;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;
using GALREVAN.WidgetMng.Models.Navigation;
using Hangfire;
using Hangfire.InMemory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging.Testing;

namespace GALREVAN.WidgetMng.ImportExportBusiness.Tests
{
    public class ImportExportJobsTests
    {
        private readonly Guid _source = Guid.NewGuid(), _target = Guid.NewGuid();
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes into its own folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly NavigationService _navigationService = new();
        private readonly LayoutService _layoutService = new();
        /// <summary>
        /// The collector keeps each logged message so that the export's page messages can be
        /// asserted.
        /// </summary>
        private readonly FakeLogger<INavigationImportExportService> _navigationLog = new();
        private readonly FakeLogger<LayoutImportExportService> _layoutLog = new();
        private readonly NavigationImportExportService _navigations;
        private readonly LayoutImportExportService _layouts;

        public ImportExportJobsTests()
        {
            var settings = new TokenProviderSettings { Secret = "secret" };
            _navigations = new(_navigationService, settings, _navigationLog);
            // Layouts page by 2 through configuration; navigations use the default size.
            _layouts = new(_layoutService, settings,
                new ConfigurationBuilder().AddInMemoryCollection([new("ImportExport:PageSize", "2")]).Build(), _layoutLog);
        }

        /// <summary>
        /// A page size of 1000 returns every row here in a single page.
        /// </summary>
        private Task<IEnumerable<NavigationEntity>> Navigations(Guid applicationId) =>
            _navigationService.GetAllAsync(applicationId, new NavigationQueryModel { CurrentPage = 1, PageSize = 1000 });

        [Fact]
        public async Task NavigationsExportReadBackAndImportOnlyUnderTheirSecret()
        {
            // 150 entries at the default page size of 100: a full page, then a short one.
            await _navigationService.SaveAsync(_source, Enumerable.Range(0, 150)
                .Select(i => new NavigationEntity { Id = Guid.NewGuid(), Url = $"/{i}" }).ToList(), new ActorModel());
            await _navigations.ExportJsonNavigations(_source, _root, "navigations.json", new NavigationQueryModel());
            var file = Path.Combine(_root, "navigations.json");

            // The read-back keeps the saved order across both pages.
            Assert.Equal(Enumerable.Range(0, 150).Select(i => $"/{i}"), (await _navigations.DecryptJsonNavigations(file)).Select(x => x.Url));
            // One message is logged for each page read, including the short last page that ends
            // the export.
            Assert.Equal(["--- Export NavigationEntity json getting page 1. ---", "--- Export NavigationEntity json getting page 2. ---"],
                _navigationLog.Collector.GetSnapshot().Select(x => x.Message));

            await _navigations.ImportJsonNavigations(_target, file);
            // The import replaces ApplicationId and CreatedBy with the target and the job's actor
            // name.
            Assert.Equal(150, (await Navigations(_target)).Count(x => (x.ApplicationId, x.CreatedBy) == (_target, "ImportExportJob")));
            // The source rows keep their count of 150 after the import.
            Assert.Equal(150, (await Navigations(_source)).Count());

            var other = new NavigationImportExportService(_navigationService, new TokenProviderSettings { Secret = "other" }, _navigationLog);
            // ThrowsAny accepts any subtype, such as the authentication failure raised when the
            // key doesn't match.
            await Assert.ThrowsAnyAsync<System.Security.Cryptography.CryptographicException>(() => other.ImportJsonNavigations(Guid.Empty, file));
            // The failure comes before anything is saved, so the target stays empty.
            Assert.Empty(await Navigations(Guid.Empty));
        }

        [Fact]
        public async Task LayoutsExportReadBackAndImportMappedToRequests()
        {
            // 4 layouts at the configured page size of 2: two full pages, then an empty one.
            await _layoutService.SaveAsync(_source, Enumerable.Range(0, 4)
                .Select(i => new LayoutRequestModel { Id = Guid.NewGuid(), Name = $"{i}", Markup = $"<p>{i}</p>" }).ToList(), new ActorModel());
            await _layouts.ExportJsonLayouts(_source, _root, "layouts.json", new LayoutQueryModel());
            var file = Path.Combine(_root, "layouts.json");
            var read = await _layouts.DecryptJsonLayouts(file);
            Assert.Equal(Enumerable.Range(0, 4).Select(i => $"<p>{i}</p>"), read.Select(x => x.Markup));
            // Three messages: two full pages, then the empty third page that ends the loop.
            Assert.Equal(3, _layoutLog.Collector.Count);

            await _layouts.ImportJsonLayouts(_target, file);
            // Ids, names and markup survive the round trip, while the application and actor are
            // the target's and the import job's.
            Assert.Equal(read.Select(x => (x.Id, x.Name, x.Markup, _target, (string?)"ImportExportJob")),
                (await _layoutService.GetAllAsync(_target, new LayoutQueryModel { CurrentPage = 1, PageSize = 10 }))
                .Select(x => (x.Id, x.Name, x.Markup, x.ApplicationId, x.CreatedBy)));
        }

        /// <summary>
        /// The timeout stops the poll loop below if the job never succeeds.
        /// </summary>
        [Fact(Timeout = 30000)]
        public async Task SameExportIsNotQueuedAgainUntilPerformed()
        {
            var storage = new InMemoryStorage();
            var client = new BackgroundJobClient(storage);
            // The jobs differ only in applicationId, which is part of the job's identity.
            string? Enqueue(Guid applicationId) => client.Enqueue<NavigationImportExportService>(
                x => x.ExportJsonNavigations(applicationId, _root, "queued.json", new NavigationQueryModel()));

            var first = Enqueue(_source);
            // An identical job is refused while the first is still queued, so Enqueue returns
            // null.
            Assert.Null(Enqueue(_source));
            // A different applicationId makes a different job, which is accepted.
            Assert.NotNull(Enqueue(_target));
            // The activator hands every job the test's own service, so the job exports the
            // in-memory rows; disposing the server stops it.
            using (new BackgroundJobServer(new BackgroundJobServerOptions { Activator = new ServiceActivator(_navigations) }, storage))
            {
                // History[0] is the newest state, so the loop ends once the first job has
                // succeeded.
                while (storage.GetMonitoringApi().JobDetails(first).History[0].StateName != "Succeeded")
                {
                    await Task.Delay(50);
                }
            }

            // Once the first job has been performed, the same export can be queued again.
            Assert.NotNull(Enqueue(_source));
        }

        private class ServiceActivator(object service) : JobActivator
        {
            /// <summary>
            /// jobType is ignored; the one given instance is returned for every job.
            /// </summary>
            public override object ActivateJob(Type jobType) => service;
        }
    }
}
