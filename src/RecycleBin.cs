using System;
using Microsoft.Xrm.Sdk;

namespace RecycleBinPlugin
{
    /// <summary>
    /// Records each deleted account, contact, opportunity or lead as an ma_recyclebin row holding
    /// only its type name and id.
    /// </summary>
    public class RecycleBin : IPlugin
    {
        public void Execute(IServiceProvider serviceProvider)
        {
            // Obtain the execution context from the service provider
            IPluginExecutionContext context = (IPluginExecutionContext)serviceProvider.GetService(typeof(IPluginExecutionContext));

            // Obtain the organization service reference
            IOrganizationServiceFactory serviceFactory = (IOrganizationServiceFactory)serviceProvider.GetService(typeof(IOrganizationServiceFactory));
            // Runs as the user who triggered the delete, so that user needs create rights on
            // ma_recyclebin or the create fails.
            IOrganizationService service = serviceFactory.CreateOrganizationService(context.UserId);

            // Check the context to see if this is a delete of an entity reference
            if (context.InputParameters.Contains("Target") && context.InputParameters["Target"] is EntityReference &&
                context.MessageName == "Delete")
            {
                try
                {
                    // Since Delete is a generic message used for multiple entities, 
                    // we check if the executor is an account, contact, opportunity or lead before doing anything
                    if ((context.PrimaryEntityName.ToLower().Equals("account")) ||
                        (context.PrimaryEntityName.ToLower().Equals("contact")) ||
                        (context.PrimaryEntityName.ToLower().Equals("opportunity")) ||
                        (context.PrimaryEntityName.ToLower().Equals("lead")))
                    {
                        // The id is stored as text, not as a lookup, so the row can still refer to
                        // the record after it is gone.
                        Entity recycleBinEntity = new Entity("ma_recyclebin");

                        //Set the value of the custom field for name of entity
                        recycleBinEntity["new_entitytype"] = context.PrimaryEntityName;

                        //Set the value of the custom field for guid on the deleted entity
                        recycleBinEntity["new_entityid"] = context.PrimaryEntityId.ToString();

                        //create the record in CRM
                        service.Create(recycleBinEntity);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown as the platform's plug-in exception so the caller
                    // sees the message, with the cause kept as the inner exception.
                    throw new InvalidPluginExecutionException("An error occurred in delete Create plug-in.", ex);
                }
            }
        }
    }
}
