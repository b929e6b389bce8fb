/*
 * Holds the reply to a recurring transaction query: four status strings plus a list of
 * cTblRecurringTransaction records. SetDataBlock splits the record text at each closing
 * tblRecurTrans tag and lets each record deserialize its own piece. Deserialize reads the status
 * elements and then hands the datablock content to SetDataBlock. Serialize nests each record's
 * serialized text inside a datablock element. Clear empties the existing list rather than
 * replacing it, so every constructor creates the list before calling Clear.
 */
using System.Collections.Generic;

namespace VelriDor
{
    public class cGetRecurTransReply {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        public List<cTblRecurringTransaction> TblRecurringTransactions;
        
        /// <summary>
        /// SendData and RecvData are reset by Clear and otherwise untouched by this class.
        /// </summary>
        public string SendData;
        public string RecvData;

        public cGetRecurTransReply() {
            TblRecurringTransactions = new List<cTblRecurringTransaction>();
            Clear();
        }

        public cGetRecurTransReply(string response, string responsecode, string description, string responseurl, List<cTblRecurringTransaction> tblRecurringTransactions) {
            TblRecurringTransactions = new List<cTblRecurringTransaction>();
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
            // The incoming records are copied into this object's own list, so the caller's list
            // can change later without affecting this reply; the record objects themselves are
            // shared.
            TblRecurringTransactions.Clear();
            foreach (cTblRecurringTransaction t in tblRecurringTransactions)
                TblRecurringTransactions.Add(t);
        }

        public cGetRecurTransReply(string response, string responsecode, string description, string responseurl, string datablock) {
            TblRecurringTransactions = new List<cTblRecurringTransaction>();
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
            TblRecurringTransactions.Clear();
            SendData = "";
            RecvData = "";
        }

        public void SetDataBlock(string xml) {
            // If a datablock element is present, found without regard to case, only the content
            // returned for it is split into records.
            if (xml.ToUpper().Contains("DATABLOCK")) {
                xml = Utility.XMLExtract(xml, "datablock");
            }

            // Each loop takes the text up to and including the next closing tag, which is 16
            // characters long, as one record, then continues after it. For
            // "<a/></tblRecurTrans><b/></tblRecurTrans>x", two records are added and "x" is
            // discarded. New records are appended after any already held.
            while (xml.ToUpper().Contains("</TBLRECURTRANS>")) {
                string subxml = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
                cTblRecurringTransaction rt = new cTblRecurringTransaction();
                rt.Deserialize(subxml);
                TblRecurringTransactions.Add(rt);
                xml = xml.Substring(xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
                }
            }

        public string Describe(string prefix = "") {
            string ret = "";
            ret += prefix + "response = " + Response + System.Environment.NewLine;
            ret += prefix + "responsecode = " + ResponseCode + System.Environment.NewLine;
            ret += prefix + "description = " + Description + System.Environment.NewLine;
            ret += prefix + "responseurl = " + ResponseUrl + System.Environment.NewLine;
            int index = 0;
            foreach (cTblRecurringTransaction p in TblRecurringTransactions) {
                // With an empty prefix, the first record's lines start with
                // ".TbleRecurringTransactions[0].", and the index counts up by one for each
                // record.
                string pref = prefix + ".TbleRecurringTransactions[" + (index++) + "].";
                ret += p.Describe(pref);
            }
            
            return ret;
            }

        public string Serialize() {
            string data = "";
            foreach (cTblRecurringTransaction rt in TblRecurringTransactions) 
                data += rt.Serialize();
            return Utility.xml("tblRecurTrans",
                    Utility.xml("response", Response, true) +
                    Utility.xml("responsecode", ResponseCode, true) +
                    Utility.xml("description", Description, true) +
                    Utility.xml("responseurl", ResponseUrl, true) +
                    Utility.xml("datablock", data, true)
                ,false);
            }

        public void Deserialize(string xml) {
            Clear();
            Response = Utility.XMLExtract(xml, "response");
            ResponseCode = Utility.XMLExtract(xml, "responsecode");
            Description = Utility.XMLExtract(xml, "description");
            ResponseUrl = Utility.XMLExtract(xml, "responseurl");
            string datablock = Utility.XMLExtract(xml, "datablock");
            SetDataBlock(datablock);
            }
        }
}
