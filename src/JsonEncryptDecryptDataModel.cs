/*
 * Holds one nullable string payload in a mutable model.
 */
namespace GALREVAN.WidgetMng.ImportExportBusiness
{
    public class JsonEncryptDecryptDataModel
    {
        /// <summary>
        /// Null until assigned; the setter accepts any value unchecked.
        /// </summary>
        public string? Data { get; set; }
    }
}
