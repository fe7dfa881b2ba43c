/*
 * Base feature receiver for the agreement features, whose Unity configuration step calls
 * AgreementUnityConfiguration.EnsureConfigured.
 */
using Microsoft.SharePoint;
using DALTEDOR.Agreement.Initialization;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Agreement
{
    public class AgreementFeatureReceiver : UnityFeatureReceiver
    {
        protected override void UnityConfiguration()
        {
            AgreementUnityConfiguration.EnsureConfigured();
        }
    }
}
