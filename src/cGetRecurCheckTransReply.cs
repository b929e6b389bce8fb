/*
 * Holds the reply to a recurring check transaction query: four status strings plus a list of
 * cTblRecurringCheckTransaction records. The records arrive as one text block. SetDataBlock cuts
 * that block at each closing tblRecurTrans tag and hands every piece to a record's own
 * Deserialize. Serialize goes the other way, concatenating each record's Serialize output inside a
 * datablock element. Deserialize reads the status elements before passing the datablock content to
 * SetDataBlock. Clear empties the list in place, so the list must exist before Clear runs, which
 * is why each constructor creates it first.
 */
using System.Collections.Generic;

namespace VelriDor {
    public class cGetRecurCheckTransReply {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        public List<cTblRecurringCheckTransaction> TblRecurringCheckTransactions;

        /// <summary>
        /// SendData and RecvData are only reset by Clear here; Serialize, Deserialize and Describe
        /// neither read nor write them.
        /// </summary>
        public string SendData;
        public string RecvData;

        public cGetRecurCheckTransReply() {
            TblRecurringCheckTransactions = new List<cTblRecurringCheckTransaction>();
            Clear();
        }

        public cGetRecurCheckTransReply(string response, string responsecode, string description, string responseurl, List<cTblRecurringCheckTransaction> tblRecurringCheckTransactions) {
            TblRecurringCheckTransactions = new List<cTblRecurringCheckTransaction>();
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
            // The caller's records are added one by one to this object's own list, so later
            // changes to the caller's list do not affect this reply, though the record objects
            // themselves are shared.
            TblRecurringCheckTransactions.Clear();
            foreach (cTblRecurringCheckTransaction t in tblRecurringCheckTransactions)
                TblRecurringCheckTransactions.Add(t);
        }

        public cGetRecurCheckTransReply(string response, string responsecode, string description, string responseurl, string datablock) {
            TblRecurringCheckTransactions = new List<cTblRecurringCheckTransaction>();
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
            TblRecurringCheckTransactions.Clear();
            SendData = "";
            RecvData = "";
        }

        public void SetDataBlock(string xml) {
            // When the text still holds a datablock element, for example a whole reply, only the
            // content returned for that element is kept; the test ignores case.
            if (xml.ToUpper().Contains("DATABLOCK")) {
                xml = Utility.XMLExtract(xml, "datablock");
            }

            // Each pass takes everything up to and including the next closing tag (16 characters)
            // as one record and continues with the rest. For
            // "<x/></tblRecurTrans><y/></tblRecurTrans>tail", two records are added and "tail" is
            // dropped. Text with no closing tag adds nothing. Records are appended after any
            // already in the list.
            while (xml.ToUpper().Contains("</TBLRECURTRANS>")) {
                string subxml = xml.Substring(0, xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
                cTblRecurringCheckTransaction rt = new cTblRecurringCheckTransaction();
                rt.Deserialize(subxml);
                TblRecurringCheckTransactions.Add(rt);
                xml = xml.Substring(xml.ToUpper().IndexOf("</TBLRECURTRANS>") + 16);
            }
        }

        public string Describe(string prefix = "")
        {
            string ret = "";
            ret += prefix + "response = " + Response + System.Environment.NewLine;
            ret += prefix + "responsecode = " + ResponseCode + System.Environment.NewLine;
            ret += prefix + "description = " + Description + System.Environment.NewLine;
            ret += prefix + "responseurl = " + ResponseUrl + System.Environment.NewLine;
            int index = 0;
            foreach (cTblRecurringCheckTransaction p in TblRecurringCheckTransactions)
            {
                // With the default empty prefix, the first record's lines start with
                // ".TblRecurringCheckTransactions[0].", and the index rises by one for each
                // record.
                string pref = prefix + ".TblRecurringCheckTransactions[" + (index++) + "].";
                ret += p.Describe(pref);
            }

            return ret;
        }

        public string Serialize() {
            string data = "";
            foreach (cTblRecurringCheckTransaction rt in TblRecurringCheckTransactions) 
                data += rt.Serialize();
            return Utility.xml("tblRecurTrans",
                    Utility.xml("response", Response, true) +
                    Utility.xml("responsecode", ResponseCode, true) +
                    Utility.xml("description", Description, true) +
                    Utility.xml("responseurl", ResponseUrl, true) +
                    Utility.xml("datablock", data, true)
                , false);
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
