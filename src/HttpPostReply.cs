/*
 * Holds the outcome of one HTTP post returned by Utility.HttpPost, as strings: status fields plus
 * the raw data sent and received.
 */
namespace VelriDor
{
    public class HttpPostReply
    {
        public string response;
        public string responsecode;
        public string description;
        public string responseurl;
        public string recvdata;
        public string senddata;


        public void Clear()
        {
            response = "";
            responsecode = "";
            description = "";
            responseurl = "";
            recvdata = "";
            senddata = "";
        }
    }
}
