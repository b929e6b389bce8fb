/*
 * Carries one recurring record as plain strings and converts it to and from a flat XML element.
 * The constructors begin with Clear, Describe lists the fields as prefixed name = value lines, and
 * Serialize wraps each field in its own tag inside a tblRecurring element through Utility.xml.
 * Deserialize reads the same tag names back with Utility.XMLExtract, so a tag renamed on one side
 * must be renamed on the other. While reading, it turns a four-character StartMMYY into six
 * characters by inserting RebillDay.
 */
using System;

namespace VelriDor
{
    /// <summary>
    /// Amounts, dates and counts are all held as text; apart from the StartMMYY rewrite in
    /// Deserialize, no value is parsed, converted or checked in this class.
    /// </summary>
    public class cTblRecurring
    {
        public string RecurId {get;set;}
        public string ClientId {get;set;}
        public string SiteId {get;set;}
        public string SiteName {get;set;}
        public string PriceId {get;set;}
        public string Ticket {get;set;}
        /// <summary>
        /// Kept exactly as given or extracted, so a value such as "19.9" stays "19.9"; no rounding
        /// or number format is applied here.
        /// </summary>
        public string RebillAmt {get;set;}
        public string CardNumber {get;set;}
        public string ExpDate {get;set;}
        public string FirstName {get;set;}
        public string LastName {get;set;}
        public string ClientIP {get;set;}
        public string RebillCycle {get;set;}
        public string RebillMonth {get;set;}
        public string RebillDay {get;set;}
        public string RebillCount {get;set;}
        public string AmtCharged {get;set;}
        public string Active {get;set;}
        public string Invoice {get;set;}
        public string LastBillingDate {get;set;}
        public string LastRecurDate {get;set;}
        public string CardId {get;set;}
        public string AmountOwed {get;set;}
        public string NextBillingDate {get;set;}
        public string Attempts {get;set;}
        public string DeactivateReason {get;set;}
        public string ExpireDate {get;set;}
        public string LastResult {get;set;}
        public string NumOfPayments {get;set;}
        /// <summary>
        /// After Deserialize, a four-character value holds six characters, with the rebill day
        /// inserted after the first two; values of any other length are kept as read.
        /// </summary>
        public string StartMMYY { get; set; }
        public string SetUpdate { get; set; }
        public string CheckId   { get; set; }
        public string Email     { get; set; }
        public string CouponBalance { get; set; }

        /// <summary>
        /// Starts from Clear, so the fields that Describe and Serialize read hold empty strings
        /// rather than null.
        /// </summary>
        public cTblRecurring()
        {
            Clear();
        }

        /// <summary>
        /// Clear runs first, then each argument is stored unchanged, null included; the parameters
        /// follow the same field order as Describe and Serialize.
        /// </summary>
        public cTblRecurring(string recurid, string clientid, string siteid, string priceid, string ticket, string rebillamt, string cardnumber, string expdate, string firstname, string lastname, string clientip, string rebillcycle, string rebillmonth, string rebillday, string rebillcount, string amtcharged, string active, string invoice, string lastbillingdate, string lastrecurdate, string cardid, string amountowed, string nextbillingdate, string attempts, string deactivatereason, string expiredate, string lastresult, string numofpayments, string startmmyy, string setupdate, string checkid, string email, string couponbalance)
        {
            Clear();

            RecurId = recurid;
            ClientId = clientid;
            SiteId = siteid;
            PriceId = priceid;
            Ticket = ticket;
            RebillAmt = rebillamt;
            CardNumber = cardnumber;
            ExpDate = expdate;
            FirstName = firstname;
            LastName = lastname;
            ClientIP = clientip;
            RebillCycle = rebillcycle;
            RebillMonth = rebillmonth;
            RebillDay = rebillday;
            RebillCount = rebillcount;
            AmtCharged = amtcharged;
            Active = active;
            Invoice = invoice;
            LastBillingDate = lastbillingdate;
            LastRecurDate = lastrecurdate;
            CardId = cardid;
            AmountOwed = amountowed;
            NextBillingDate = nextbillingdate;
            Attempts = attempts;
            DeactivateReason = deactivatereason;
            ExpireDate = expiredate;
            LastResult = lastresult;
            NumOfPayments = numofpayments;
            StartMMYY = startmmyy;
            SetUpdate = setupdate;
            CheckId   = checkid;
            Email     = email;
            CouponBalance = couponbalance;
        }

        /// <summary>
        /// Sets the stored fields to empty strings; both constructors and Deserialize call it
        /// before assigning values.
        /// </summary>
        public void Clear()
        {
            RecurId = "";
            ClientId = "";
            SiteId = "";
            PriceId = "";
            Ticket = "";
            RebillAmt = "";
            CardNumber = "";
            ExpDate = "";
            FirstName = "";
            LastName = "";
            ClientIP = "";
            RebillCycle = "";
            RebillMonth = "";
            RebillDay = "";
            RebillCount = "";
            AmtCharged = "";
            Active = "";
            Invoice = "";
            LastBillingDate = "";
            LastRecurDate = "";
            CardId = "";
            AmountOwed = "";
            NextBillingDate = "";
            Attempts = "";
            DeactivateReason = "";
            ExpireDate = "";
            LastResult = "";
            NumOfPayments = "";
            StartMMYY = "";
            SetUpdate = "";
            CheckId   = "";
            Email     = "";
            CouponBalance = "";
        }

        /// <summary>
        /// Builds one line per field from the prefix, a lowercase label, " = ", the value and
        /// Environment.NewLine; only the CouponBalance label keeps its capitals. For example,
        /// prefix "  " with RecurId "17" gives the line "  recurid = 17". A null value prints as
        /// nothing, because string concatenation treats null as empty.
        /// </summary>
        public string Describe(string prefix = "")
        {
            string ret = "";
            ret += prefix + "recurid = " + RecurId + System.Environment.NewLine;
            ret += prefix + "clientid = " + ClientId + System.Environment.NewLine;
            ret += prefix + "siteid = " + SiteId + System.Environment.NewLine;
            ret += prefix + "priceid = " + PriceId + System.Environment.NewLine;
            ret += prefix + "ticket = " + Ticket + System.Environment.NewLine;
            ret += prefix + "rebillamt = " + RebillAmt + System.Environment.NewLine;
            ret += prefix + "cardnumber = " + CardNumber + System.Environment.NewLine;
            ret += prefix + "expdate = " + ExpDate + System.Environment.NewLine;
            ret += prefix + "firstname = " + FirstName + System.Environment.NewLine;
            ret += prefix + "lastname = " + LastName + System.Environment.NewLine;
            ret += prefix + "clientip = " + ClientIP + System.Environment.NewLine;
            ret += prefix + "rebillcycle = " + RebillCycle + System.Environment.NewLine;
            ret += prefix + "rebillmonth = " + RebillMonth + System.Environment.NewLine;
            ret += prefix + "rebillday = " + RebillDay + System.Environment.NewLine;
            ret += prefix + "rebillcount = " + RebillCount + System.Environment.NewLine;
            ret += prefix + "amtcharged = " + AmtCharged + System.Environment.NewLine;
            ret += prefix + "active = " + Active + System.Environment.NewLine;
            ret += prefix + "invoice = " + Invoice + System.Environment.NewLine;
            ret += prefix + "lastbillingdate = " + LastBillingDate + System.Environment.NewLine;
            ret += prefix + "lastrecurdate = " + LastRecurDate + System.Environment.NewLine;
            ret += prefix + "cardid = " + CardId + System.Environment.NewLine;
            ret += prefix + "amountowed = " + AmountOwed + System.Environment.NewLine;
            ret += prefix + "nextbillingdate = " + NextBillingDate + System.Environment.NewLine;
            ret += prefix + "attempts = " + Attempts + System.Environment.NewLine;
            ret += prefix + "deactivatereason = " + DeactivateReason + System.Environment.NewLine;
            ret += prefix + "expiredate = " + ExpireDate + System.Environment.NewLine;
            ret += prefix + "lastresult = " + LastResult + System.Environment.NewLine;
            ret += prefix + "numofpayments = " + NumOfPayments + System.Environment.NewLine;
            ret += prefix + "startmmyy = " + StartMMYY + System.Environment.NewLine;
            ret += prefix + "setupdate = " + SetUpdate + System.Environment.NewLine;
            ret += prefix + "checkid = " + CheckId    + System.Environment.NewLine;
            ret += prefix + "email = " + Email + System.Environment.NewLine;
            ret += prefix + "CouponBalance = " + CouponBalance + System.Environment.NewLine;
            return ret;
        }


        /// <summary>
        /// Nests each field in its own element, in the same order as Describe, and wraps the
        /// concatenated result in a tblRecurring element. The tag names written here are the ones
        /// Deserialize asks Utility.XMLExtract for, so adding or renaming a field means changing
        /// both methods.
        /// </summary>
        public string Serialize()
        {
            return Utility.xml("tblRecurring", Utility.xml("recurid", RecurId, true) + Utility.xml("clientid", ClientId, true) + Utility.xml("siteid", SiteId, true) + Utility.xml("priceid", PriceId, true) + Utility.xml("ticket", Ticket, true) + Utility.xml("rebillamt", RebillAmt, true) + Utility.xml("cardnumber", CardNumber, true) + Utility.xml("expdate", ExpDate, true) + Utility.xml("firstname", FirstName, true) + Utility.xml("lastname", LastName, true) + Utility.xml("clientip", ClientIP, true) + Utility.xml("rebillcycle", RebillCycle, true) + Utility.xml("rebillmonth", RebillMonth, true) + Utility.xml("rebillday", RebillDay, true) + Utility.xml("rebillcount", RebillCount, true) + Utility.xml("amtcharged", AmtCharged, true) + Utility.xml("active", Active, true) + Utility.xml("invoice", Invoice, true) + Utility.xml("lastbillingdate", LastBillingDate, true) + Utility.xml("lastrecurdate", LastRecurDate, true) + Utility.xml("cardid", CardId, true) + Utility.xml("amountowed", AmountOwed, true) + Utility.xml("nextbillingdate", NextBillingDate, true) + Utility.xml("attempts", Attempts, true) + Utility.xml("deactivatereason", DeactivateReason, true) + Utility.xml("expiredate", ExpireDate, true) + Utility.xml("lastresult", LastResult, true) + Utility.xml("numofpayments", NumOfPayments, true) + Utility.xml("startmmyy", StartMMYY, true) + Utility.xml("setupdate", SetUpdate, true) + Utility.xml("checkid", CheckId, true) + Utility.xml("email", Email, true) + Utility.xml("CouponBalance", CouponBalance, true), false);
        }

        /// <summary>
        /// Rebuilds the record from an XML string by pulling out each field's tag. A value written
        /// by Serialize comes back under the same name, except that a four-character StartMMYY is
        /// rewritten as described below.
        /// </summary>
        public void Deserialize(string xml)
        {
            Clear();

    
            RecurId = Utility.XMLExtract(xml, "recurid");
            ClientId = Utility.XMLExtract(xml, "clientid");
            SiteId = Utility.XMLExtract(xml, "siteid");
            PriceId = Utility.XMLExtract(xml, "priceid");
            Ticket = Utility.XMLExtract(xml, "ticket");
            RebillAmt = Utility.XMLExtract(xml, "rebillamt");
            CardNumber = Utility.XMLExtract(xml, "cardnumber");
            ExpDate = Utility.XMLExtract(xml, "expdate");
            FirstName = Utility.XMLExtract(xml, "firstname");
            LastName = Utility.XMLExtract(xml, "lastname");
            ClientIP = Utility.XMLExtract(xml, "clientip");
            RebillCycle = Utility.XMLExtract(xml, "rebillcycle");
            RebillMonth = Utility.XMLExtract(xml, "rebillmonth");
            // RebillDay has to be read before StartMMYY, because the StartMMYY rewrite below uses
            // it.
            RebillDay = Utility.XMLExtract(xml, "rebillday");
            RebillCount = Utility.XMLExtract(xml, "rebillcount");
            AmtCharged = Utility.XMLExtract(xml, "amtcharged");
            Active = Utility.XMLExtract(xml, "active");
            Invoice = Utility.XMLExtract(xml, "invoice");
            LastBillingDate = Utility.XMLExtract(xml, "lastbillingdate");
            LastRecurDate = Utility.XMLExtract(xml, "lastrecurdate");
            CardId = Utility.XMLExtract(xml, "cardid");
            AmountOwed = Utility.XMLExtract(xml, "amountowed");
            NextBillingDate = Utility.XMLExtract(xml, "nextbillingdate");
            Attempts = Utility.XMLExtract(xml, "attempts");
            DeactivateReason = Utility.XMLExtract(xml, "deactivatereason");
            ExpireDate = Utility.XMLExtract(xml, "expiredate");
            LastResult = Utility.XMLExtract(xml, "lastresult");
            NumOfPayments = Utility.XMLExtract(xml, "numofpayments");
            StartMMYY = Utility.XMLExtract(xml, "startmmyy");
            // Only a value of exactly four characters is rewritten. A value already six characters
            // long is left alone, so deserializing this record's own Serialize output again does
            // not insert the day a second time.
            if (StartMMYY.Length == 4)
            {
                string day;
                // A one-character day gets a leading zero. An empty RebillDay gives day "", which
                // leaves the value unchanged: "0325" stays "0325".
                if (RebillDay.Length == 1)
                    day = "0" + RebillDay;
                else
                    day = RebillDay;
                // The day goes between the first and last two characters: StartMMYY "0325" with
                // RebillDay "7" gives "03" + "07" + "25" = "030725"; with RebillDay "15" it gives
                // "031525".
                StartMMYY = StartMMYY.Substring(0, 2) + day + StartMMYY.Substring(2, 2);
            }

            SetUpdate = Utility.XMLExtract(xml, "setupdate");
            CheckId   = Utility.XMLExtract(xml, "checkid");
            Email     = Utility.XMLExtract(xml, "email");
            // Read with the same capitalised tag name that Serialize writes.
            CouponBalance = Utility.XMLExtract(xml, "CouponBalance");

        }
    }

}
