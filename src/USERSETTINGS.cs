/*
 * Table and column names used to read a user's time-zone bias.
 */
namespace Alert_Product_Expires_Onchange
{
    class USERSETTINGS
    {
        internal const string ENTITYNAME = "usersettings";
        internal const string TIMEZONEBIAS = "timezonebias";
    }
}
