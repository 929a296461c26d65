/*
 * Empty abstract layer between DecodingBase and database decodings like ColumnDatabaseDecoding.
 */
namespace WPFComponents.DecodingTool.Logic.Decoding.Models
{
    public abstract class DatabaseDecodingBase : DecodingBase
    {
    }
}
