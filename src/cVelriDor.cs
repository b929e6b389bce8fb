/*
 * Client for a remote recurring service: each request method posts a serialized request object to
 * a fixed path under StatsURL and turns the answer into a typed reply. All five methods follow one
 * pattern. Each picks the URL, calls request.Serialize, replaces a zero timeout with 60 and posts
 * through Utility.HttpPost with this instance's Proxy and UsePreconfigProxy. It copies the raw
 * exchange into the reply when Debug is set, then either copies the transport failure or reads the
 * status fields and a datablock out of the received XML. Test is consulted only when a blank
 * TransURL or StatsURL needs a default.
 */
using System;

namespace VelriDor
{
    public class cVelriDor
    {
        /// <summary>
        /// Fallback base addresses. The transaction and stats ones are used while Test is false;
        /// the dev one serves for either property while Test is true.
        /// </summary>
        public static string default_transURL = "https://trans.taldeto.com";
        public static string default_statsURL = "https://stats.taldeto.com";
        public static string default_devURL   = "http://test.taldeto.com";

        /// <summary>
        /// When true, every request method copies the raw sent and received data into its reply, on
        /// failure as well as on success.
        /// </summary>
        private bool    _debug = false;
        public  bool    Debug { get { return _debug; } set { _debug = value; } }

        private bool    _test = false;
        public  bool    Test { get { return _test; } set { _test = value; } }

        /// <summary>
        /// Starts non-blank, and the setter replaces a blank value with a default before storing
        /// it.
        /// </summary>
        private string  _transURL  = "https://trans.taldeto.com";

        public  string TransURL
        {
            get
            {
                if (_transURL.Trim().Length > 0)
                    return _transURL;
                else
                    return (_test ? default_devURL : default_transURL);

            }
            // A blank or whitespace value is replaced by the default chosen from Test at the
            // moment of the call, so set Test before assigning a blank URL. With Test false,
            // assigning " " stores the production default, and turning Test on later does not
            // change it. The value must not be null, because it is trimmed.
            set
            {
                string newValue = (value.Trim().Length == 0 ? (_test ? default_devURL : default_transURL) : value);
                if (_transURL != newValue)
                {
                    _transURL = newValue;
                }
            }
        }

        private string _statsURL = "https://stats.taldeto.com";

        public string StatsURL
        {
            get
            {
                if (_statsURL.Trim().Length > 0)
                    return _statsURL;
                else
                    return (_test ? default_devURL : default_statsURL);

            }
            // Same rule as TransURL: a blank value takes the dev or stats default according to
            // Test at set time. Each request method appends a path starting with /recurring/ to
            // this value.
            set
            {
                string newValue = (value.Trim().Length == 0 ? (_test ? default_devURL : default_statsURL) : value);
                if (_statsURL != newValue)
                {
                    _statsURL = newValue;
                }
            }
        }

        /// <summary>
        /// Handed unchanged to every Utility.HttpPost call, together with UsePreconfigProxy.
        /// </summary>
        public System.Net.IWebProxy Proxy = null;
        public bool                 UsePreconfigProxy = false;

        /// <summary>
        /// Queries recurring records. An Active value of ALL in any letter case, such as "all",
        /// switches the endpoint to GetRecurringAll. A timeout of 0 means 60; any other value,
        /// negative ones included, is passed through as is.
        /// </summary>
        public cGetRecurringReply GetRecurring(cGetRecurringRequest request, int timeout = 60)
        {
            cGetRecurringReply reply = new cGetRecurringReply();
            
            string url = StatsURL + "/recurring/recurring.asmx/GetRecurring";
            if (request.Active.ToUpper() == "ALL")
                url = StatsURL + "/recurring/recurring.asmx/GetRecurringAll";

            string postdata = request.Serialize();

            if (timeout == 0)
                timeout = 60;

            HttpPostReply post_reply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);

            // The raw data is copied before the status check, so in Debug mode a failed post still
            // shows what was sent and received.
            if (Debug)
            {
                reply.SendData = post_reply.senddata;
                reply.RecvData = post_reply.recvdata;
            }

            // Compares the trimmed, upper-cased transport status with SUCCESS, so " success " also
            // passes. On any other status, the reply gets the transport's response, code,
            // description and URL, and no datablock is set.
            if (post_reply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.Response      = post_reply.response;
                reply.ResponseCode  = post_reply.responsecode;
                reply.Description   = post_reply.description;
                reply.ResponseUrl   = post_reply.responseurl;
                return reply;
            }


            // After a successful post, the status fields come from the XML body instead, so
            // reply.Response carries the service's own answer and callers still have to check it.
            string replydata = post_reply.recvdata;

            reply.Response      = Utility.XMLExtract(replydata, "response");
            reply.ResponseCode  = Utility.XMLExtract(replydata, "responsecode");
            reply.Description   = Utility.XMLExtract(replydata, "description");
            reply.ResponseUrl   = Utility.XMLExtract(replydata, "responseurl");

            // The content of the datablock element is handed whole to SetDataBlock on the reply.
            string datablock    = Utility.XMLExtract(replydata, "datablock");
            reply.SetDataBlock(datablock);

            return reply;
        }

        /// <summary>
        /// Takes the same steps as GetRecurring against the GetSingleRecurringRecord endpoint;
        /// there is no alternate URL here.
        /// </summary>
        public cGetSingleRecurringRecordReply GetSingleRecurringRecord(cGetSingleRecurringRecordRequest request, int timeout = 60)
        {
            cGetSingleRecurringRecordReply reply = new cGetSingleRecurringRecordReply();
            
            string url = StatsURL + "/recurring/recurring.asmx/GetSingleRecurringRecord";

            string postdata = request.Serialize();
            
            if (timeout == 0)
                timeout = 60;
            HttpPostReply post_reply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);

            if (Debug)
            {
                reply.SendData = post_reply.senddata;
                reply.RecvData = post_reply.recvdata;
            }


            if (post_reply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.Response = post_reply.response;
                reply.ResponseCode = post_reply.responsecode;
                reply.Description = post_reply.description;
                reply.ResponseUrl = post_reply.responseurl;
                return reply;
            }


            string replydata = post_reply.recvdata;

            reply.Response = Utility.XMLExtract(replydata, "response");
            reply.ResponseCode = Utility.XMLExtract(replydata, "responsecode");
            reply.Description = Utility.XMLExtract(replydata, "description");
            reply.ResponseUrl = Utility.XMLExtract(replydata, "responseurl");

            string datablock = Utility.XMLExtract(replydata, "datablock");
            reply.SetDataBlock(datablock);

            return reply;
        }

        /// <summary>
        /// Same steps for the GetRecurTrans endpoint, with the datablock passed to
        /// cGetRecurTransReply.SetDataBlock.
        /// </summary>
        public cGetRecurTransReply GetRecurTrans(cGetRecurTransRequest request, int timeout = 60)
        {
            cGetRecurTransReply reply = new cGetRecurTransReply();
            
            string url = StatsURL + "/recurring/recurring.asmx/GetRecurTrans";
            
            string postdata = request.Serialize();
            
            if (timeout == 0)
                timeout = 60;
            HttpPostReply post_reply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);

            if (Debug)
            {
                reply.SendData = post_reply.senddata;
                reply.RecvData = post_reply.recvdata;
            }


            if (post_reply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.Response = post_reply.response;
                reply.ResponseCode = post_reply.responsecode;
                reply.Description = post_reply.description;
                reply.ResponseUrl = post_reply.responseurl;
                return reply;
            }


            string replydata = post_reply.recvdata;

            reply.Response = Utility.XMLExtract(replydata, "response");
            reply.ResponseCode = Utility.XMLExtract(replydata, "responsecode");
            reply.Description = Utility.XMLExtract(replydata, "description");
            reply.ResponseUrl = Utility.XMLExtract(replydata, "responseurl");

            string datablock = Utility.XMLExtract(replydata, "datablock");
            reply.SetDataBlock(datablock);

            return reply;
        }

        /// <summary>
        /// Same steps for the GetRecurCheckTrans endpoint, the check-id counterpart of
        /// GetRecurTrans.
        /// </summary>
        public cGetRecurCheckTransReply GetRecurCheckTrans(cGetRecurCheckTransRequest request, int timeout = 60)
        {
            cGetRecurCheckTransReply reply = new cGetRecurCheckTransReply();
            
            string url = StatsURL + "/recurring/recurring.asmx/GetRecurCheckTrans";

            string postdata = request.Serialize();
            
            if (timeout == 0)
                timeout = 60;
            HttpPostReply post_reply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);

            if (Debug)
            {
                reply.SendData = post_reply.senddata;
                reply.RecvData = post_reply.recvdata;
            }


            if (post_reply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.Response = post_reply.response;
                reply.ResponseCode = post_reply.responsecode;
                reply.Description = post_reply.description;
                reply.ResponseUrl = post_reply.responseurl;
                return reply;
            }


            string replydata = post_reply.recvdata;

            reply.Response = Utility.XMLExtract(replydata, "response");
            reply.ResponseCode = Utility.XMLExtract(replydata, "responsecode");
            reply.Description = Utility.XMLExtract(replydata, "description");
            reply.ResponseUrl = Utility.XMLExtract(replydata, "responseurl");

            string datablock = Utility.XMLExtract(replydata, "datablock");
            reply.SetDataBlock(datablock);

            return reply;
        }

        /// <summary>
        /// Same steps for the PostRecurring endpoint. Success still depends first on a SUCCESS
        /// transport status and then on the response field in the returned body.
        /// </summary>
        public cPostRecurringReply PostRecurring(cPostRecurringRequest request, int timeout = 60)
        {
            cPostRecurringReply reply = new cPostRecurringReply();
            
            string url = StatsURL + "/recurring/recurring.asmx/PostRecurring";

            string postdata = request.Serialize();
            
            if (timeout == 0)
                timeout = 60;
            HttpPostReply post_reply = Utility.HttpPost(url, postdata, timeout, Proxy, UsePreconfigProxy);

            if (Debug)
            {
                reply.SendData = post_reply.senddata;
                reply.RecvData = post_reply.recvdata;
            }


            if (post_reply.response.Trim().ToUpper() != "SUCCESS")
            {
                reply.Response = post_reply.response;
                reply.ResponseCode = post_reply.responsecode;
                reply.Description = post_reply.description;
                reply.ResponseUrl = post_reply.responseurl;
                return reply;
            }


            string replydata = post_reply.recvdata;

            reply.Response = Utility.XMLExtract(replydata, "response");
            reply.ResponseCode = Utility.XMLExtract(replydata, "responsecode");
            reply.Description = Utility.XMLExtract(replydata, "description");
            reply.ResponseUrl = Utility.XMLExtract(replydata, "responseurl");

            string datablock = Utility.XMLExtract(replydata, "datablock");
            reply.SetDataBlock(datablock);

            return reply;
        }

        public string Version = "2.0.0";
    }
}
