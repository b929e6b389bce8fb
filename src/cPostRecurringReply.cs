/*
 * Holds the status reply returned after posting a recurring record: response, response code,
 * description and URL. Deserialize reads those four elements after Clear. Serialize writes them
 * inside a tblRecurring element followed by an empty datablock. Describe lists them one per line
 * under the given prefix.
 */
using System.Collections.Generic;

namespace VelriDor
{
    public class cPostRecurringReply {
        public string Response;
        public string ResponseCode;
        public string Description;
        public string ResponseUrl;
        /// <summary>
        /// SendData and RecvData are reset by Clear and otherwise untouched here.
        /// </summary>
        public string SendData;
        public string RecvData;

        public cPostRecurringReply() { Clear(); }

        public cPostRecurringReply(string response, string responsecode, string description, string responseurl, List<cTblRecurring> tblerecurrings) { 
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
         }

        public cPostRecurringReply(string response, string responsecode, string description, string responseurl, string datablock) { 
            Clear();
            Response = response;
            ResponseCode = responsecode;
            Description = description;
            ResponseUrl = responseurl;
        }

        public void Clear() {
            Response = "";
            ResponseCode = "";
            Description = "";
            ResponseUrl = "";
            SendData = "";
            RecvData = "";
        }

        public void SetDataBlock(string xml) {
            if (xml.ToUpper().Contains("DATABLOCK")) {
                xml = Utility.XMLExtract(xml, "datablock");
            }
        }

        public string Describe(string prefix = "") {
            string ret = "";
            ret += prefix + "response = " + Response + System.Environment.NewLine;
            ret += prefix + "responsecode = " + ResponseCode + System.Environment.NewLine;
            ret += prefix + "description = " + Description + System.Environment.NewLine;
            ret += prefix + "responseurl = " + ResponseUrl + System.Environment.NewLine;
            return ret;
        }
        /// <summary>
        /// The datablock element is always written with empty content, because this class holds no
        /// record data to fill it.
        /// </summary>
        public string Serialize() {
            return Utility.xml("tblRecurring",
                Utility.xml("response", Response, true) +
                Utility.xml("responsecode", ResponseCode, true) +
                Utility.xml("description", Description, true) +
                Utility.xml("responseurl", ResponseUrl, true) +
                Utility.xml("datablock", "", true)
                ,false);
            }

        /// <summary>
        /// Only the four status elements are read; any datablock in the input is ignored.
        /// </summary>
        public void Deserialize(string xml) {
            Clear();
            Response = Utility.XMLExtract(xml, "response");
            ResponseCode = Utility.XMLExtract(xml, "responsecode");
            Description = Utility.XMLExtract(xml, "description");
            ResponseUrl = Utility.XMLExtract(xml, "responseurl");
        }
    }
}
