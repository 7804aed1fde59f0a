/*
 * These are the stored row shapes: each row belongs to one ApplicationId, holds an Id that saves
 * keep unique within it, and gets CreatedBy from the saving actor.
 */
namespace GALREVAN.WidgetMng.Entities
{
    public class NavigationEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string? Name { get; set; }
        public string? Url { get; set; }
        public string? CreatedBy { get; set; }
    }

    public class LayoutEntity
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string? Name { get; set; }
        public string? Markup { get; set; }
        public string? CreatedBy { get; set; }
    }
}
