/*
 * Posts form-encoded data over HTTP and turns the reply into a reply object, reads and builds
 * simple XML with plain string operations, assembles POST query strings, and converts strings to
 * numbers, dates, booleans and amounts with fallbacks. HttpPost reads the reply body and pulls out
 * response, responseurl, responsecode and description through XMLExtract, which in turn runs
 * XMLDecode on the text between tags. HttpPostText keeps the raw body instead. Both fill failures
 * through FakeReply or FakeReplyText with "Error", so a WebException comes back as a reply object
 * rather than being thrown. Each HTTP call sets the process-wide
 * ServicePointManager.SecurityProtocol to TLS 1.2 before connecting.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace VelriDor
{
    public static class Utility
    {
        /// <summary>
        /// Null returns "", and "", "na" and "n/a" come back unchanged; the match is
        /// case-sensitive, so "NA" is parsed instead. Other text is parsed as a double in the
        /// current culture. Under en-US, "12.5" gives "$12.50", and text that does not parse, such
        /// as "abc", gives "$0.00".
        /// </summary>
        static public string FormatCurrency(string value)
        {
            // accepts a value; tries to convert it to double; uses the obscure {0:C} to format as currency
            if (((value != null) && (value.Length > 0) && (value != "na")) && (value != "n/a"))
            {
                // Starts from zero in currency form, so text that does not parse still returns a
                // currency string rather than the input.
                string f_value = String.Format("{0:C}", 0);
                double d;
                if (Double.TryParse(value, out d))
                {
                    f_value = String.Format("{0:C}", d);
                }
                return f_value;
            }
            // if we can't format it, pass it through
            else
            {
                if (value == null)
                {
                    return "";
                }
                else
                {
                    return value;
                }
            }
        }

        /// <summary>
        /// Fills the given reply in place and returns that same object. The response code is always
        /// the string "2", which every failure path of HttpPost uses.
        /// </summary>
        static public HttpPostReply FakeReply(HttpPostReply reply, string _response, string _description, string url)
        {
            reply.response = _response;
            reply.responsecode = "2";
            reply.description = _description;
            reply.responseurl = url;
            return reply;
        }

        /// <summary>
        /// Unlike FakeReply, the caller picks the numeric code; HttpPostText passes 0 for success
        /// and 2 for every error.
        /// </summary>
        static public HttpPostReplyText FakeReplyText(HttpPostReplyText reply, string _response, int code, string _description, string url)
        {
            reply.response = _response;
            reply.responsecode = code;
            reply.description = _description;
            reply.responseurl = url;
            return reply;
        }

        /// <summary>
        /// The timeout is in seconds, and 0 falls back to 30; for example, 45 sets a request
        /// timeout of 45000 ms. Only WebException is caught, so other exceptions, such as a
        /// malformed url rejected by WebRequest.Create, reach the caller.
        /// </summary>
        static public HttpPostReply HttpPost(string url, string postData, int timeout, IWebProxy proxy = null, bool usepreconfigproxy = false)
        {
            int cto = timeout;
            if (cto == 0) cto = 30;
            HttpPostReply obj = new HttpPostReply();
            obj.Clear();
            obj.senddata = postData;

            try
            {
                // Ensure the highest protocol is used to connect.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                // When usepreconfigproxy is false, the given proxy is assigned even if it is null,
                // and a null Proxy makes the request go direct. When it is true, the request keeps
                // its default proxy.
                if (!usepreconfigproxy) request.Proxy = proxy;
                request.Method = "POST";
                request.Timeout = 1000 * cto;
                request.ContentType = "application/x-www-form-urlencoded";
                // The length is counted in UTF-8 bytes, not characters, so it matches the array
                // written below; "é" counts as 2.
                request.ContentLength = Encoding.UTF8.GetByteCount(postData);

                byte[] sentData = Encoding.UTF8.GetBytes(postData);

                using (Stream sendStream = request.GetRequestStream())
                {
                    sendStream.Write(sentData, 0, sentData.Length);
                    sendStream.Close();
                }

                // GetResponse raises WebException for error statuses, which the catch below
                // handles. The non-OK branch here therefore sees only statuses that did not throw,
                // such as 204.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                //
                // note this use of "using" construct
                // its use means the resources of the object (in this case, stream)
                // will be disposed of even if exception henler is invoked
                //

                if (response != null)
                {
                    using (response)
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            using (Stream receiveStream = response.GetResponseStream())
                            {
                                using (StreamReader readStream = new StreamReader(receiveStream))
                                {
                                    obj.recvdata = readStream.ReadToEnd();
                                    string responseXML = obj.recvdata;
                                    // Each field is looked up by tag name without regard to case;
                                    // a missing tag leaves that field as an empty string.
                                    obj.response = XMLExtract(responseXML, "response");
                                    obj.responseurl = XMLExtract(responseXML, "responseurl");
                                    obj.responsecode = XMLExtract(responseXML, "responsecode");
                                    obj.description = XMLExtract(responseXML, "description");
                                }
                            }
                        }
                        else
                        {
                            // The status enum name is appended, so a 204 reads "Http returned an
                            // error code of NoContent".
                            obj = FakeReply(obj, "Error", "Http returned an error code of " + response.StatusCode.ToString(), url);
                        }
                    }
                }
                else
                {
                    obj = FakeReply(obj, "Error", "Http returned a null response", url);
                }
            }
            catch (WebException webException)
            {
                // Protocol errors carry the server's response, and its body becomes the
                // description. Failures with no response, such as a timeout or a name lookup
                // error, fall to the exception message instead.
                if (webException.Response != null)
                {
                    //
                    // note this use of "using" construct
                    // its use means the resources of the object (in this case, stream)
                    // will be disposed of even if exception henler is invoked
                    //
                    Stream receiveStream = ((HttpWebResponse)webException.Response).GetResponseStream();
                    using (StreamReader readStream = new StreamReader(receiveStream))
                    {
                        obj.recvdata = readStream.ReadToEnd();
                        obj = FakeReply(obj, "Error", obj.recvdata, url);
                    }
                }
                else
                {
                    string emsg = webException.Message;
                    if (string.IsNullOrEmpty(emsg)) emsg = "Exception in Utility.HttpPost()";
                    obj = FakeReply(obj, "Error", emsg, url);
                }
            }
            return obj;
        }

        /// <summary>
        /// Builds the request the same way as HttpPost but does not parse the reply. On 200 it
        /// reports "Success" with code 0 and description "OK", and copies the whole body into
        /// datablock. Any other outcome reports code 2 with the body or error message as the
        /// description.
        /// </summary>
        static internal HttpPostReplyText HttpPostText(string url, string postData, int timeout, IWebProxy proxy = null,
            bool usepreconfigproxy = false)
        {
            int cto = timeout;
            if (cto == 0) cto = 30;
            HttpPostReplyText obj = new HttpPostReplyText();
            obj.Clear();
            obj.senddata = postData;

            try
            {
                // Ensure the highest protocol is used to connect.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                if (!usepreconfigproxy) request.Proxy = proxy;
                request.Method = "POST";
                request.Timeout = 1000 * cto;
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = Encoding.UTF8.GetByteCount(postData);

                byte[] sentData = Encoding.UTF8.GetBytes(postData);

                using (Stream sendStream = request.GetRequestStream())
                {
                    sendStream.Write(sentData, 0, sentData.Length);
                    sendStream.Close();
                }

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();

                //
                // note this use of "using" construct
                // its use means the resources of the object (in this case, stream)
                // will be disposed of even if exception henler is invoked
                //

                if (response != null)
                {
                    using (response)
                    {
                        Stream receiveStream = response.GetResponseStream();
                        // Any failure while reading the body is swallowed, so the status code
                        // below still decides the reply. On a non-OK status, "No Data Received"
                        // then becomes the description.
                        try
                        {
                            using (StreamReader readStream = new StreamReader(receiveStream))
                            {
                                obj.recvdata = readStream.ReadToEnd();
                            }
                        }
                        catch
                        {
                            obj.recvdata = "No Data Received";
                        }

                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            obj = FakeReplyText(obj, "Success", 0, "OK", url);
                            obj.datablock = obj.recvdata;
                        }
                        else
                        {
                            obj = FakeReplyText(obj, "Error", 2, obj.recvdata, url);
                        }
                    }
                }
                else
                {
                    obj = FakeReplyText(obj, "Error", 2, "Http returned a null response", url);
                }
            }

            catch (WebException webException)
            {
                if (webException.Response != null)
                {
                    //
                    // note this use of "using" construct
                    // its use means the resources of the object (in this case, stream)
                    // will be disposed of even if exception henler is invoked
                    //
                    Stream receiveStream = ((HttpWebResponse)webException.Response).GetResponseStream();
                    using (StreamReader readStream = new StreamReader(receiveStream))
                    {
                        obj.recvdata = readStream.ReadToEnd();
                        obj = FakeReplyText(obj, "Error", 2, obj.recvdata, url);
                    }
                }
                else
                {
                    string emsg = webException.Message;
                    if (string.IsNullOrEmpty(emsg)) emsg = "Exception in Utility.HttpPostText()";
                    obj = FakeReplyText(obj, "Error", 2, emsg, url);
                }
            }
            return obj;
        }

        #region XMLEncode & XMLDecode

        /// <summary>
        /// "&amp;" is replaced first so the entities added by later replacements are not escaped
        /// again. "&lt;" becomes "&amp;lt;", not "&amp;amp;lt;". Null returns an empty string.
        /// </summary>
        static public string XMLEncode(string s)
        {
            if (s == null) return string.Empty;

            string r = s;
            r = r.Replace("&", "&amp;");
            r = r.Replace("<", "&lt;");
            r = r.Replace(">", "&gt;");
            r = r.Replace("'", "&apos;");
            r = r.Replace("\"", "&quot;");

            return r;
        }

        /// <summary>
        /// Every CR and LF is removed before decoding, so a multi-line value comes back joined on
        /// one line.
        /// </summary>
        static public string XMLDecode(string s)
        {
            if (s == null) return string.Empty;

            string r = s.Replace("\r", "");
            r = r.Replace("\n", "");
            r = r.Replace("&lt;", "<");
            r = r.Replace("&gt;", ">");
            r = r.Replace("&quot;", "\"");
            r = r.Replace("&apos;", "'");
            // "&amp;" is decoded last, so "&amp;lt;" becomes "&lt;" and is not turned into "<".
            r = r.Replace("&amp;", "&");

            return r;
        }
        #endregion XMLEncode & XMLDecode

        #region UrlEncode & UrlDecode

        /// <summary>
        /// Uri.EscapeDataString percent-encodes reserved characters: a space becomes "%20" and
        /// "&amp;" becomes "%26". The field helpers below do not encode values, so a value
        /// containing "&amp;" or "=" has to pass through here first.
        /// </summary>
        static public string UrlEncode(string s)
        {
            if (s == null) return string.Empty;
            
            return Uri.EscapeDataString(s); 
        }

        /// <summary>
        /// Uri.UnescapeDataString does not turn "+" into a space, so only percent-escapes are
        /// reversed.
        /// </summary>
        static public string UrlDecode(string s)
        {
            if (s == null) return string.Empty;
            
            return Uri.UnescapeDataString(s); 
        }

        #endregion UrlEncode & UrlDecode

        #region XML Helpers

        /// <summary>
        /// Matches tags regardless of case by searching an uppercased copy, then cuts the value
        /// from the original text, trims it and XML-decodes it. Only the first opening tag and the
        /// first closing tag are used. A tag with attributes, such as &lt;response id="1"&gt;, does
        /// not match the exact "&lt;RESPONSE&gt;" text. For example, "&lt;Response&gt; ok
        /// &lt;/Response&gt;" with token "response" gives "ok". A missing tag, an empty element, or
        /// a closing tag placed before the opening one all give "".
        /// </summary>
        static public string XMLExtract(string raw_xml, string token)
        {
            if ((raw_xml == null) || (token == null)) return string.Empty;

            string temp_xml = raw_xml.ToUpper();

            string open_tag = "<" + token.ToUpper() + ">";
            string close_tag = "</" + token.ToUpper() + ">";

            if (temp_xml.Contains(open_tag) && temp_xml.Contains(close_tag))
            {
                int left_pos = temp_xml.IndexOf(open_tag);
                int inner_left_pos = left_pos + open_tag.Length;

                int right_pos = temp_xml.IndexOf(close_tag);

                int inner_length = right_pos - inner_left_pos;

                if (inner_length > 0)
                {
                    return XMLDecode(raw_xml.Substring(inner_left_pos, inner_length).Trim());
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return string.Empty;
            }
        }

        // for when you want the value as an integer

        static public int XMLExtractI(string raw_xml, string token)
        {
            // A missing tag and a value that is not an integer both give 0, so a returned 0 cannot
            // tell them apart from a real 0.
            string s_result = XMLExtract(raw_xml, token);
            int i_result = 0;
            if (!int.TryParse(s_result, out i_result))
            {
                i_result = 0;
            }
            return i_result;
        }

        /// <summary>
        /// States of the character scanner in XMLExtractAll. The probation state means a '&lt;' was
        /// seen inside a body and the scanner is waiting to learn whether it starts a closing tag.
        /// </summary>
        private enum parse_mode
        {
            none = 0,
            starttag = 1,
            body = 2,
            probation = 3,
            endtag = 4
        }

        /// <summary>
        /// Scans character by character and adds each element's name and trimmed text to
        /// userfields. Tracing "&lt;a&gt;1&lt;/a&gt;&lt;b&gt;2&lt;/b&gt;" yields a=1 and b=2. Only
        /// a flat run of elements is read. With "&lt;root&gt;&lt;a&gt;1&lt;/a&gt;&lt;/root&gt;",
        /// the scanner adds root with an empty value and skips the inner element. The characters
        /// '/' and '&gt;' are taken as markup in every state, so "&lt;d&gt;1/2&lt;/d&gt;" yields
        /// "12". Entities are not decoded here, unlike in XMLExtract. raw_xml must not be null.
        /// </summary>
        static public void XMLExtractAll(string raw_xml, Dictionary<string, string> userfields, List<string> fields2skip)
        {
            parse_mode mode = parse_mode.none;
            string tag = "";
            string dat = "";
            foreach (char c in raw_xml.ToCharArray())
            {
                if (c == '<')
                {
                    switch (mode)
                    {
                        case parse_mode.none:
                            mode = parse_mode.starttag;
                            tag = "";
                            dat = "";
                            break;
                        case parse_mode.body:
                            mode = parse_mode.probation;
                            break;
                    }
                    continue;
                }
                if (c == '/')
                {
                    switch (mode)
                    {
                        case parse_mode.probation:
                            {
                                mode = parse_mode.endtag;
                                // The tag is uppercased before the lookup, so fields2skip has to
                                // hold uppercase names. A skipped tag is not cleared here; the
                                // next '<' seen in the none state resets it.
                                if (!fields2skip.Contains(tag.ToUpper()))
                                {
                                    // Dictionary.Add throws when a name repeats, whether across
                                    // calls or within one document, so duplicate element names
                                    // fail.
                                    userfields.Add(tag.Trim(), dat.Trim());
                                    tag = "";
                                    dat = "";
                                }
                            }
                            break;
                    }
                    continue;
                }
                if (c == '>')
                {
                    switch (mode)
                    {
                        case parse_mode.starttag:
                            mode = parse_mode.body;
                            break;
                        case parse_mode.endtag:
                            mode = parse_mode.none;
                            break;
                    }
                    continue;
                }
                switch (mode)
                {
                    case parse_mode.starttag:
                        tag += c;
                        break;
                    case parse_mode.body:
                        dat += c;
                        break;
                }
            }
        }

        #endregion XML Helpers

        #region - field concatenation helpers -

        //
        // The following methods simplify the coding of an HTTP POST string
        // by encapsulating recurring patterns- and taking care of pesky
        // details such as extranenous ampersands
        //

        static public string parameters(string parameter)
        {
            // Null, empty or whitespace-only input gives "". Use this for the first field of a
            // query string and wrap later fields in and().
            if (string.IsNullOrEmpty(parameter)) return "";
            if (parameter.Trim().Length == 0) return "";
            return parameter;
        }

        /// <summary>
        /// The "&amp;" is added only when the field is non-blank, so skipped optional fields leave
        /// no stray separator. For example, parameters(required("a","1")) + and(optional("b","")) +
        /// and(defaulted("c","","x")) gives "a=1&amp;c=x".
        /// </summary>
        static public string and(string nextparameter)
        {
            if (string.IsNullOrEmpty(nextparameter)) return "";
            if (nextparameter.Trim().Length == 0) return "";
            return "&" + nextparameter;
        }

        /// <summary>
        /// Always emits the name. A blank value gives "name=", while a non-blank value is kept
        /// untrimmed, so " 5 " stays " 5 ".
        /// </summary>
        static public string required(string fieldname, string fieldvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue)) return fieldname + "=";
            if (fieldvalue.Trim().Length == 0) return fieldname + "=";
            return fieldname + "=" + fieldvalue;
        }

        /// <summary>
        /// A null or whitespace-only value drops the field entirely, and and() then drops its
        /// separator too.
        /// </summary>
        static public string optional(string fieldname, string fieldvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue)) return "";
            if (fieldvalue.Trim().Length == 0) return "";
            return fieldname + "=" + fieldvalue;
        }

        /// <summary>
        /// The default replaces only a blank value and is inserted without any check, so a blank
        /// default gives "name=".
        /// </summary>
        static public string defaulted(string fieldname, string fieldvalue, string defaultvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue)) return fieldname + "=" + defaultvalue;
            if (fieldvalue.Trim().Length == 0) return fieldname + "=" + defaultvalue;
            return fieldname + "=" + fieldvalue;
        }

        /// <summary>
        /// With encode true, the value goes through XMLEncode, and a null value gives
        /// "&lt;name&gt;&lt;/name&gt;". Passing false inserts the value as is, which lets an
        /// already built fragment be nested. The field name is never encoded.
        /// </summary>
        static public string xml(string fieldname, string fieldvalue, bool encode = true)
        {
            if (encode)
            {
                return "<" + fieldname + ">" + XMLEncode(fieldvalue) + "</" + fieldname + ">";
            }
            else
            {
                return "<" + fieldname + ">" + fieldvalue + "</" + fieldname + ">";
            }
        }

        /// <summary>
        /// A blank value gives nothing; any other value is always XML-encoded.
        /// </summary>
        static public string optionalxml(string fieldname, string fieldvalue)
        {
            if (string.IsNullOrEmpty(fieldvalue)) return "";
            if (fieldvalue.Trim().Length == 0) return "";
            return xml(fieldname, fieldvalue);
        }

        /// <summary>
        /// The checks are substring tests, so "10" and "Yesterday" both give "yes", and anything
        /// else gives "no". A null argument throws.
        /// </summary>
        static public string yesno(string s)
        {
            if (s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1")) return "yes";
            return "no";
        }

        static public string optionalyesno(string s)
        {
            // When both sets match, yes wins: "10" contains both "1" and "0" and gives "yes".
            // "None" matches "NO" and gives "no". Text matching neither gives "", so the field can
            // be left out.
            bool yes = (s.ToUpper().Contains("YES") || s.ToUpper().Contains("TRUE") || s.ToUpper().Contains("1"));
            bool no = (s.ToUpper().Contains("NO") || s.ToUpper().Contains("FALSE") || s.ToUpper().Contains("0"));
            if (yes || no)
            {
                return yes ? "yes" : "no";
            }
            else
            {
                return "";
            }
        }

        #endregion

        #region safe conversion

        /// <summary>
        /// Null, non-numeric text, and values outside the int range such as "3000000000" all return
        /// the default.
        /// </summary>
        static public int safe_str_to_int(string s, int dflt)
        {
            int i = 0;
            if (Int32.TryParse(s, out i))
            {
                return i;
            }
            else
            {
                return dflt;
            }
        }

        /// <summary>
        /// Parsing uses the current culture and keeps any time part, so this behaves the same as
        /// safe_str_to_datetime.
        /// </summary>
        static public DateTime safe_str_to_date(string s, DateTime dflt)
        {
            DateTime d = dflt;
            if (DateTime.TryParse(s, out d))
            {
                return d;
            }
            else
            {
                return dflt;
            }
        }

        static public DateTime safe_str_to_datetime(string s, DateTime dflt)
        {
            DateTime d = dflt;
            if (DateTime.TryParse(s, out d))
            {
                return d;
            }
            else
            {
                return dflt;
            }
        }

        /// <summary>
        /// The argument must not be null, since Trim is called on it.
        /// </summary>
        static public bool safe_str_to_bool(string s, bool dflt)
        {
            // requires defaults for safety

            // see if something can be interpreted logically
            // if not return default value passed in

            bool b = dflt;

            // must include leading and traling bars to enable split-style search

            string test = "|" + s.Trim().ToUpper() + "|";
            string ytest = "|Y|YES|T|TRUE|1|";
            string ntest = "|N|NO|F|FALSE|0|";

            // The surrounding bars force a whole-token match: "YES" becomes "|YES|", which is
            // found, while "ES" becomes "|ES|", which is not. An empty string gives "||", which
            // matches neither list and falls to the default.
            if (ytest.Contains(test)) return true;
            if (ntest.Contains(test)) return false;

            return dflt;
        }

        /// <summary>
        /// Parses with the current culture; null or text that does not parse returns the default.
        /// </summary>
        static public double safe_str_to_double(string s, double dflt)
        {
            double d = 0;
            if (Double.TryParse(s, out d))
            {
                return d;
            }
            else
            {
                return dflt;
            }
        }

        /// <summary>
        /// The N format also inserts group separators in the current culture, so 1234.567 becomes
        /// "1,234.56" under en-US.
        /// </summary>
        static private string DecimalPlaceNoRounding(decimal d, int decimalPlaces = 2)
        {
            d -= d % (decimal)Math.Pow(10, -decimalPlaces);
            // The remainder past the wanted places is taken off in decimal, which holds 19.99
            // exactly, so digits past the wanted places are dropped, not rounded: 12.349 less
            // 0.009 gives 12.34. The remainder keeps the sign of the amount, so negative amounts
            // lose digits toward zero as well, and -12.349 gives -12.34.
            return string.Format("{0:N" + Math.Abs(decimalPlaces) + "}", d);
        }

        /// <summary>
        /// Returns the amount cut to two decimals as a formatted string: "1234.5" gives "1,234.50"
        /// under en-US. Input that does not parse returns dflt unchanged, not formatted.
        /// </summary>
        static public string safe_str_to_amount(string s, string dflt)
        {
            decimal d = 0;
            // Parsing follows the current culture, so the decimal and group separators depend on
            // the machine's settings, as does the N2 output. The styles are those Double.TryParse
            // takes by default, exponents included.
            if (Decimal.TryParse(s, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, null, out d))
            {
                // this prevents rounding up errors when stripping off unwanted decimal places
                // using .Net Math.Round 
                return DecimalPlaceNoRounding(d);
            }
            else
            {
                return dflt;
            }
        }

        #endregion
    }
}
