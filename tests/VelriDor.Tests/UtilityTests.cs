/*
 * Unit tests for the static Utility helpers that build form posts and XML and read values back out
 * of replies. Each test feeds edge cases such as blank or null input, odd letter case and mixed
 * entities, then checks the exact string returned. Together they fix how blanks are dropped or
 * defaulted, and how escaping and amount formatting behave.
 */
using System.Collections.Generic;
using System.Globalization;
using VelriDor;
using Xunit;

namespace VelriDor.Tests
{
    public class UtilityTests
    {
        [Fact]
        public void XMLExtract_FindsTagsInAnyCaseTrimsAndDecodes()
        {
            // Tags match regardless of case, and values are trimmed. The description decodes only
            // once: &amp;amp; becomes &amp;, not &. The CR LF pair is dropped, leaving the space
            // that followed it.
            string xml = "<Reply><RESPONSE> Success </RESPONSE><description>a &lt;b&gt;\r\n &amp;amp; c</description><count>12</count><empty></empty></Reply>";
            Assert.Equal("Success", Utility.XMLExtract(xml, "response"));
            Assert.Equal("a <b> &amp; c", Utility.XMLExtract(xml, "Description"));
            Assert.Equal("", Utility.XMLExtract(xml, "missing"));
            Assert.Equal("", Utility.XMLExtract(xml, "empty"));
            // A null document gives an empty string. XMLExtractI returns 0 for a value that is not
            // a number, such as Success.
            Assert.Equal("", Utility.XMLExtract(null, "response"));
            Assert.Equal(12, Utility.XMLExtractI(xml, "count"));
            Assert.Equal(0, Utility.XMLExtractI(xml, "response"));
        }

        [Fact]
        public void XMLExtractAll_StoresEachFieldTrimmedAndLeavesOutTheSkipList()
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            // The skip list matches Password despite the different case, so only two fields are
            // stored. Each is keyed by its tag name as written.
            Utility.XMLExtractAll("<recurid>5</recurid><Password>secret</Password><Email> a@b.c </Email>", fields, new List<string> { "PASSWORD" });
            Assert.Equal(2, fields.Count);
            Assert.Equal("5", fields["recurid"]);
            Assert.Equal("a@b.c", fields["Email"]);
        }

        [Fact]
        public void XMLEncode_EscapesAmpersandFirst_XMLDecode_DecodesItLast()
        {
            // Encoding the ampersand first turns the already-escaped &lt; into &amp;lt; instead of
            // leaving it as an entity. Decoding the ampersand last turns that back into the text
            // &lt; rather than into <.
            Assert.Equal("&amp;lt;&lt;&gt;&apos;&quot;", Utility.XMLEncode("&lt;<>'\""));
            Assert.Equal("&lt;<>'\"", Utility.XMLDecode("&amp;lt;&lt;&gt;&apos;&quot;"));
            Assert.Equal("", Utility.XMLEncode(null));
        }

        [Fact]
        public void FormPostBuilders_SendRequiredAndDefaultedFieldsAndDropBlankOnes()
        {
            Assert.Equal("name=", Utility.required("name", " "));
            Assert.Equal("name=Ada", Utility.required("name", "Ada"));
            Assert.Equal("", Utility.optional("name", " "));
            Assert.Equal("name=Ada", Utility.optional("name", "Ada"));
            Assert.Equal("cycle=M", Utility.defaulted("cycle", "", "M"));
            Assert.Equal("cycle=Q", Utility.defaulted("cycle", "Q", "M"));
            Assert.Equal("", Utility.parameters(" "));
            // A blank optional field makes and return nothing, so no doubled or trailing &
            // appears.
            Assert.Equal("a=1&b=2", Utility.parameters(Utility.required("a", "1")) + Utility.and(Utility.optional("c", "")) + Utility.and(Utility.required("b", "2")));
            Assert.Equal("", Utility.optionalxml("note", " "));
            // optionalxml escapes its value, so <x> is sent as &lt;x&gt;.
            Assert.Equal("<note>&lt;x&gt;</note>", Utility.optionalxml("note", "<x>"));
        }

        [Fact]
        public void YesNo_MatchesAnywhereAndOptionalYesNoIsBlankWhenNeither()
        {
            Assert.Equal("yes", Utility.yesno("True"));
            Assert.Equal("no", Utility.yesno("off"));
            Assert.Equal("yes", Utility.optionalyesno("yes"));
            Assert.Equal("no", Utility.optionalyesno("False"));
            Assert.Equal("", Utility.optionalyesno("maybe"));
            // The string 10 maps to yes, while maybe matches neither and gives an empty string.
            Assert.Equal("yes", Utility.optionalyesno("10"));
        }

        [Fact]
        public void SafeStrToBool_TakesWholeWordsAndFallsBackToTheDefault()
        {
            Assert.True(Utility.safe_str_to_bool(" yes ", false));
            Assert.False(Utility.safe_str_to_bool("f", true));
            // YE gives true, which is also the default passed in.
            Assert.True(Utility.safe_str_to_bool("YE", true));
            Assert.False(Utility.safe_str_to_bool("", false));
        }

        [Fact]
        public void FormatCurrency_PassesThroughWhatItCannotFormat()
        {
            Assert.Equal("", Utility.FormatCurrency(null));
            Assert.Equal("", Utility.FormatCurrency(""));
            // Text that is not a number, such as na or n/a, comes back unchanged instead of
            // failing.
            Assert.Equal("na", Utility.FormatCurrency("na"));
            Assert.Equal("n/a", Utility.FormatCurrency("n/a"));
        }

        [Fact]
        public void SafeStrToAmount_KeepsCentsAndDropsFurtherDigitsWithoutRounding()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The invariant culture fixes the decimal point and comma grouping in the expected
            // strings. The finally block restores the thread's culture for later tests.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal("19.99", Utility.safe_str_to_amount("19.99", ""));
                Assert.Equal("0.29", Utility.safe_str_to_amount("0.29", ""));
                Assert.Equal("9.95", Utility.safe_str_to_amount("9.95", ""));
                // Extra digits are cut, not rounded: 12.349 gives 12.34, and -12.349 gives -12.34,
                // toward zero.
                Assert.Equal("12.34", Utility.safe_str_to_amount("12.349", ""));
                Assert.Equal("-12.34", Utility.safe_str_to_amount("-12.349", ""));
                // Short amounts are padded to two places and grouped, so 1234.5 gives 1,234.50.
                // Text that cannot be parsed yields the supplied default.
                Assert.Equal("1,234.50", Utility.safe_str_to_amount("1234.5", ""));
                Assert.Equal("none", Utility.safe_str_to_amount("abc", "none"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }
    }
}
