/*
 * Contract for business objects: insert, update, delete, single-row and schema operations, DataSet
 * queries, and validation with optional reason.
 */
namespace CommLibrary
{
    public interface IBusinessObject
    {
        int DoInsert();
        int DoUpdate();
        int DoDelete();
        int DoSelectOne();

        int DoUpdateSchema();
        int DoSelect(ref System.Data.DataSet ds);
        System.Data.DataSet DoSelect();

        bool IsValid(out string invalidReason);
        bool IsValid();
    }
}
