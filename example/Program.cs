// Example: the library used against the recurring-billing stand-in in stubs/. Start the stand-in,
// then: dotnet run --project example -- http://127.0.0.1:8085
using System;
using VelriDor;

namespace VelriDorExample
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            // Without an argument the client uses the local default address. The library appends
            // each method's path to this base URL.
            cVelriDor velridor = new cVelriDor { StatsURL = args.Length > 0 ? args[0] : "http://127.0.0.1:8085" };
            // The client and credentials of the stand-in's data file.
            string clientid = "2001", username = "demo", password = "demo";

            // Posting first lets the listings below include the newly created schedule.
            cPostRecurringRequest post = new cPostRecurringRequest("", username, clientid, password, "10", "7", "", "24.50", "12",
                "0127", "0929", "Y", "127.0.0.1", "M", "", "9", "INV-NEW", "new@example.com");
            Console.WriteLine("PostRecurring:" + Environment.NewLine + velridor.PostRecurring(post).Describe("  "));

            // Active "Y" asks for active schedules only. The same request object is reused below
            // with only Active changed, so every other filter stays as set here.
            cGetRecurringRequest list = new cGetRecurringRequest("", username, clientid, password, "", "", "", "Y", "", "");
            Console.WriteLine("GetRecurring, active:" + Environment.NewLine + velridor.GetRecurring(list).Describe("  "));
            // Per the service tests, ALL sends the request to the GetRecurringAll endpoint and
            // includes inactive schedules.
            list.Active = "ALL";
            cGetRecurringReply all = velridor.GetRecurring(list);
            Console.WriteLine("GetRecurring, ALL:" + Environment.NewLine + all.Describe("  "));

            // Reads the first schedule of the ALL listing back by its id. The client must have at
            // least one schedule, or the indexer throws.
            cGetSingleRecurringRecordRequest single = new cGetSingleRecurringRecordRequest(all.TbleRecurrings[0].RecurId, username, clientid, password, "");
            Console.WriteLine("GetSingleRecurringRecord:" + Environment.NewLine + velridor.GetSingleRecurringRecord(single).Describe("  "));

            // The sixth argument filters card charges by card id. The check request below filters
            // by check id in the same position.
            cGetRecurTransRequest cards = new cGetRecurTransRequest("", username, clientid, password, "", "201", "", "");
            Console.WriteLine("GetRecurTrans:" + Environment.NewLine + velridor.GetRecurTrans(cards).Describe("  "));

            cGetRecurCheckTransRequest checks = new cGetRecurCheckTransRequest("", username, clientid, password, "", "301", "", "");
            Console.WriteLine("GetRecurCheckTrans:" + Environment.NewLine + velridor.GetRecurCheckTrans(checks).Describe("  "));
        }
    }
}
