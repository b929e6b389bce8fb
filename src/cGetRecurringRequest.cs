/*
 * Builds and reads the request for a filtered list of recurring records. It holds identity fields,
 * filters such as the first four digits, rebill day, active flag and date ranges, and a record
 * limit. Serialize writes these as child elements of a request element after the "XMLRecurGet="
 * prefix. Deserialize reads them back by element name after Clear.
 */
namespace VelriDor
{
    public class cGetRecurringRequest {
        public string StartRecurID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";
        public string First4Digits = "";
        public string RebillDay = "";
        public string Active = "";
        /// <summary>
        /// The 250 initializer does not survive construction: both constructors call Clear, which
        /// sets MaxRecords to 50.
        /// </summary>
        public int MaxRecords = 250;
        public string ExpDateStart = "";
        public string ExpDateEnd = "";
        public string StartRecurDate = "";
        public string EndRecurDate = "";

        public cGetRecurringRequest() { Clear(); }

        /// <summary>
        /// maxrecords, expdatestart and expdateend are optional, defaulting to 50 and empty; every
        /// other argument is a positional string, so a swapped pair is not caught by the compiler.
        /// </summary>
        public cGetRecurringRequest(string startRecurId, string username, string clientId, string password, string siteId, string first4Digits, string rebillDay, string active, string startrecurdate, string endrecurdate, int maxrecords = 50, string expdatestart = "", string expdateend = "")  {
            Clear();
            StartRecurID = startRecurId;
            UserName = username;
            ClientID = clientId;
            Password = password;
            SiteID = siteId;
            First4Digits = first4Digits;
            RebillDay = rebillDay;
            Active = active;
            MaxRecords = maxrecords;
            ExpDateStart = expdatestart;
            ExpDateEnd = expdateend;
            StartRecurDate = startrecurdate;
            EndRecurDate = endrecurdate;
        }

        public void Clear() {
            StartRecurID = "";
            UserName = "";
            ClientID = "";
            Password = "";
            SiteID = "";
            First4Digits = "";
            RebillDay = "";
            Active = "";
            MaxRecords = 50;
            ExpDateStart = "";
            ExpDateEnd = "";
            StartRecurDate = "";
            EndRecurDate = "";
        }

        public string Serialize() {
            // An Active value equal to "ALL" in any case, such as "all", leaves the active element
            // out entirely; any other value, empty included, is sent. MaxRecords is written as its
            // decimal text.
            return "XMLRecurGet=" + Utility.xml("request", 
                    Utility.xml("startrecurid", StartRecurID, true) +
                    Utility.xml("username", UserName, true) +
                    Utility.xml("clientid", ClientID, true) +
                    Utility.xml("password", Password, true) +
                    Utility.xml("siteid", SiteID, true) +
                    Utility.xml("first4digits", First4Digits, true) +
                    Utility.xml("rebillday", RebillDay, true) +
                    (Active.ToUpper() == "ALL" ? "" : Utility.xml("active", Active, true)) +
                    Utility.xml("startrecurdate", StartRecurDate, true) +
                    Utility.xml("endrecurdate", EndRecurDate, true) +
                    Utility.xml("maxrecords", MaxRecords.ToString(), true) +
                    Utility.xml("expdatestart", ExpDateStart, true) +
                    Utility.xml("expdateend", ExpDateEnd, true),
                    false);
            }

        public void Deserialize(string xml) {
            Clear();
            StartRecurID = Utility.XMLExtract(xml, "startrecurid");
            UserName = Utility.XMLExtract(xml, "username");
            ClientID = Utility.XMLExtract(xml, "clientid");
            Password = Utility.XMLExtract(xml, "password");
            SiteID = Utility.XMLExtract(xml, "siteid");
            First4Digits = Utility.XMLExtract(xml, "first4digits");
            RebillDay = Utility.XMLExtract(xml, "rebillday");
            Active = Utility.XMLExtract(xml, "active");
            StartRecurDate = Utility.XMLExtract(xml, "startrecurdate");
            EndRecurDate = Utility.XMLExtract(xml, "endrecurdate");
            // XMLExtractI supplies an int, which replaces the 50 that Clear set.
            MaxRecords = Utility.XMLExtractI(xml, "maxrecords");
            ExpDateStart = Utility.XMLExtract(xml, "expdatestart");
            ExpDateEnd = Utility.XMLExtract(xml, "expdateend");
            }
        }
}
