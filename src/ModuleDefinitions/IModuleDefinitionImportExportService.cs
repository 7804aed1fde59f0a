/*
 * Declares the module definition contract: export the definitions that match a query model for an
 * application to a named file under a root path, import a file into an application, and read a
 * file back as entities.
 */
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

#pragma warning disable IDE1006 // Naming Styles
namespace GALREVAN.WidgetMng.ImportExportBusiness.ModuleDefinitions
{
    public interface IModuleDefinitionImportExportService
    {
        public Task ExportJsonModuleDefinitions(Guid applicationId, string rootPath, string filename, ModuleDefinitionQueryModel queryModel);
        public Task ImportJsonModuleDefinitions(Guid applicationId, string filePath);
        public Task<IEnumerable<ModuleDefinitionEntity>> DecryptJsonModuleDefinitions(string filePath);
    }
}
