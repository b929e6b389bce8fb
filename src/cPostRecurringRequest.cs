/*
 * Carries every value needed to post a recurring billing record, from credentials and price to
 * rebill schedule, invoice, email and rebill count, all held as strings. Serialize writes the
 * nineteen fields as child elements of a request element after the "XMLRecurPost=" prefix.
 * Deserialize reads each field back by element name after Clear resets everything to empty. No
 * value is parsed or checked, so amounts, dates and flags travel exactly as the caller gives them.
 */
namespace VelriDor
{
    public class cPostRecurringRequest {
        public string RecurID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";
        public string PriceID = "";
        public string Ticket = "";
        /// <summary>
        /// RebillAmt, NumOfPayments and RebillCount are plain strings, so the caller decides their
        /// number format, for example "9.95" versus "9,95".
        /// </summary>
        public string RebillAmt = "";
        public string NumOfPayments = "";
        public string StartMonthYear = "";
        public string ExpDate = "";
        public string Active = "";
        public string ClientIP = "";
        public string RebillCycle = "";
        public string RebillMonth = "";
        public string RebillDay = "";
        public string Invoice = "";
        public string Email = "";
        public string RebillCount = "";

        public cPostRecurringRequest() { Clear(); }

        /// <summary>
        /// Only email and rebillcount are optional and default to empty; the other seventeen
        /// arguments are positional strings, so two swapped values compile without complaint.
        /// </summary>
        public cPostRecurringRequest(string recurid, string username, string clientid, string password, string siteid, string priceid, string ticket, string rebillamt, string numofpayments, string startmonthyear, string expdate, string active, string clientip, string rebillcycle, string rebillmonth, string rebillday, string invoice, string email = "", string rebillcount = "")  {
            Clear();
            RecurID = recurid;
            UserName = username;
            ClientID = clientid;
            Password = password;
            SiteID = siteid;
            PriceID = priceid;
            Ticket = ticket;
            RebillAmt = rebillamt;
            NumOfPayments = numofpayments;
            StartMonthYear = startmonthyear;
            ExpDate = expdate;
            Active = active;
            ClientIP = clientip;
            RebillCycle = rebillcycle;
            RebillMonth = rebillmonth;
            RebillDay = rebillday;
            Invoice = invoice;
            Email = email;
            RebillCount = rebillcount;
        }

        public void Clear() {
            RecurID = "";
            UserName = "";
            ClientID = "";
            Password = "";
            SiteID = "";
            PriceID = "";
            Ticket = "";
            RebillAmt = "";
            NumOfPayments = "";
            StartMonthYear = "";
            ExpDate = "";
            Active = "";
            ClientIP = "";
            RebillCycle = "";
            RebillMonth = "";
            RebillDay = "";
            Invoice = "";
            Email = "";
            RebillCount = "";
        }

        public string Serialize() {
            // The element order is fixed: rebillcount is written before invoice and email even
            // though it is the last field. This does not matter to Deserialize, which looks each
            // value up by name.
            return "XMLRecurPost=" + Utility.xml("request",
                    Utility.xml("recurid", RecurID, true) +
                    Utility.xml("username", UserName, true) +
                    Utility.xml("clientid", ClientID, true) +
                    Utility.xml("password", Password, true) +
                    Utility.xml("siteid", SiteID, true) +
                    Utility.xml("priceid", PriceID, true) +
                    Utility.xml("ticket", Ticket, true) +
                    Utility.xml("rebillamt", RebillAmt, true) +
                    Utility.xml("numofpayments", NumOfPayments, true) +
                    Utility.xml("startmonthyear", StartMonthYear, true) +
                    Utility.xml("expdate", ExpDate, true) +
                    Utility.xml("active", Active, true) +
                    Utility.xml("clientip", ClientIP, true) +
                    Utility.xml("rebillcycle", RebillCycle, true) +
                    Utility.xml("rebillmonth", RebillMonth, true) +
                    Utility.xml("rebillday", RebillDay, true) +
                    Utility.xml("rebillcount", RebillCount, true) +
                    Utility.xml("invoice", Invoice, true) +
                    Utility.xml("email", Email, true),
                    false);
        }

        /// <summary>
        /// Each field is filled from the element of the same lowercase name; a tag absent from the
        /// input gets whatever Utility.XMLExtract returns when nothing is found.
        /// </summary>
        public void Deserialize(string xml) {
            Clear();
            RecurID = Utility.XMLExtract(xml, "recurid");
            UserName = Utility.XMLExtract(xml, "username");
            ClientID = Utility.XMLExtract(xml, "clientid");
            Password = Utility.XMLExtract(xml, "password");
            SiteID = Utility.XMLExtract(xml, "siteid");
            PriceID = Utility.XMLExtract(xml, "priceid");
            Ticket = Utility.XMLExtract(xml, "ticket");
            RebillAmt = Utility.XMLExtract(xml, "rebillamt");
            NumOfPayments = Utility.XMLExtract(xml, "numofpayments");
            StartMonthYear = Utility.XMLExtract(xml, "startmonthyear");
            ExpDate = Utility.XMLExtract(xml, "expdate");
            Active = Utility.XMLExtract(xml, "active");
            ClientIP = Utility.XMLExtract(xml, "clientip");
            RebillCycle = Utility.XMLExtract(xml, "rebillcycle");
            RebillMonth = Utility.XMLExtract(xml, "rebillmonth");
            RebillDay = Utility.XMLExtract(xml, "rebillday");
            RebillCount = Utility.XMLExtract(xml, "rebillcount");
            Invoice = Utility.XMLExtract(xml, "invoice");
            Email = Utility.XMLExtract(xml, "email");
            }
        }
}
