// The example host's part for receivers whose Unity container (DALTEDOR.SharePoint.Unity) is named by [UnityContainer]: DALTEDOR.SharePoint.Unity makes a missing
// container by convention over the loaded assemblies, and under Mono that scan throws as soon as a loaded assembly
// holds a type whose base is missing (the agreement workflow's WF3 activities: Mono's System.Workflow is empty), so
// the receiver would get no container. Its convention registrations map each class to itself, as a bare container
// does; the host registers that bare container under the name first, and the feature's configuration fills it.
using System;
using System.Linq;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;

namespace SharePointHost
{
    internal static class UnityContainers
    {
        internal static void Ensure(Type receiverType)
        {
            var attribute = receiverType.GetCustomAttributes(typeof(UnityContainerAttribute), true).Cast<UnityContainerAttribute>().FirstOrDefault();
            if (attribute != null) Ensure(attribute.Name);
        }

        internal static void Ensure(string name)
        {
            if (UnityLocator.GetUnityContainer(name) == null)
                UnityLocator.RegisterUnityContainer(new UnityContainer(), name);
        }
    }
}
