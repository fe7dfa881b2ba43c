/*
 * Supplies the list sync settings that are to be processed.
 */
namespace DALTEDOR.XMLLoading.BL
{
    public interface ISettingsReader
    {
        ListSyncSetting[] ReadSettings();
    }
}
