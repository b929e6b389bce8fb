/*
 * Holds the reply to a single recurring-record lookup: status strings, a count and one
 * cTblRecurring record. SetDataBlock takes the text up to the first closing tblRecurring tag as
 * that record and sets count to 1, or sets count to 0 when there is no such tag. Deserialize feeds
 * SetDataBlock the datablock content after reading the status elements. Serialize nests the
 * record's own serialized text in datablock inside a recurring element.
 */
namespace VelriDor {
    public class cGetSingleRecurringRecordReply {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        public int count;
        /// <summary>
        /// Clear puts a new empty cTblRecurring here, so Describe and Serialize have a record to
        /// call into unless a caller assigns null.
        /// </summary>
        public cTblRecurring recurring;
        public string SendData;
        public string RecvData;

        public cGetSingleRecurringRecordReply() { 
            recurring = new cTblRecurring();
            Clear();
        }

        public cGetSingleRecurringRecordReply(string response, string responsecode, string description, string responseurl, cTblRecurring tblrecurring) { 
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
            // The given record object itself is kept, not copied, replacing the empty one Clear
            // created.
            recurring = tblrecurring;
         }

        public cGetSingleRecurringRecordReply(string response, string responsecode, string description, string responseurl, string datablock) { 
            recurring = new cTblRecurring();
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
            SetDataBlock(datablock);
        }

        public void Clear() {
            Response = "";
            ResponseCode = "";
            Description = "";
            ResponseUrl = "";
            recurring= new cTblRecurring();
            SendData = "";
            RecvData = "";
            count = 0;
        }

        public void SetDataBlock(string xml) {
            if (xml.ToUpper().Contains("DATABLOCK")) {
                xml = Utility.XMLExtract(xml, "datablock");
            }

            // Only the first record is used; text after the first closing tag (15 characters) is
            // ignored. The count set here overrides the value Deserialize read from the count
            // element.
            if (xml.ToUpper().Contains("</TBLRECURRING>")) {
                count = 1;
                string subxml = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURRING>") + 15);
                cTblRecurring rt = new cTblRecurring();
                rt.Deserialize(subxml);
                // The record is replaced only when one is found; otherwise the previous one stays,
                // which after Clear is an empty record.
                recurring = rt;
            } else {
                count = 0;
                }
        }

        public string Describe(string prefix = "") {
            string ret = "";
            ret += prefix + "response = " + Response + System.Environment.NewLine;
            ret += prefix + "responsecode = " + ResponseCode + System.Environment.NewLine;
            ret += prefix + "description = " + Description + System.Environment.NewLine;
            ret += prefix + "responseurl = " + ResponseUrl + System.Environment.NewLine;
            ret += prefix + "count = " + count.ToString() + System.Environment.NewLine;
            // With the default empty prefix, the record's lines start with "recurring.".
            string prefx = prefix + "recurring.";
            ret += recurring.Describe(prefx);
            return ret;
        }

        public string Serialize() {
            return Utility.xml("recurring",
                Utility.xml("response", Response, true) +
                Utility.xml("responsecode", ResponseCode, true) +
                Utility.xml("description", Description, true) +
                Utility.xml("responseurl", ResponseUrl, true) +
                Utility.xml("count", count.ToString(), true) +
                Utility.xml("datablock", recurring.Serialize(), true)
                , false);
        }

        public void Deserialize(string xml) {
            Clear();
            Response = Utility.XMLExtract(xml, "response");
            ResponseCode = Utility.XMLExtract(xml, "responsecode");
            Description = Utility.XMLExtract(xml, "description");
            ResponseUrl = Utility.XMLExtract(xml, "responseurl");
            count = Utility.XMLExtractI(xml, "count");
            string datablock = Utility.XMLExtract(xml, "datablock");
            SetDataBlock(datablock);
        }
    }
}
