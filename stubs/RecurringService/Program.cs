// A plain stand-in for the recurring-billing web service that cVelriDor posts to. The real
// service can't be had here, so this one runs on this machine, on 127.0.0.1 only, and answers the
// six methods the library calls from schedules and charges held in memory. They are loaded at
// start from a data file (default: data.xml beside this program) and nothing is written back.
//
// Left out: the credentials are only checked for being blank, and no card or check is ever
// charged. The date filters (startrecurdate, endrecurdate, expdatestart, expdateend, datetime)
// are not applied, nor is siteid to charges. The form value is read as the library sends it,
// without form decoding.
//
// Start: dotnet run --project stubs/RecurringService -- <port> [data file]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace RecurringService
{
    public class cRecurringService
    {
        static readonly string[] ScheduleFields = { "recurid", "clientid", "siteid", "priceid", "ticket", "rebillamt", "cardnumber", "expdate", "firstname", "lastname", "clientip", "rebillcycle", "rebillmonth", "rebillday", "rebillcount", "amtcharged", "active", "invoice", "lastbillingdate", "lastrecurdate", "cardid", "amountowed", "nextbillingdate", "attempts", "deactivatereason", "expiredate", "lastresult", "numofpayments", "startmmyy", "setupdate", "checkid", "email", "CouponBalance" };
        static readonly string[] CardChargeFields = { "recurid", "id", "transtype", "firstname", "lastname", "amount", "date", "approved", "cardid", "ClientTransRef", "authcode", "proc_response" };
        static readonly string[] CheckChargeFields = CardChargeFields.Select(n => n == "cardid" ? "checkid" : n).ToArray();
        static readonly string[] Credentials = { "username", "clientid", "password" };
        const string Prefix = "/recurring/recurring.asmx/";
        static readonly string[] Methods = { "GetRecurring", "GetRecurringAll", "GetSingleRecurringRecord", "GetRecurTrans", "GetRecurCheckTrans", "PostRecurring" };

        List<Dictionary<string, string>> Schedules;
        List<Dictionary<string, string>> CardCharges;
        List<Dictionary<string, string>> CheckCharges;
        HttpListener listener;

        /// <summary>
        /// Reads the tblRecurring and tblRecurTrans elements of the data file. A charge with a
        /// cardid is a card charge, one with a checkid a check charge.
        /// </summary>
        public cRecurringService(string dataFile)
        {
            XElement data = XElement.Load(dataFile);
            Schedules = data.Elements("tblRecurring").Select(Fields).ToList();
            List<Dictionary<string, string>> charges = data.Elements("tblRecurTrans").Select(Fields).ToList();
            CardCharges = charges.Where(c => c.ContainsKey("cardid")).ToList();
            CheckCharges = charges.Where(c => c.ContainsKey("checkid")).ToList();
        }

        static Dictionary<string, string> Fields(XElement e)
        {
            return e.Elements().ToDictionary(f => f.Name.LocalName, f => f.Value.Trim(), StringComparer.OrdinalIgnoreCase);
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        // One request at a time, so the lists need no locking.
        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                string path = context.Request.Url.AbsolutePath;
                string method = Methods.FirstOrDefault(m => string.Equals(Prefix + m, path, StringComparison.OrdinalIgnoreCase));
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string reply;
                if (method == null || context.Request.HttpMethod != "POST")
                {
                    context.Response.StatusCode = 404;
                    reply = "No such method: " + path;
                }
                else
                {
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    reply = Answer(method, body, context.Request.Url.ToString());
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// The body is one form field whose value is the request element.
        /// </summary>
        string Answer(string method, string body, string url)
        {
            XElement request;
            try { request = XElement.Parse(body.Substring(body.IndexOf('=') + 1)); }
            catch (Exception) { return Reply("Error", "2", "The request is not well-formed XML", url, ""); }
            Func<string, string> field = n => ((string)request.Element(n) ?? "").Trim();

            string missing = string.Join(", ", Credentials.Where(n => field(n) == ""));
            if (missing != "")
                return Reply("Error", "2", "Missing " + missing, url, "");

            List<Dictionary<string, string>> mine = Schedules.Where(s => Get(s, "clientid") == field("clientid")).ToList();
            List<Dictionary<string, string>> found;
            switch (method)
            {
                case "GetRecurring":
                case "GetRecurringAll":
                    found = mine.Where(s => Number(Get(s, "recurid")) >= Number(field("startrecurid"))
                        && Matches(s, "siteid", field("siteid"))
                        && Get(s, "cardnumber").StartsWith(field("first4digits"))
                        && Matches(s, "rebillday", field("rebillday"))
                        && (method == "GetRecurringAll" || Matches(s, "active", field("active"))))
                        .OrderBy(s => Number(Get(s, "recurid"))).ToList();
                    int max;
                    if (!int.TryParse(field("maxrecords"), out max)) max = found.Count;
                    return Reply("Success", found.Count.ToString(), found.Count + " schedules found", url,
                        string.Concat(found.Take(max).Select(s => Record("tblRecurring", ScheduleFields, s))));

                case "GetSingleRecurringRecord":
                    found = mine.Where(s => Get(s, "recurid") == field("startrecurid")).ToList();
                    return Reply("Success", found.Count.ToString(), found.Count + " schedules found", url,
                        string.Concat(found.Select(s => Record("tblRecurring", ScheduleFields, s))));

                case "GetRecurTrans":
                    return Charges(CardCharges, CardChargeFields, "cardid", mine, field, url);

                case "GetRecurCheckTrans":
                    return Charges(CheckCharges, CheckChargeFields, "checkid", mine, field, url);

                default:
                    return Post(request, mine, field("recurid"), url);
            }
        }

        string Charges(List<Dictionary<string, string>> charges, string[] fields, string idField, List<Dictionary<string, string>> mine, Func<string, string> field, string url)
        {
            List<Dictionary<string, string>> found = charges.Where(c => mine.Any(s => Get(s, "recurid") == Get(c, "recurid"))
                    && Number(Get(c, "id")) >= Number(field("startgateid"))
                    && Matches(c, idField, field(idField))
                    && Matches(c, "approved", field("approved")))
                .OrderBy(c => Number(Get(c, "id"))).ToList();
            return Reply("Success", found.Count.ToString(), found.Count + " charges found", url,
                string.Concat(found.Select(c => Record("tblRecurTrans", fields, c))));
        }

        /// <summary>
        /// A blank recurid creates a schedule with the next recurid; a given one must be one of the
        /// client's. Posted fields that are not blank are stored, startmonthyear as startmmyy.
        /// </summary>
        string Post(XElement request, List<Dictionary<string, string>> mine, string recurid, string url)
        {
            Dictionary<string, string> schedule;
            if (recurid == "")
            {
                schedule = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                schedule["recurid"] = (Schedules.Select(s => Number(Get(s, "recurid"))).DefaultIfEmpty(0).Max() + 1).ToString();
                schedule["clientid"] = request.Element("clientid").Value.Trim();
                Schedules.Add(schedule);
            }
            else
            {
                schedule = mine.FirstOrDefault(s => Get(s, "recurid") == recurid);
                if (schedule == null)
                    return Reply("Error", "2", "No schedule " + recurid + " for this client", url, "");
            }
            foreach (XElement e in request.Elements())
            {
                string name = e.Name.LocalName;
                if (name != "recurid" && !Credentials.Contains(name) && e.Value.Trim() != "")
                    schedule[name == "startmonthyear" ? "startmmyy" : name] = e.Value.Trim();
            }
            return Reply("Success", "0", "Recurring record " + schedule["recurid"] + " saved", url, "");
        }

        static string Get(Dictionary<string, string> record, string name)
        {
            string value;
            return record.TryGetValue(name, out value) ? value : "";
        }

        static bool Matches(Dictionary<string, string> record, string name, string wanted)
        {
            return wanted == "" || string.Equals(Get(record, name), wanted, StringComparison.OrdinalIgnoreCase);
        }

        static long Number(string s)
        {
            long n;
            return long.TryParse(s, out n) ? n : 0;
        }

        // Like the library's Utility.xml with encode on: the inner text is escaped once.
        static string Xml(string tag, string inner)
        {
            return "<" + tag + ">" + SecurityElement.Escape(inner) + "</" + tag + ">";
        }

        static string Record(string tag, string[] fields, Dictionary<string, string> record)
        {
            return Xml(tag, string.Concat(fields.Select(n => Xml(n, Get(record, n)))));
        }

        static string Reply(string response, string code, string description, string url, string datablock)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><reply>" + Xml("response", response) + Xml("responsecode", code)
                + Xml("description", description) + Xml("responseurl", url) + "<datablock>" + datablock + "</datablock></reply>";
        }

        public static void Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/RecurringService -- <port> [data file]");
                Environment.Exit(2);
                return;
            }
            string dataFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "data.xml");
            new cRecurringService(dataFile).Start(port);
            Console.WriteLine("Recurring-billing stand-in on http://127.0.0.1:" + port + "/ with " + dataFile);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
