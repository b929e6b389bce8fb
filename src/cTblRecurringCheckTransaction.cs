/*
 * Holds one transaction record linked to a recurring record and a check id, all values as strings,
 * and converts it to and from a flat XML element. Clear gives both constructors and Deserialize an
 * empty starting point. Describe prints the fields as prefixed lines. Serialize and Deserialize
 * use one shared set of tag names through Utility.xml and Utility.XMLExtract.
 */
using System;

namespace VelriDor
{
    /// <summary>
    /// Uses the same tblRecurTrans root element and the same tags as cTblRecurringTransaction,
    /// except that this class carries a checkid where that one carries a cardid.
    /// </summary>
    public class cTblRecurringCheckTransaction
    {
        public string RecurId;
        public string  Id ;
        public string  TransType ;
        public string  FirstName ;
        public string  LastName ;
        public string  Amount ;
        public string   DateStamp ;
        public string  Approved ;
        public string  CheckId ;
        public string ClientTransRef;
        public string  AuthCode ;
        public string  ProcResponse ;

        /// <summary>
        /// Runs Clear so every field starts as an empty string instead of null.
        /// </summary>
        public cTblRecurringCheckTransaction()
        {
            Clear();
        }

        /// <summary>
        /// Clear runs first, then each argument is stored as given, null included; the parameter
        /// order is the field order.
        /// </summary>
        public cTblRecurringCheckTransaction(string recurId, string id, string transType, string firstName, string lastName, string amount, string dateStamp, string approved, string checkId, string clientTransRef, string authCode, string procResponse)
        {
            Clear();
            RecurId = recurId;
            Id = id;

            TransType = transType;
            FirstName = firstName;
            LastName = lastName;
            Amount = amount;
            DateStamp = dateStamp;
            Approved = approved;
            CheckId = checkId;
            ClientTransRef = clientTransRef;
            AuthCode = authCode;
            ProcResponse = procResponse;
        }

        public void Clear()
        {
            RecurId = "";
            Id = "";
            TransType = "";
            FirstName = "";
            LastName = "";
            Amount = "";
            DateStamp = "";
            Approved = "";
            CheckId = "";
            ClientTransRef = "";
            AuthCode = "";
            ProcResponse = "";
        }

        /// <summary>
        /// Each line is the prefix, a label, " = ", the value and Environment.NewLine. DateStamp is
        /// labelled date and ProcResponse proc_response, the same names Serialize uses as tags.
        /// </summary>
        public string Describe(string prefix = "")
        {
            string ret = "";
            ret += prefix + "recurid = " + RecurId + System.Environment.NewLine;
            ret += prefix + "id = " + Id + System.Environment.NewLine;
            ret += prefix + "transtype = " + TransType + System.Environment.NewLine;
            ret += prefix + "firstname = " + FirstName + System.Environment.NewLine;
            ret += prefix + "lastname = " + LastName + System.Environment.NewLine;
            ret += prefix + "amount = " + Amount + System.Environment.NewLine;
            ret += prefix + "date = " + DateStamp + System.Environment.NewLine;
            ret += prefix + "checkid = " + CheckId + System.Environment.NewLine;
            ret += prefix + "ClientTransRef = " + ClientTransRef + System.Environment.NewLine;
            ret += prefix + "authcode = " + AuthCode + System.Environment.NewLine;
            ret += prefix + "proc_response = " + ProcResponse + System.Environment.NewLine; 
            return ret;
        }


        /// <summary>
        /// Wraps each field in its own tag inside a tblRecurTrans element. DateStamp is written
        /// under "date" and ProcResponse under "proc_response", the names Deserialize looks for.
        /// </summary>
        public string Serialize()
        {
            return Utility.xml("tblRecurTrans", Utility.xml("recurid", RecurId, true) + Utility.xml("id", Id, true) + Utility.xml("transtype", TransType, true) + Utility.xml("firstname", FirstName, true) + Utility.xml("lastname", LastName, true) + Utility.xml("amount", Amount, true) + Utility.xml("date", DateStamp, true) + Utility.xml("approved", Approved, true) + Utility.xml("checkid", CheckId, true) + Utility.xml("ClientTransRef", ClientTransRef, true) + Utility.xml("authcode", AuthCode, true) + Utility.xml("proc_response", ProcResponse, true), false);
        }

        /// <summary>
        /// Clears the record, then pulls each field from the XML by the tag name Serialize writes
        /// for it; a tag renamed in one method must be renamed in the other.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();
    
            RecurId = Utility.XMLExtract(xml, "recurid");
            Id = Utility.XMLExtract(xml, "id");
            TransType = Utility.XMLExtract(xml, "transtype");
            FirstName = Utility.XMLExtract(xml, "firstname");
            LastName = Utility.XMLExtract(xml, "lastname");
            Amount = Utility.XMLExtract(xml, "amount");
            DateStamp = Utility.XMLExtract(xml, "date");
            Approved = Utility.XMLExtract(xml, "approved");
            CheckId = Utility.XMLExtract(xml, "checkid");
            // Read with the mixed-case tag name used by Serialize, unlike the lowercase tags
            // around it.
            ClientTransRef = Utility.XMLExtract(xml, "ClientTransRef");
            AuthCode = Utility.XMLExtract(xml, "authcode");
            ProcResponse = Utility.XMLExtract(xml, "proc_response");

        }
    }

}
