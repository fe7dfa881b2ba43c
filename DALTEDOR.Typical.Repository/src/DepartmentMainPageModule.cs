/*
 * Empty class with no members; the factory still creates one instance.
 */
namespace DALTEDOR.Typical.Repository
{
    public class DepartmentMainPageModule
    {
    }
}
