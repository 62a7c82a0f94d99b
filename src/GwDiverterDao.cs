/*
 * Reads and writes diverters in GW_DIVERTER and their child rules in GW_DIVERTER_ITEM through the
 * shared OracleHelper connection. The load methods run a query, fill one entity per row through
 * ReadInfo or ReadInfoItem, and on a failure log it and return what they have instead of throwing.
 * UpdateInfo saves a diverter together with its full item set as one batch handed to
 * ExecuteSqlTran, while AddNew and Delete touch only the parent table. The class has no fields, so
 * its methods can be called in any order on any instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Common;
using Oracle.DataAccess.Client;
namespace Dao
{
    public class GwDiverterDao : IDisposable
    {
        /// <summary>
        /// Returns every diverter with the highest DIVERTER_ID first, or an empty list when the
        /// table is empty.
        /// </summary>
        public List<GwDiverter> LoadList()
        {
            List<GwDiverter> Diverters = new List<GwDiverter>();
            string GetSql = "select * from GW_Diverter order by Diverter_id desc ";
            try
            {
                using (OracleDataReader reader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection))
                {
                    while (reader.Read())
                    {
                        GwDiverter diverter = new GwDiverter();
                        
                        if (ReadInfo(reader,diverter))
                        Diverters.Add(diverter);
                    }
                }
            }
            catch (Exception ex)
            {
	            LogHelper.Error(ex);
            
                return Diverters;
            }

            return Diverters;
        }

        /// <summary>
        /// Loads the items of one diverter in the order the database returns them, since the query
        /// has no ORDER BY; an unknown ID yields an empty list.
        /// </summary>
        public List<GwDiverterItem> LoadItemList(string diverterID) {
            List<GwDiverterItem> diverterItems = new List<GwDiverterItem>() ;
            string GetSql = "select * from GW_DIVERTER_ITEM WHERE DIVERTER_ID=:DIVERTER_ID";
            try
            {
                using (OracleDataReader reader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection, new OracleParameter(":DIVERTER_ID", diverterID)))
                {
                    while (reader.Read())
                    {
                        GwDiverterItem item = new GwDiverterItem();                        
                        if (ReadInfoItem(reader, item))
                        diverterItems.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            
                return diverterItems ;
            }


            return diverterItems;
        }

        /// <summary>
        /// Missing columns or NULL values fall back to 0, an empty string or the minimum date through
        /// the wrapper. It always returns true, so every row read is kept.
        /// </summary>
        private bool ReadInfo(OracleDataReader reader, GwDiverter diverter)
        {
            OracleReaderWrapper readerW = new OracleReaderWrapper(reader);
            diverter.DiverterID = readerW.GetInt("DIVERTER_ID",0);
            diverter.DiverterName = readerW.GetString("DIVERTER_NAME",string.Empty);
            diverter.Content = readerW.GetString("CONTENT","");
            diverter.CreateTime = readerW.GetDateTime("CREATE_TIME");
            return true;
        }
        /// <summary>
        /// DMODE maps to Mode and each carrier has its own operator ID, extension number and
        /// extension parameters. ITEM_ID and DIVERTER_ID are not copied into the item, and the
        /// method always returns true.
        /// </summary>
        private bool ReadInfoItem(OracleDataReader reader, GwDiverterItem diverterItem)
        {
            OracleReaderWrapper readerW = new OracleReaderWrapper(reader);
            diverterItem.Mode = readerW.GetInt("DMODE",0);
            diverterItem.Keywords = readerW.GetString("KEYWORDS", string.Empty);
            diverterItem.SmMaxLength = readerW.GetInt("SM_MAX_LENGTH",0);
            diverterItem.SmMinLength = readerW.GetInt("SM_MIN_LENGTH",0);
            diverterItem.Segments = readerW.GetString("SEGMENTS", string.Empty);
            diverterItem.ExtNoMode = readerW.GetString("EXTNO_MODE", string.Empty);
            diverterItem.Province = readerW.GetString("PROVINCE", string.Empty);
            diverterItem.CMOPID = readerW.GetInt("CM_OP_ID",0);
            diverterItem.CUOPID = readerW.GetInt("CU_OP_ID", 0);
            diverterItem.CTOPID = readerW.GetInt("CT_OP_ID", 0);
            diverterItem.CMExtNo = readerW.GetString("CM_EXT_NO","");
            diverterItem.CUExtNo = readerW.GetString("CU_EXT_NO", "");
            diverterItem.CTExtNo = readerW.GetString("CT_EXT_NO", "");
            diverterItem.CMExtParams = readerW.GetString("CM_EXT_PARAMS","");
            diverterItem.CTExtParams = readerW.GetString("CT_EXT_PARAMS", "");
            diverterItem.CUExtParams = readerW.GetString("CU_EXT_PARAMS", "");
            return true;
        }
  
        /// <summary>
        /// The class owns no connection or reader, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
        /// <summary>
        /// Returns the first matching row, or null when none matches. A query error is logged and
        /// also gives null, so callers cannot tell a missing diverter from a failed read.
        /// </summary>
        public GwDiverter GetEntity(string diverterID)
        {
            string GetSql = "select * from GW_Diverter WHERE DIVERTER_ID=:DIVERTER_ID";
            try
            {
                using (OracleDataReader reader = OracleHelper.ExecuteReader(GetSql, OracleHelper.Connection, new OracleParameter(":DIVERTER_ID", diverterID)))
                {
                    while (reader.Read())
                    {
                        GwDiverter diverter = new GwDiverter();

                        if (ReadInfo(reader, diverter))
                            return diverter;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);

                return null; 
            }


            return null;
        }

        /// <summary>
        /// Reports whether another diverter already uses this name; the diverter's own row is
        /// excluded by ID. For example, with only row 5 named "A", Exists(5, "A") counts 0 and
        /// returns false, while Exists(7, "A") counts 1 and returns true. Unlike the load methods,
        /// this catches no exceptions.
        /// </summary>
        public bool Exists(int diverterID, string diverterName)
        {
            string GetSql = "SELECT COUNT(*) FROM GW_DIVERTER WHERE DIVERTER_ID<>:DIVERTER_ID AND DIVERTER_NAME=:DIVERTER_NAME";
            return Convert.ToInt32(OracleHelper.ExecuteScalar(GetSql, OracleHelper.Connection, new OracleParameter(":DIVERTER_ID", diverterID), new OracleParameter(":DIVERTER_NAME", diverterName))) > 0;
        }

        /// <summary>
        /// Saves a diverter and replaces all of its items. Statements are queued in the order they
        /// must run: the parent insert or update, then the delete of old items, then one insert per
        /// item. The list then goes to ExecuteSqlTran as one batch. The method returns true once
        /// that call returns and does not read any result from it.
        /// </summary>
        public bool UpdateInfo(GwDiverter diverter, List<GwDiverterItem> items)
        {
            List<KeyValuePair<string, OracleParameter[]>> sqlList = new List<KeyValuePair<string, OracleParameter[]>>();

            // An ID of 0 marks a new diverter. The next sequence value is fetched here, before the
            // batch runs, and written back into the passed object so the item inserts and the
            // caller both see the new ID.
            if (diverter.DiverterID == 0)
            {
                diverter.DiverterID = Convert.ToInt32(OracleHelper.ExecuteScalar("SELECT GW_DIVERTER_SEQ.NEXTVAL FROM DUAL", OracleHelper.Connection));
                string AddSql1 = " INSERT INTO GW_DIVERTER(DIVERTER_ID,DIVERTER_NAME,CONTENT,CREATE_TIME) VALUES(:DIVERTER_ID,:DIVERTER_NAME,:CONTENT,SYSDATE)";
                OracleParameter[] AddSqlParam1 = new OracleParameter[]
                {
                    new OracleParameter(":DIVERTER_ID", diverter.DiverterID),
                    new OracleParameter(":DIVERTER_NAME", diverter.DiverterName),
                    new OracleParameter(":CONTENT", diverter.Content),
                };
                sqlList.Add(new KeyValuePair<string, OracleParameter[]>(AddSql1, AddSqlParam1)); 
              
            }
            else 
            {
                string UpdateSql = "UPDATE GW_DIVERTER SET DIVERTER_NAME=:DIVERTER_NAME,CONTENT=:CONTENT WHERE DIVERTER_ID=:DIVERTER_ID";
                OracleParameter[] UpdateParams = new OracleParameter[]
                {
                    new OracleParameter(":DIVERTER_NAME", diverter.DiverterName),
                    new OracleParameter(":CONTENT", diverter.Content),
                    new OracleParameter(":DIVERTER_ID", diverter.DiverterID),
                };
                sqlList.Add(new KeyValuePair<string, OracleParameter[]>(UpdateSql, UpdateParams)); 
              
            }
            // Every existing item is removed and the list is inserted again, so an empty list
            // clears all items of the diverter.
            string DelSql = "DELETE FROM GW_DIVERTER_ITEM WHERE DIVERTER_ID=:DIVERTER_ID";
            OracleParameter[] DelSqlParam = new OracleParameter[]
            {
                new OracleParameter(":DIVERTER_ID",diverter.DiverterID)
            };
            sqlList.Add(new KeyValuePair<string,OracleParameter[]>(DelSql,DelSqlParam));

            // Each item gets a new ITEM_ID from GW_DIVERTER_ITEM_ID_SEQ, so item IDs change on
            // every save.
            string AddSql = "INSERT INTO GW_DIVERTER_ITEM(ITEM_ID, DIVERTER_ID, CM_OP_ID, CU_OP_ID, CT_OP_ID, CM_EXT_NO, CU_EXT_NO, CT_EXT_NO, CM_EXT_PARAMS, CU_EXT_PARAMS, CT_EXT_PARAMS, DMODE, SM_MAX_LENGTH, SM_MIN_LENGTH, SEGMENTS, KEYWORDS,PROVINCE,EXTNO_MODE) VALUES(GW_DIVERTER_ITEM_ID_SEQ.NEXTVAL, :DIVERTER_ID, :CM_OP_ID, :CU_OP_ID, :CT_OP_ID, :CM_EXT_NO, :CU_EXT_NO, :CT_EXT_NO, :CM_EXT_PARAMS, :CU_EXT_PARAMS, :CT_EXT_PARAMS, :DMODE, :SM_MAX_LENGTH, :SM_MIN_LENGTH, :SEGMENTS, :KEYWORDS,:PROVINCE,:EXTNO_MODE)";
            foreach (GwDiverterItem item in items)
            {       
                OracleParameter[] AddSqlParams = new OracleParameter[]
                     {
		                new OracleParameter(":DIVERTER_ID", diverter.DiverterID),
                        new OracleParameter(":CM_OP_ID", item.CMOPID),
                        new OracleParameter(":CU_OP_ID", item.CUOPID),
		                new OracleParameter(":CT_OP_ID", item.CTOPID),
		                new OracleParameter(":CM_EXT_NO", item.CMExtNo),
		                new OracleParameter(":CU_EXT_NO", item.CUExtNo),
		                new OracleParameter(":CT_EXT_NO", item.CTExtNo),
		                new OracleParameter(":CM_EXT_PARAMS", item.CMExtParams),
		                new OracleParameter(":CU_EXT_PARAMS", item.CUExtParams),
		                new OracleParameter(":CT_EXT_PARAMS", item.CTExtParams),
                        new OracleParameter(":DMODE", item.Mode),
		                new OracleParameter(":SM_MIN_LENGTH", item.SmMinLength),
		                new OracleParameter(":SM_MAX_LENGTH", item.SmMaxLength),
                        new OracleParameter(":SEGMENTS", item.Segments),
		                new OracleParameter(":KEYWORDS", item.Keywords),
                        new OracleParameter(":PROVINCE", item.Province),
		                new OracleParameter(":EXTNO_MODE", item.ExtNoMode)                
                        
                     };
                sqlList.Add(new KeyValuePair<string,OracleParameter[]>(AddSql,AddSqlParams)); 
               
            }
            OracleHelper.ExecuteSqlTran(sqlList, OracleHelper.Connection);
            return true;
        }

        /// <summary>
        /// Inserts a diverter whose ID comes from the sequence inside the SQL. The new ID is not
        /// returned and diverter.DiverterID is left as it was. CREATE_TIME is not set here, unlike
        /// the insert in UpdateInfo.
        /// </summary>
        public bool AddNew(GwDiverter diverter)
        {
            string AddSql = "INSERT INTO GW_DIVERTER(DIVERTER_NAME,CONTENT,DIVERTER_ID) VALUES(:DIVERTER_NAME,:CONTENT,GW_DIVERTER_SEQ.NEXTVAL)";

            return OracleHelper.ExecuteSql(AddSql, OracleHelper.Connection,
            new OracleParameter(":DIVERTER_NAME", diverter.DiverterName),
            new OracleParameter(":CONTENT", diverter.Content)) > 0;
        }

        /// <summary>
        /// Removes only the GW_DIVERTER row and returns false when no row had that ID; items are
        /// not deleted by this statement.
        /// </summary>
        public bool Delete(string diverterID)
        {
            string DelSql = "DELETE FROM GW_DIVERTER WHERE DIVERTER_ID=:DIVERTER_ID";
            return OracleHelper.ExecuteSql(DelSql, OracleHelper.Connection,
            new OracleParameter(":DIVERTER_ID", diverterID)) > 0;
        }  

    }
}
