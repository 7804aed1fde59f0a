// A replacement for the maker's framework (GALREVAN.Framework.Hangfire), written from its callers on Hangfire.Core.
using Hangfire.Client;
using Hangfire.Common;
using Hangfire.Server;

namespace GALREVAN.Framework.Hangfire
{
    // Refuses a job while the same one (type, method, arguments) is queued, until it has been performed.
    public class DisableMultipleQueuedItemsFilter : JobFilterAttribute, IClientFilter, IServerFilter
    {
        public void OnCreating(CreatingContext context)
        {
            var key = Key(context.Job);
            using (context.Connection.AcquireDistributedLock(key, TimeSpan.FromSeconds(10)))
            {
                context.Canceled = context.Connection.GetAllEntriesFromHash(key) != null;
                if (!context.Canceled)
                {
                    using var transaction = context.Connection.CreateWriteTransaction();
                    transaction.SetRangeInHash(key, [new("queued", "1")]);
                    transaction.Commit();
                }
            }
        }

        public void OnCreated(CreatedContext context)
        {
        }

        // The key is taken before the job runs: a job may change its arguments (the paging fields).
        public void OnPerforming(PerformingContext context) => context.Items[nameof(DisableMultipleQueuedItemsFilter)] = Key(context.BackgroundJob.Job);

        public void OnPerformed(PerformedContext context)
        {
            using var transaction = context.Connection.CreateWriteTransaction();
            transaction.RemoveHash((string)context.Items[nameof(DisableMultipleQueuedItemsFilter)]);
            transaction.Commit();
        }

        private static string Key(Job job) => $"queued:{job.Type.FullName}.{job.Method.Name}:{SerializationHelper.Serialize(job.Args)}";
    }
}
