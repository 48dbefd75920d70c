/*
 * Holds one process-wide connection string in a freely settable static property.
 */
namespace NorraLin.Data
{
    public static class StringConnection
    {
        public static string ConnectionString { get; set; }
    }
}
