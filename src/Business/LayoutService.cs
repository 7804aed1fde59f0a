/*
 * Keeps layouts in memory for many applications and maps them with AutoMapper. On save, request
 * models are mapped to new entities, stamped with the application and actor, and stored so that
 * each Id appears once per application. Reads filter by application, page, and map to response
 * models. Both methods lock the one list, so concurrent calls don't interleave.
 */
using GALREVAN.Framework.Common;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models;

namespace GALREVAN.WidgetMng.Business
{
    public interface ILayoutService
    {
        Task<IEnumerable<LayoutResponseModel>> GetAllAsync(Guid applicationId, LayoutQueryModel queryModel);
        Task<bool> SaveAsync(Guid applicationId, IEnumerable<LayoutRequestModel> layouts, ActorModel actor);
    }

    // Keeps entities in memory, mapped to and from the models; saves as NavigationService does.
    public class LayoutService : ILayoutService
    {
        /// <summary>
        /// Holds every application's rows, told apart by ApplicationId; it is also the lock object.
        /// </summary>
        private readonly List<LayoutEntity> _layouts = new();

        public Task<IEnumerable<LayoutResponseModel>> GetAllAsync(Guid applicationId, LayoutQueryModel queryModel)
        {
            lock (_layouts)
            {
                // Skip drops (CurrentPage - 1) * PageSize rows, so page 2 of size 2 returns rows 3
                // and 4, and a page past the end returns an empty list. ToList runs inside the
                // lock, so the list is complete before another save can change it.
                return Task.FromResult<IEnumerable<LayoutResponseModel>>(_layouts.Where(x => x.ApplicationId == applicationId)
                    .Skip((queryModel.CurrentPage - 1) * queryModel.PageSize).Take(queryModel.PageSize)
                    .Select(AutoMapperUtils.AutoMap<LayoutEntity, LayoutResponseModel>).ToList());
            }
        }

        public Task<bool> SaveAsync(Guid applicationId, IEnumerable<LayoutRequestModel> layouts, ActorModel actor)
        {
            lock (_layouts)
            {
                // Each request is mapped to a new entity, so the caller's models are not changed.
                foreach (var layout in layouts.Select(AutoMapperUtils.AutoMap<LayoutRequestModel, LayoutEntity>))
                {
                    layout.ApplicationId = applicationId;
                    layout.CreatedBy = actor.Name;
                    // Removing before adding keeps Id unique within an application, while the same
                    // Id under another application stays; a replaced row moves to the end of the
                    // order.
                    _layouts.RemoveAll(x => x.ApplicationId == applicationId && x.Id == layout.Id);
                    _layouts.Add(layout);
                }
            }

            // The result is true on every path.
            return Task.FromResult(true);
        }
    }
}
