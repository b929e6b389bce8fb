/*
 * Text-reply counterpart of HttpPostReply with an integer response code and an extra datablock
 * string; Clear resets the code to -1 and each string to empty.
 */
namespace VelriDor
{
    public class HttpPostReplyText
    {
        public string response;
        public int responsecode;
        public string description;
        public string responseurl;
        public string datablock;
        public string recvdata;
        public string senddata;

        public void Clear()
        {
            response = "";
            responsecode = -1;
            description = "";
            responseurl = "";
            datablock = "";
            recvdata = "";
            senddata = "";
        } 
    }
}
