/*
 * Connects the base JSON import/export helpers to navigations by passing them navigation service
 * calls. Export gives the base a fetcher over GetAllAsync. Import gives it a callback that saves
 * the parsed list through SaveAsync. Decryption reuses the import helper with no application and
 * no callback, and returns the parsed entities. LogExportProgress overrides a base hook to log
 * page numbers.
 */
using Hangfire;

using Microsoft.Extensions.Logging;

using GALREVAN.Framework.BackgroundProcesses.ImportExport;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.Common.Constants;
using GALREVAN.Framework.Common.Extensions;
using GALREVAN.Framework.Hangfire;
using GALREVAN.WidgetMng.Business;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.Navigation;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
    public class NavigationImportExportService : BaseImportExportService, INavigationImportExportService
    {
        private const string CachePrefix = "Navigation-";

        private readonly INavigationService _navigationService;
        /// <summary>
        /// The same settings instance is also handed to the base constructor.
        /// </summary>
        private readonly TokenProviderSettings _tokenProviderSettings;
        private readonly ILogger<INavigationImportExportService> _logger;

        public NavigationImportExportService(INavigationService navigationService,
            TokenProviderSettings tokenProviderSettings,
            ILogger<INavigationImportExportService> logger) : base(tokenProviderSettings)
        {
            this._navigationService = navigationService;
            this._tokenProviderSettings = tokenProviderSettings;
            this._logger = logger;
        }

        [DisableMultipleQueuedItemsFilter]
        public async Task ExportJsonNavigations(Guid applicationId, string rootPath, string filename, NavigationQueryModel queryModel)
        {
            // The fetch delegate receives the application id and query model and returns whatever
            // GetAllAsync yields for them.
            await this.HandleExportJsonFile<NavigationEntity, NavigationQueryModel>(
                applicationId,
                rootPath,
                filename,
                queryModel,
                async (x, qm) => await this._navigationService.GetAllAsync(x, qm)
            );
        }

        [DisableMultipleQueuedItemsFilter]
        public async Task ImportJsonNavigations(Guid applicationId, string filePath)
        {
            // Here the flag is true and a save callback is given, whereas DecryptJsonNavigations
            // passes false and null. SaveAsync gets a clone of the parsed data together with the
            // fakeActor value that the base supplies.
            await this.HandleImportJsonFile<IEnumerable<NavigationEntity>>(
                applicationId,
                filePath,
                true,
                async (x, data, fakeActor) => await this._navigationService.SaveAsync(x, data.Clone(), fakeActor)
            );
        }

        public virtual async Task<IEnumerable<NavigationEntity>> DecryptJsonNavigations(string filePath)
        {
            // Guid.Empty stands in for an application because nothing is saved, and the parsed
            // list is returned to the caller.
            return await this.HandleImportJsonFile<IEnumerable<NavigationEntity>>(
                Guid.Empty,
                filePath,
                false,
                null
            );
        }

        protected override void LogExportProgress<T>(int currentPage)
        {
            this._logger.LogInformation($"--- Export {nameof(NavigationEntity)} json getting page {currentPage}. ---");
        }
    }
}
