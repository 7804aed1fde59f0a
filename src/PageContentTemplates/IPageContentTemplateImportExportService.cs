/*
 * Declares the page content template contract: export the templates that match a query model to a
 * named file under a root path, import a file into an application, and read a file back as
 * response models.
 */
using GALREVAN.WidgetMng.Models.PagesModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.WidgetMng.ImportExportBusiness.PageContentTemplates
{
    public interface IPageContentTemplateImportExportService
    {
        public Task ExportJsonPageContentTemplate(Guid applicationId, string rootPath, string filename, PageContentTemplateQueryModel queryModel);
        public Task ImportJsonPageContentTemplate(Guid applicationId, string filePath);
        public Task<IEnumerable<PageContentTemplateResponseModel>> DecryptJsonPageContentTemplate(string filePath);
    }
}
