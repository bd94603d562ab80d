/*
 * An empty CSingleton subtype that Service.Add and Service.Get can host.
 */
namespace ObriTro
{
    public class TaskManager : CSingleton
    {
    }
}
