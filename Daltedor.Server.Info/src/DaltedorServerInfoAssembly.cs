/*
 * Declares an empty public class whose parameterless constructor holds no state and does nothing.
 */
namespace Daltedor.Server.Info
{
    public class DaltedorServerInfoAssembly
    {
        public DaltedorServerInfoAssembly()
        {

        }
    }
}
