/*
 * Declares the page content contract: export the page contents that match a query model to a named
 * file, import a file into an application, and read a file back as response models.
 */
using GALREVAN.WidgetMng.Models.PagesModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.WidgetMng.ImportExportBusiness.PageContents
{
    public interface IPageContentImportExportService
    {
        public Task ExportJsonPageContent(Guid applicationId, string rootPath, string filename, PageContentQueryModel queryModel);
        public Task ImportJsonPageContent(Guid applicationId, string filePath);
        public Task<IEnumerable<PageContentResponseModel>> DecryptJsonPageContent(string filePath);
    }
}
