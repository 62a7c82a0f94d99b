/*
 * Runs GwOpDao end to end. For ids 101 and 102 it deletes any row and adds a fresh channel, then
 * reads channel 101 back. It then prints the count and one page that LoadInfoList gives for the
 * filter "channel".
 */
using System;
using System.Collections.Generic;
using Dao;
using Model;

// Stores two operator channels through GwOpDao, reads one back and prints a page of channels.
class Program
{
    static void Main()
    {
        GwOpDao dao = new GwOpDao();
        foreach (int id in new[] { 101, 102 })
        {
            // Deleting first means each run adds a fresh row for the id instead of meeting one
            // left by an earlier run.
            dao.Delete(id);
            dao.Add(new GwOp { OpID = id, OpName = "channel " + id, AccessCode = "1069" + id, ServerIp = "127.0.0.1", ServerPort = 7890, LocalPort = 9000 + id, SpID = "SP" + id, MsgFormat = 8 });
        }
        GwOp op = dao.GetOP(101);
        Console.WriteLine("read back: {0} {1} {2}", op.OpID, op.OpName, op.AccessCode);
        int count;
        List<GwOp> page = dao.LoadInfoList("", "channel", "", out count, 10, 1);
        Console.WriteLine("{0} channels named like 'channel':", count);
        foreach (GwOp o in page)
            Console.WriteLine("  {0} {1} {2}:{3}", o.OpID, o.OpName, o.ServerIp, o.ServerPort);
    }
}
