/*
 * Records deleted, updated and inserted counts for one data source's sync.
 */
using System;

namespace DALTEDOR.XMLLoading.BL
{
     public interface IHistoryWriter
    {
         void Write(String DataSourceName, int NumDeleteEntities, int NumUpdateEntities, int NumInsertEntities);
    }
}
