/*
 * Checks the user name and client IP, then writes one operation-log entry through
 * SysOperationLogDao.
 */
using System;
using Common;

public class WriteSysLogHelper
{
    public static void WriteSysLog(string userName,int menuid,int refid, string Ramark,string IP)
    {
        if(String.IsNullOrEmpty(userName))
        {throw new ArgumentException("登录超时,请重新登录！");}
        if (String.IsNullOrEmpty(IP))
        {
            throw new ArgumentException("非法登录");
        }
        // A failed write is logged and swallowed, unlike the empty-name and empty-IP checks, which
        // throw ArgumentException to the caller.
        try
            {
                using (Dao.SysOperationLogDao _SysOperationLogDao = new Dao.SysOperationLogDao())
                {
                    _SysOperationLogDao.AddLog(userName, menuid, refid,Ramark,IP);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("系统日志写入失败！：" + ex.Message);
            }
    }
}
