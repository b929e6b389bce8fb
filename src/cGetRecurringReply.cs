/*
 * Holds the reply to a recurring-record query: status strings, a count and a list of cTblRecurring
 * records. Deserialize reads the status elements and count, then passes the datablock content to
 * SetDataBlock. SetDataBlock either splits that content into records at each closing tblRecurring
 * tag or, when no such tag exists, takes count from ResponseCode. Serialize writes the same
 * elements back, with each record's serialized text inside datablock. Clear replaces the list with
 * a new one, so every constructor can call it first.
 */
using System.Collections.Generic;

namespace VelriDor
{
    public class cGetRecurringReply {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// count is filled from the count element or from ResponseCode; it is never recalculated
        /// from the number of records in the list.
        /// </summary>
        public int count;
        public List<cTblRecurring> TbleRecurrings;
        public string SendData;
        public string RecvData;

        public cGetRecurringReply() { Clear(); }

        public cGetRecurringReply(string response, string responsecode, string description, string responseurl, List<cTblRecurring> tblerecurrings) { 
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
            count = 0;
            // count stays 0 here however many records are passed, and the records are copied into
            // the new list that Clear created.
            foreach (cTblRecurring tr in tblerecurrings) TbleRecurrings.Add(tr);
         }

        public cGetRecurringReply(string response, string responsecode, string description, string responseurl, string datablock) { 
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
            TbleRecurrings = new List<cTblRecurring>();
            SendData = "";
            RecvData = "";
            count = 0;
        }

        public void SetDataBlock(string xml) {
            if (xml.ToUpper().Contains("DATABLOCK")) {
                xml = Utility.XMLExtract(xml, "datablock");
            }

            // Each record ends at the next closing tblRecurring tag, 15 characters long and
            // matched without regard to case; text after the last such tag is dropped.
            if (xml.ToUpper().Contains("</TBLRECURRING>")) {
                while (xml.ToUpper().Contains("</TBLRECURRING>")) {
                    string subxml = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURRING>") + 15);
                    cTblRecurring rt = new cTblRecurring();
                    rt.Deserialize(subxml);
                    TbleRecurrings.Add(rt);
                    xml = xml.Substring(xml.ToUpper().IndexOf("</TBLRECURRING>") + 15);
                }
            } else {
                // With no records, ResponseCode is read as the count: "12" gives 12, while "" or
                // "abc" makes int.Parse throw and count becomes 0. When records are present, count
                // keeps its earlier value, such as the one Deserialize read.
                try {
                    count = int.Parse(ResponseCode);
                } catch {
                    count = 0;
                    }
                }
        }

        public string Describe(string prefix = "") {
            string ret = "";
            ret += prefix + "response = " + Response + System.Environment.NewLine;
            ret += prefix + "responsecode = " + ResponseCode + System.Environment.NewLine;
            ret += prefix + "description = " + Description + System.Environment.NewLine;
            ret += prefix + "responseurl = " + ResponseUrl + System.Environment.NewLine;
            ret += prefix + "count = " + count.ToString() + System.Environment.NewLine;
            int index = 0;
            foreach (cTblRecurring tr in TbleRecurrings) {
                // With the default empty prefix, the first record's lines start with
                // ".TbleRecurrings[0].".
                string prefx = prefix + ".TbleRecurrings[" + (index++) + "].";
                ret += tr.Describe(prefx);
            }
            return ret;
        }
        public string Serialize() {
            string data = "";
            foreach (cTblRecurring tr in TbleRecurrings) 
                data += tr.Serialize();
            return Utility.xml("tblRecurring",
                Utility.xml("response", Response, true) +
                Utility.xml("responsecode", ResponseCode, true) +
                Utility.xml("description", Description, true) +
                Utility.xml("responseurl", ResponseUrl, true) +
                Utility.xml("count", count.ToString(), true) +
                Utility.xml("datablock", data, true)
                ,false);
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
