/*
 * Names the alert table and its expiry column for plugin lookups.
 */
namespace Alert_Product_Expires_Onchange
{
    static class AlertsAttributes
    {
        internal const string ENTITYNAME = "mtcalt_alert";
        internal const string EXPIRES = "mtcalt_expires";
    }
}
