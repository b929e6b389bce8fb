/*
 * Carries the query parameters for fetching recurring card transactions and converts them to and
 * from request text. Serialize writes the eight string fields as child elements of a request
 * element after the "XMLRecurTrans=" prefix. Deserialize clears the object, then reads each field
 * back by its element name.
 */
namespace VelriDor
{
    public class cGetRecurTransRequest {
        public string StartGateID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";
        public string CardID = "";
        public string Date_Time = "";
        public string Approved = "";

        public cGetRecurTransRequest() { Clear(); }
        /// <summary>
        /// Arguments are stored as given, without checks; aproved becomes Approved and cardID
        /// becomes CardID.
        /// </summary>
        public cGetRecurTransRequest(string startGateId, string username, string clientId, string password, string siteId, string cardID, string date_Time, string aproved) { 
            Clear();
            StartGateID = startGateId;
            UserName = username;
            ClientID = clientId;
            Password = password;
            SiteID = siteId;
            CardID = cardID;
            Date_Time = date_Time;
            Approved = aproved;
        }

        public void Clear() {
            StartGateID = "";
            UserName = "";
            ClientID = "";
            Password = "";
            SiteID = "";
            CardID = "";
            Date_Time = "";
            Approved = "";
        }

        public string Serialize() {
            // Every field goes to Utility.xml even when empty, in the fixed order shown; cardid
            // takes the place that checkid holds in the check-transaction request.
            return "XMLRecurTrans=" + Utility.xml("request",
                        Utility.xml("startgateid", StartGateID, true) +
                        Utility.xml("username", UserName, true) +
                        Utility.xml("clientid", ClientID, true) +
                        Utility.xml("password", Password, true) +
                        Utility.xml("siteid", SiteID, true) +
                        Utility.xml("cardid", CardID, true) +
                        Utility.xml("datetime", Date_Time, true) +
                        Utility.xml("approved", Approved, true),
                        false);
            }

        public void Deserialize(string xml) {
            Clear();
            StartGateID = Utility.XMLExtract(xml, "startgateid");
            UserName = Utility.XMLExtract(xml, "username");
            ClientID = Utility.XMLExtract(xml, "clientid");
            Password = Utility.XMLExtract(xml, "password");
            SiteID = Utility.XMLExtract(xml, "siteid");
            CardID = Utility.XMLExtract(xml, "cardid");
            Date_Time = Utility.XMLExtract(xml, "datetime");
            Approved = Utility.XMLExtract(xml, "approved");
            }
        }
}
