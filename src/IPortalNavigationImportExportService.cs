/*
 * Declares the navigation contract: export the navigations that match a query model for an
 * application to a named file under a root path, import a file into an application, and read a
 * file back as navigation entities.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.Navigation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
    public interface IPortalNavigationImportExportService
    {
        public Task ExportJsonNavigations(Guid applicationId, string rootPath, string filename, PortalNavigationQueryModel queryModel);
        public Task ImportJsonNavigations(Guid applicationId, string filePath);
        public Task<IEnumerable<PortalNavigationEntity>> DecryptJsonNavigations(string filePath);
    }
}
