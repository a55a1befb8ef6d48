/*
 * Lowercase message names compared against the lowercased plugin message name.
 */
namespace Alert_Product_Expires_Onchange
{
    class MessageNames
    {
        internal const string CREATE = "create";
        internal const string UPDATE = "update";
    }
}
