/*
 * Feature receiver that installs the phones solution when the feature is activated. The Unity
 * container named in the attribute supplies PhonesSetup.
 */
using System;
using System.Runtime.InteropServices;
using Microsoft.Practices.Unity;
using Microsoft.SharePoint;
using Microsoft.SharePoint.Administration;
using DALTEDOR.Phones.BL;
using DALTEDOR.Phones.Initialization;
using DALTEDOR.Phones.Repository;
using DALTEDOR.Repository.Repository;
using DALTEDOR.SharePoint.Interoperation;
using DALTEDOR.SharePoint.Unity;

namespace DALTEDOR.Phones.Xml2SpLoader.Features.DALTEDOR.Typcal.Phones
{
    [Guid("38d72049-b751-410a-a3b6-d9d0f4ffcb30")]
    [UnityContainer("DALTEDOR.Phones.UnityContainer")]
    public class DALTEDORTypcalEventReceiver : PhonesFeatureReceiver
    {
        [Dependency]
        public PhonesSetup PhonesSetup { get; set; }

        public override void FeatureActivated(SPFeatureReceiverProperties properties)
        {
            // The feature's parent is cast with "as", so a parent that is not an SPWeb gives null,
            // and that null is passed to Install.
            SPWeb spWeb = properties.Feature.Parent as SPWeb;
            PhonesSetup.Install(spWeb);
        }

    }
}
