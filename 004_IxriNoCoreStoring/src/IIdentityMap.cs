/*
 * Contract for a map that finds entity objects by key and adds new ones.
 */
namespace IxriNo.Core.Storing {
    public interface IIdentityMap {
        bool HasKey(object key);
        object Get(object key);
        object Add(object entity);
    }
}
