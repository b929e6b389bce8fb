/*
 * Carries the query parameters for fetching recurring check transactions and converts them to and
 * from request text. Every field is a string that defaults to empty. Serialize emits the eight
 * values as child elements of a request element after the "XMLRecurTrans=" prefix. Deserialize
 * reads each value back by element name after Clear.
 */
namespace VelriDor
{
    public class cGetRecurCheckTransRequest
    {
        public string StartGateID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";
        public string CheckID = "";
        public string Date_Time = "";
        public string Approved = "";

        public cGetRecurCheckTransRequest() { Clear(); }
        /// <summary>
        /// The arguments are stored unchanged: nothing is checked, trimmed or parsed, and the
        /// parameter aproved fills Approved.
        /// </summary>
        public cGetRecurCheckTransRequest(string startGateId, string username, string clientId, string password, string siteId, string checkID, string date_Time, string aproved)
        {
            Clear();
            StartGateID = startGateId;
            UserName = username;
            ClientID = clientId;
            Password = password;
            SiteID = siteId;
            CheckID = checkID;
            Date_Time = date_Time;
            Approved = aproved;
        }

        public void Clear()
        {
            StartGateID = "";
            UserName = "";
            ClientID = "";
            Password = "";
            SiteID = "";
            CheckID = "";
            Date_Time = "";
            Approved = "";
        }

        public string Serialize()
        {
            // Each field is passed to Utility.xml whether or not it is empty, and the element
            // order is fixed as listed; Deserialize looks values up by name, so that order does
            // not matter when reading back.
            return "XMLRecurTrans=" + Utility.xml("request",
                        Utility.xml("startgateid", StartGateID, true) +
                        Utility.xml("username", UserName, true) +
                        Utility.xml("clientid", ClientID, true) +
                        Utility.xml("password", Password, true) +
                        Utility.xml("siteid", SiteID, true) +
                        Utility.xml("checkid", CheckID, true) +
                        Utility.xml("datetime", Date_Time, true) +
                        Utility.xml("approved", Approved, true),
                        false);
        }

        public void Deserialize(string xml)
        {
            Clear();
            StartGateID = Utility.XMLExtract(xml, "startgateid");
            UserName = Utility.XMLExtract(xml, "username");
            ClientID = Utility.XMLExtract(xml, "clientid");
            Password = Utility.XMLExtract(xml, "password");
            SiteID = Utility.XMLExtract(xml, "siteid");
            CheckID = Utility.XMLExtract(xml, "checkid");
            Date_Time = Utility.XMLExtract(xml, "datetime");
            Approved = Utility.XMLExtract(xml, "approved");
        }
    }
}
