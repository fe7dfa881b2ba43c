/*
 * Contract for collecting list info for a web, given either an open SPWeb or its URL, together
 * with a migration date.
 */
using System;
using System.Collections.Generic;
using Microsoft.SharePoint;
using DALTEDOR.AB.Common.Entity;

namespace DALTEDOR.AB.Common.SP10.Migration.Service
{
    public interface IGetListInfo
    {
        List<ListInfo> Process(SPWeb web, DateTime migrateDate);

        List<ListInfo> Process(String WEB_URL, DateTime migrateDate);
    }
}
