/*
 * Unit tests for the record and reply classes that run without a network. Each test builds XML by
 * hand or from a Serialize call, then checks what Deserialize, SetDataBlock and Serialize produce.
 * They pin several rules the service tests depend on. A four-character start date is widened with
 * the rebill day, and record tags are matched in any case. The record count comes from the
 * response code only when no records are present. Values holding XML-special characters survive a
 * full round trip.
 */
using System.Linq;
using VelriDor;
using Xunit;

namespace VelriDor.Tests
{
    public class RecordTests
    {
        /// <summary>
        /// The expected values show the widening rule. The rebill day, padded to two digits, goes
        /// between month and year: 0725 with 3 becomes 070325, and with 12 becomes 071225. A blank
        /// rebill day, or a value that is already six characters, is left alone.
        /// </summary>
        [Theory]
        [InlineData("0725", "3", "070325")]
        [InlineData("0725", "12", "071225")]
        [InlineData("0725", "", "0725")]
        [InlineData("070325", "3", "070325")]
        public void cTblRecurring_Deserialize_WidensAFourCharacterStartWithRebillDay(string startmmyy, string rebillday, string expected)
        {
            cTblRecurring recurring = new cTblRecurring();
            recurring.Deserialize("<tblRecurring><rebillday>" + rebillday + "</rebillday><startmmyy>" + startmmyy + "</startmmyy></tblRecurring>");
            Assert.Equal(expected, recurring.StartMMYY);
        }

        [Fact]
        public void cGetRecurringReply_SetDataBlock_SplitsEveryRecord()
        {
            cGetRecurringReply reply = new cGetRecurringReply();
            reply.ResponseCode = "2";
            // The second record's tag is upper case and still splits out. It has no firstname,
            // which reads back as an empty string rather than null.
            reply.SetDataBlock("<datablock><tblRecurring><recurid>1</recurid><firstname>Ada</firstname></tblRecurring><TBLRECURRING><recurid>2</recurid></TBLRECURRING></datablock>");
            Assert.Equal(new[] { "1", "2" }, reply.TbleRecurrings.Select(r => r.RecurId));
            Assert.Equal("Ada", reply.TbleRecurrings[0].FirstName);
            Assert.Equal("", reply.TbleRecurrings[1].FirstName);
            // Even though ResponseCode is 2, count stays 0 when the block holds records.
            Assert.Equal(0, reply.count);
        }

        [Theory]
        [InlineData("12", 12)]
        [InlineData("", 0)]
        public void cGetRecurringReply_SetDataBlock_TakesCountFromResponseCodeWithoutRecords(string responsecode, int count)
        {
            cGetRecurringReply reply = new cGetRecurringReply();
            reply.ResponseCode = responsecode;
            // With an empty block, count is parsed from ResponseCode instead: 12 gives 12, and a
            // blank gives 0.
            reply.SetDataBlock("");
            Assert.Equal(count, reply.count);
            Assert.Empty(reply.TbleRecurrings);
        }

        [Fact]
        public void cGetRecurTransReply_SetDataBlock_SplitsEveryRecordAndDropsTrailingText()
        {
            cGetRecurTransReply reply = new cGetRecurTransReply();
            // The trailing id 3 sits outside any record element and is dropped, so only ids 1 and
            // 2 come back.
            reply.SetDataBlock("<tblRecurTrans><id>1</id><cardid>9</cardid></tblRecurTrans><tblRecurTrans><id>2</id><amount>5.00</amount></tblRecurTrans><id>3</id>");
            Assert.Equal(new[] { "1", "2" }, reply.TblRecurringTransactions.Select(t => t.Id));
            Assert.Equal("9", reply.TblRecurringTransactions[0].CardId);
            Assert.Equal("5.00", reply.TblRecurringTransactions[1].Amount);
        }

        [Fact]
        public void Records_SurviveASerializeDeserializeRoundTrip()
        {
            cTblRecurring recurring = new cTblRecurring();
            recurring.RecurId = "5";
            recurring.LastName = "A & B";
            recurring.RebillDay = "3";
            recurring.StartMMYY = "0725";
            recurring.CouponBalance = "1.50";
            cTblRecurring recurringBack = new cTblRecurring();
            recurringBack.Deserialize(recurring.Serialize());
            // StartMMYY returns as 070325 rather than 0725, because the serialized rebill day 3
            // widens it on the way back in. The ampersand in the last name survives escaping.
            Assert.Equal(new[] { "5", "A & B", "3", "070325", "1.50" }, new[] { recurringBack.RecurId, recurringBack.LastName, recurringBack.RebillDay, recurringBack.StartMMYY, recurringBack.CouponBalance });

            cTblRecurringTransaction transaction = new cTblRecurringTransaction();
            transaction.Id = "7";
            transaction.LastName = "A & B";
            transaction.CardId = "201";
            cTblRecurringTransaction transactionBack = new cTblRecurringTransaction();
            transactionBack.Deserialize(transaction.Serialize());
            Assert.Equal(new[] { "7", "A & B", "201" }, new[] { transactionBack.Id, transactionBack.LastName, transactionBack.CardId });

            cTblRecurringCheckTransaction check = new cTblRecurringCheckTransaction();
            check.Id = "8";
            check.LastName = "A & B";
            check.CheckId = "301";
            cTblRecurringCheckTransaction checkBack = new cTblRecurringCheckTransaction();
            checkBack.Deserialize(check.Serialize());
            Assert.Equal(new[] { "8", "A & B", "301" }, new[] { checkBack.Id, checkBack.LastName, checkBack.CheckId });

            cGetRecurringReply reply = new cGetRecurringReply();
            reply.ResponseCode = "0";
            reply.TbleRecurrings.Add(recurring);
            cTblRecurring second = new cTblRecurring();
            second.RecurId = "6";
            second.FirstName = "<Ada>";
            reply.TbleRecurrings.Add(second);
            cGetRecurringReply replyBack = new cGetRecurringReply();
            // The reply carries each record's serialized XML, yet the FirstName <Ada> comes back
            // intact. Its brackets are therefore escaped on output and decoded on input rather
            // than read as a tag.
            replyBack.Deserialize(reply.Serialize());
            Assert.Equal("0", replyBack.ResponseCode);
            Assert.Equal(new[] { "5", "6" }, replyBack.TbleRecurrings.Select(r => r.RecurId));
            Assert.Equal("A & B", replyBack.TbleRecurrings[0].LastName);
            Assert.Equal("<Ada>", replyBack.TbleRecurrings[1].FirstName);
        }

        [Fact]
        public void cGetRecurringRequest_Serialize_LeavesOutActiveWhenAll()
        {
            cGetRecurringRequest request = new cGetRecurringRequest();
            // Lower-case all is enough to leave the active element out, so the check ignores case.
            // The body is a form field named XMLRecurGet whose value is the request XML.
            request.Active = "all";
            Assert.StartsWith("XMLRecurGet=<request><startrecurid></startrecurid>", request.Serialize());
            Assert.DoesNotContain("<active>", request.Serialize());
            request.Active = "Y";
            // With a real value, the active element sits between rebillday and startrecurdate, so
            // the element order is fixed.
            Assert.Contains("<rebillday></rebillday><active>Y</active><startrecurdate>", request.Serialize());
        }
    }
}
