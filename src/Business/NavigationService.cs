/*
 * Keeps navigation entities in memory for many applications. A save stamps each given entity with
 * the application and actor and stores it, replacing any row with the same Id in that application.
 * Reads filter by application and return one page. Both methods lock the one list.
 */
using GALREVAN.Framework.Common;
using GALREVAN.WidgetMng.Entities;
using GALREVAN.WidgetMng.Models.Navigation;

namespace GALREVAN.WidgetMng.Business
{
    public interface INavigationService
    {
        Task<IEnumerable<NavigationEntity>> GetAllAsync(Guid applicationId, NavigationQueryModel queryModel);
        Task<bool> SaveAsync(Guid applicationId, IEnumerable<NavigationEntity> navigations, ActorModel actor);
    }

    // Keeps rows in memory; a save stamps them with the application and actor, replacing the same Id.
    public class NavigationService : INavigationService
    {
        /// <summary>
        /// Rows of all applications share this list, which is also the lock.
        /// </summary>
        private readonly List<NavigationEntity> _navigations = new();

        public Task<IEnumerable<NavigationEntity>> GetAllAsync(Guid applicationId, NavigationQueryModel queryModel)
        {
            lock (_navigations)
            {
                // The stored entities themselves are returned, not copies, so a caller who changes
                // one changes the store. ToList runs under the lock.
                return Task.FromResult<IEnumerable<NavigationEntity>>(_navigations.Where(x => x.ApplicationId == applicationId)
                    .Skip((queryModel.CurrentPage - 1) * queryModel.PageSize).Take(queryModel.PageSize).ToList());
            }
        }

        public Task<bool> SaveAsync(Guid applicationId, IEnumerable<NavigationEntity> navigations, ActorModel actor)
        {
            lock (_navigations)
            {
                foreach (var navigation in navigations)
                {
                    // The caller's own object is stamped and stored, not a copy.
                    navigation.ApplicationId = applicationId;
                    navigation.CreatedBy = actor.Name;
                    // Removing before adding keeps each Id once per application, so saving a row
                    // again replaces it.
                    _navigations.RemoveAll(x => x.ApplicationId == applicationId && x.Id == navigation.Id);
                    _navigations.Add(navigation);
                }
            }

            // The result is true on every path.
            return Task.FromResult(true);
        }
    }
}
