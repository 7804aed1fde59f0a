/*
 * Defines navigation import and export: writing navigations that match a query to a JSON file,
 * importing such a file, and reading one back as entities.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.Navigation;

namespace GALREVAN.WidgetMng.ImportExportBusiness
{
    public interface INavigationImportExportService
    {
        Task ExportJsonNavigations(Guid applicationId, string rootPath, string filename, NavigationQueryModel queryModel);
        Task ImportJsonNavigations(Guid applicationId, string filePath);
        Task<IEnumerable<NavigationEntity>> DecryptJsonNavigations(string filePath);
    }
}
