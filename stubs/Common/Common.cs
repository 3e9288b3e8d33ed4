// Stand-in for the maker's common library com.draromex.Common: only the two types the program
// uses.
namespace com.draromex.Common
{
    /// <summary>
    /// Takes the text a device class reports.
    /// </summary>
    public interface IDataHandler
    {
        void HandleData(string str);
    }

    /// <summary>
    /// The database a device class saves to; the program only stores the value.
    /// </summary>
    public enum enDataBase
    {
    }
}
