/*
 * Contract for writing a collection of list info records to a named output file.
 */
using DALTEDOR.AB.Common.Entity;
using System;
using System.Collections.Generic;

namespace DALTEDOR.AB.Common.SP10.Migration.Service
{
    public interface IListInfoToXml
    {
        void Process(
            List<ListInfo> listInfoCollection
            , String outputFileName);
    }
}
