/*
 * Exports an application's layouts to a JSON file and imports them back. The inherited base
 * service handles the file, and this class supplies only the layout-specific steps as callbacks.
 * Export gives the base a query model and a callback that reads layouts through the layout
 * service. Import gives it a callback that maps the deserialized response models to request models
 * and saves them. Reading a file without saving goes through the same import helper with an empty
 * application id, the flag off and no callback.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GALREVAN.Framework.BackgroundProcesses.ImportExport;
using GALREVAN.Framework.Common;
using GALREVAN.Framework.Common.Configs;
using GALREVAN.Framework.Common.Extensions;
using GALREVAN.Framework.Hangfire;
using GALREVAN.WidgetMng.Business;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
    public interface ILayoutImportExportService
    {
        public Task ExportJsonLayouts(Guid applicationId, string rootPath, string filename, LayoutQueryModel queryModel);
        public Task ImportJsonLayouts(Guid applicationId, string filePath);
        public Task<IEnumerable<LayoutResponseModel>> DecryptJsonLayouts(string filePath);
    }

    public class LayoutImportExportService : BaseImportExportService, ILayoutImportExportService
    {
        private const string CachePrefix = "Layout-";
        private readonly ILayoutService _layoutService;
        private readonly TokenProviderSettings _tokenProviderSettings;
        private readonly ILogger<LayoutImportExportService> _logger;

        public LayoutImportExportService(ILayoutService layoutService, TokenProviderSettings tokenProviderSettings, IConfiguration configuration,
            ILogger<LayoutImportExportService> logger) : base(tokenProviderSettings, configuration)
        {
            _layoutService = layoutService;
            _tokenProviderSettings = tokenProviderSettings;
            _logger = logger;
        }

        [DisableMultipleQueuedItemsFilter]
        public virtual async Task ExportJsonLayouts(Guid applicationId, string rootPath, string filename, LayoutQueryModel queryModel)
        {
            // The callback passes both arguments it gets from the base service straight to the
            // layout service's GetAllAsync, so paging and file writing stay in the base.
            await HandleExportJsonFile(applicationId, rootPath, filename, queryModel,
                async (x, qm) =>
                {
                    return await _layoutService.GetAllAsync(x, qm);
                });
        }

        [DisableMultipleQueuedItemsFilter]
        public virtual async Task ImportJsonLayouts(Guid applicationId, string filePath)
        {
            // The flag is true here and false in DecryptJsonLayouts; the only other difference is
            // the save callback, which takes the actor value supplied by the base.
            await HandleImportJsonFile<IEnumerable<LayoutResponseModel>>(applicationId, filePath, true,
                async (x, data, fakeActor) =>
                {
                    // Select is deferred, so no layout is mapped until the sequence is enumerated.
                    var layoutRequests = data.Select(layout =>
                    {
                        // Each exported response model becomes a request model, because the shape
                        // that reads return differs from the one SaveAsync takes.
                        return AutoMapperUtils.AutoMap<LayoutResponseModel, LayoutRequestModel>(layout);
                    });

                    return await _layoutService.SaveAsync(x, layoutRequests.Clone(), fakeActor);
                });
        }

        public virtual async Task<IEnumerable<LayoutResponseModel>> DecryptJsonLayouts(string filePath)
        {
            // With no callback nothing is saved here; the result is the file's content as layout
            // response models.
            return await HandleImportJsonFile<IEnumerable<LayoutResponseModel>>(Guid.Empty, filePath, false);
        }

        protected override void LogExportProgress<T>(int currentPage)
        {
            // The message always names LayoutEntity, whatever type argument the base passes, and
            // reports only the page number it was given.
            _logger.LogInformation($"--- Export {typeof(LayoutEntity).Name} json getting page {currentPage}. ---");
        }
    }
}
