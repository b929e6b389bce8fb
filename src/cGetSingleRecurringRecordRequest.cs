/*
 * Carries the five identifying values for fetching one recurring record. Serialize writes them as
 * child elements of a request element after the "XMLRecurGet=" prefix, and Deserialize reads them
 * back by name after clearing every field.
 */
namespace VelriDor
{
    public class cGetSingleRecurringRecordRequest {
        public string StartRecurID = "";
        public string UserName = "";
        public string ClientID = "";
        public string Password = "";
        public string SiteID = "";

        public cGetSingleRecurringRecordRequest() { Clear(); }

        public cGetSingleRecurringRecordRequest(string startRecurId, string username, string clientId, string password, string siteId) {
            Clear();
            StartRecurID = startRecurId;
            UserName = username;
            ClientID = clientId;
            Password = password;
            SiteID = siteId;
        }

        public void Clear() {
            StartRecurID = "";
            UserName = "";
            ClientID = "";
            Password = "";
            SiteID = "";
        }

        /// <summary>
        /// Only the record id, credentials and site are sent; unlike the list request, there are no
        /// filter, active or limit elements.
        /// </summary>
        public string Serialize() {
            return "XMLRecurGet=" + Utility.xml("request", 
                    Utility.xml("startrecurid", StartRecurID, true) +
                    Utility.xml("username", UserName, true) +
                    Utility.xml("clientid", ClientID, true) +
                    Utility.xml("password", Password, true) +
                    Utility.xml("siteid", SiteID, true),
                    false);
            }

        public void Deserialize(string xml) {
            Clear();
            StartRecurID = Utility.XMLExtract(xml, "startrecurid");
            UserName = Utility.XMLExtract(xml, "username");
            ClientID = Utility.XMLExtract(xml, "clientid");
            Password = Utility.XMLExtract(xml, "password");
            SiteID = Utility.XMLExtract(xml, "siteid");
            }
        }
}
