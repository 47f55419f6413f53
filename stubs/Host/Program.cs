// Stand-in for Dynamics 365: does the platform's part for one message and runs the RecycleBin plug-in on it.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Microsoft.Xrm.Sdk;
using Moq;
using RecycleBinPlugin;

namespace RecycleBinHost
{
    public class Program
    {
        public static List<Entity> Run(string messageName, EntityReference target, IOrganizationService service = null)
        {
            List<Entity> created = new List<Entity>();
            if (service == null)
            {
                Mock<IOrganizationService> organization = new Mock<IOrganizationService>();
                organization.Setup(s => s.Create(It.IsAny<Entity>())).Callback<Entity>(created.Add);
                service = organization.Object;
            }
            // Only the message, the primary entity name and id, and Target are set here; Dynamics
            // 365 also supplies the calling user, depth and stage, which stay at their defaults in
            // this stub.
            RemoteExecutionContext context = new RemoteExecutionContext { MessageName = messageName, PrimaryEntityName = target.LogicalName, PrimaryEntityId = target.Id };
            context.InputParameters["Target"] = target;

            ServiceContainer provider = new ServiceContainer();
            provider.AddService(typeof(IPluginExecutionContext), context);
            provider.AddService(typeof(IOrganizationServiceFactory), Mock.Of<IOrganizationServiceFactory>(f => f.CreateOrganizationService(It.IsAny<Guid?>()) == service));
            new RecycleBin().Execute(provider);
            return created;
        }

        public static void Main(string[] args)
        {
            foreach (string arg in args)
            {
                string[] parts = arg.Split(':');
                foreach (Entity entity in Run("Delete", new EntityReference(parts[0], new Guid(parts[1]))))
                {
                    Console.WriteLine("{0}: {1} {2}", entity.LogicalName, entity["new_entitytype"], entity["new_entityid"]);
                }
            }
        }
    }
}
