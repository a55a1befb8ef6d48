/*
 * Rejects saving a record whose expiry falls before the initiating user's current date. Execute
 * filters by message, reads the expiry from the target, loads the initiating user's time-zone bias
 * and shifts the expiry by it. ValidateExpireDate then shifts the current UTC time by the same
 * bias and throws if the expiry comes before midnight of that day. The exception cancels the save.
 */
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Client;
using Microsoft.Xrm.Sdk.Messages;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Workflow;
using System;
using System.Linq;

namespace Alert_Product_Expires_Onchange
{
    public class ExpiresOnChange : IPlugin
    {
        public void Execute(IServiceProvider serviceprovider)
        {
            IPluginExecutionContext context = (IPluginExecutionContext)serviceprovider.GetService(typeof(IPluginExecutionContext));
            IOrganizationServiceFactory factory = (IOrganizationServiceFactory)serviceprovider.GetService(typeof(IOrganizationServiceFactory));
            IOrganizationService service = factory.CreateOrganizationService(context.UserId);
            ITracingService trace = (ITracingService)serviceprovider.GetService(typeof(ITracingService));
            // Create matches any entity, because the entity check applies only to Update; the
            // message name is lowercased to match the constants.
            if (context.MessageName.ToLower() == MessageNames.CREATE || (context.MessageName.ToLower() == MessageNames.UPDATE && context.PrimaryEntityName == AlertsAttributes.ENTITYNAME))
            {

                if (context.InputParameters.Contains("Target") && context.InputParameters["Target"] is Entity)
                {
                    Entity Target = (Entity)context.InputParameters["Target"];

                    Entity usersettings = service.Retrieve(USERSETTINGS.ENTITYNAME, context.InitiatingUserId, new ColumnSet(USERSETTINGS.TIMEZONEBIAS));
                    int Timebias = Convert.ToInt32(usersettings[USERSETTINGS.TIMEZONEBIAS]);
                    // On Update the target carries only changed columns, so leaving the expiry
                    // untouched skips validation.
                    DateTime? ExpireDate = Target.Contains(AlertsAttributes.EXPIRES) ? Target.GetAttributeValue<DateTime?>(AlertsAttributes.EXPIRES) : null;
                    if (ExpireDate.HasValue)
                    {

                        // Example: a bias of -60 adds an hour, moving 23:30 to 00:30 of the next
                        // day.
                        ExpireDate = ExpireDate.Value.AddMinutes(-Timebias);
                        ValidateExpireDate(ExpireDate, trace, Timebias);
                    }

                }

            }

        }
        public static void ValidateExpireDate(DateTime? ExpireDate, ITracingService trace, int Timebias)

        {
            trace.Trace(DateTime.Now + ExpireDate.ToString());
            // The current time is shifted by the same bias, so both sides of the comparison use
            // the same offset.
            var userNow = DateTime.UtcNow.AddMinutes(-Timebias);
            trace.Trace(ExpireDate.ToString() + userNow.ToString());
            // The value is compared against midnight of the user's current date. Any time on
            // today's date therefore passes, and null never throws.
            if (ExpireDate != null && ExpireDate < userNow.Date)
            {
                throw new InvalidPluginExecutionException("You need to select today or Future date only");
            }
        }
    }
}
