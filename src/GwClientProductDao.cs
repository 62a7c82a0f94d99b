/*
 * Inserts client-to-product links into GW_Client_Product through a shared instance that is created
 * lazily, on first access.
 */
using Common;
using Model;
using Oracle.DataAccess.Client;

namespace Dao
{
    public class GwClientProductDao
    {
        private static GwClientProductDao _instance;
        /// <summary>
        /// The first read creates the instance, and every later read returns that same object.
        /// </summary>
        public static GwClientProductDao Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GwClientProductDao();
                }
                return _instance;
            }
        }
        /// <summary>
        /// The row id comes from gcp.Id, not a sequence, so the caller supplies it. Returns true
        /// when a row is inserted.
        /// </summary>
        public bool Add(GwClientProduct gcp)
        {
            return OracleHelper.ExecuteSql("insert into GW_Client_Product(id,client_id,product_id) values(:id,:client_id,:product_id)",
            OracleHelper.Connection,
            new OracleParameter(":id", gcp.Id),
            new OracleParameter(":client_id", gcp.ClientId),
            new OracleParameter(":product_id", gcp.ProductId)) > 0;
        }

    }
}
