// Stands in for Dynamics 365: FakeXrmEasy's in-memory organization service and plug-in context
// run ExpiresOnChange as the host would when an alert is saved.
using System;
using System.Globalization;
using FakeXrmEasy.Abstractions.Enums;
using FakeXrmEasy.Middleware;
using FakeXrmEasy.Middleware.Crud;
using FakeXrmEasy.Plugins;
using Microsoft.Xrm.Sdk;

namespace Alert_Product_Expires_Onchange.Example
{
    public static class Program
    {
        /// <summary>
        /// Builds a new in-memory organization on every call, so no records carry over between
        /// saves. An InvalidPluginExecutionException raised by the plug-in reaches the caller.
        /// </summary>
        public static void Save(string message, string entity, int timezonebias, DateTime? expires)
        {
            var xrm = MiddlewareBuilder.New().AddCrud().UseCrud().SetLicense(FakeXrmEasyLicense.RPL_1_5).Build();
            var userId = Guid.NewGuid();
            // Keys the usersettings row by the id later set as InitiatingUserId, so the plug-in
            // finds this user's timezonebias.
            xrm.Initialize(new Entity("usersettings", userId) { ["timezonebias"] = timezonebias });
            var target = new Entity(entity);
            // A null expiry leaves the attribute off the target, like a save that never touches
            // the field.
            if (expires.HasValue) target["mtcalt_expires"] = expires.Value;
            var context = xrm.GetDefaultPluginContext();
            context.MessageName = message;
            context.PrimaryEntityName = entity;
            context.InitiatingUserId = userId;
            context.InputParameters["Target"] = target;
            xrm.ExecutePluginWith<ExpiresOnChange>(context);
        }

        public static void Main(string[] args)
        {
            // The optional fourth argument, when it has no offset, is read as UTC rather than
            // local time and returned with Kind Utc.
            DateTime? expires = args.Length > 3 ? DateTime.Parse(args[3], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal) : (DateTime?)null;
            try
            {
                // Arguments are message, entity logical name and bias in minutes.
                Save(args[0], args[1], int.Parse(args[2], CultureInfo.InvariantCulture), expires);
                Console.WriteLine("saved");
            }
            catch (InvalidPluginExecutionException e)
            {
                // Only plug-in refusals are printed; parse errors and missing arguments escape
                // Main.
                Console.WriteLine(e.Message);
            }
        }
    }
}
