/*
 * Lets a type hand out the DataConnectionOCS it holds.
 */
using FirebirdSql.Data.FirebirdClient;

namespace MIVENIX
{
    public interface DataConnectedOCSInterface
    {
        DataConnectionOCS getDataConnection();
    }
}
