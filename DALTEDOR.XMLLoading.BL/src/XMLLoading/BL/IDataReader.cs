/*
 * Source of rows for one sync run, paired with the setting it reads.
 */
using System.Data;

namespace DALTEDOR.XMLLoading.BL
{
  public interface IDataReader
  {
      ListSyncSetting setting { get; set; }

      DataTable Read();

  }

}
