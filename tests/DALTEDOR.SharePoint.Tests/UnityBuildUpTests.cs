/*
 * Checks that a UnityFeatureReceiver subclass is built up when it is constructed, using the
 * container named in its UnityContainer attribute. The nested receiver registers the static policy
 * under a name in UnityConfiguration. Construction must inject that same instance for the named
 * dependency, resolve the manager by type, and expose the container UnityLocator returns for that
 * name.
 */
using DALTEDOR.Security;
using DALTEDOR.SharePoint.Unity;
using Microsoft.Practices.Unity;

namespace DALTEDOR.SharePoint.Tests
{
    public class UnityBuildUpTests
    {
        private const string ContainerName = "DALTEDOR.Tests.UnityContainer";
        private static readonly SecurityPolicy Policy = new SecurityPolicy();

        [UnityContainer(ContainerName)]
        private class SecurityFeatureReceiver : UnityFeatureReceiver
        {
            [Dependency("DALTEDOR.Tests.SecurityPolicy")]
            public SecurityPolicy SecurityPolicy { get; set; }

            [Dependency]
            public ElevatedPrivilegesSecurityManager ElevatedPrivilegesSecurityManager { get; set; }

            protected override void UnityConfiguration()
            {
                var container = new UnityContainerRegistration().EnsureUnityContainer(ContainerName);
                // The registration name must equal the one in the Dependency attribute above, or
                // the property cannot be resolved to this instance.
                container.RegisterInstance("DALTEDOR.Tests.SecurityPolicy", Policy);
            }
        }

        [Fact]
        public void ReceiverIsBuiltUpFromTheContainerNamedByItsAttribute()
        {
            var receiver = new SecurityFeatureReceiver();

            Assert.Same(UnityLocator.GetUnityContainer(ContainerName), receiver.UnityContainer);
            // Assert.Same proves the registered instance itself is injected, rather than a newly
            // built policy.
            Assert.Same(Policy, receiver.SecurityPolicy);
            Assert.NotNull(receiver.ElevatedPrivilegesSecurityManager);
        }
    }
}
