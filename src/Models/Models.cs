/*
 * The query models add nothing to the inherited paging fields. A request carries no ApplicationId
 * or CreatedBy, because the service sets both on save, while a response returns every entity
 * field.
 */
using GALREVAN.Framework.Common;

namespace GALREVAN.WidgetMng.Models.Navigation
{
    public class NavigationQueryModel : BaseQueryModel
    {
    }
}

namespace GALREVAN.WidgetMng.Models
{
    public class LayoutQueryModel : BaseQueryModel
    {
    }

    public class LayoutRequestModel
    {
        public Guid Id { get; set; }
        public string? Name { get; set; }
        public string? Markup { get; set; }
    }

    public class LayoutResponseModel
    {
        public Guid Id { get; set; }
        public Guid ApplicationId { get; set; }
        public string? Name { get; set; }
        public string? Markup { get; set; }
        public string? CreatedBy { get; set; }
    }
}
