/*
 * Items that can be refreshed with an arbitrary list of untyped arguments.
 */
namespace EvlaZo.DataStructure.Queue
{
    public interface IInsertAutoExecutionItem
    {
        void Update(params object[] parameters);
    }
}
