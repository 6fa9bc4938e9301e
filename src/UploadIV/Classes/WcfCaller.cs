using System;
using System.ServiceModel;
using WcfLoginService.Clients;

namespace UploadIV.Classes
{
    public class WcfCaller
    {

        /// <summary>
        /// 获取节点权限
        /// </summary>
        /// <param name="prms"></param>
        /// <param name="action"></param>
        public static void Query_Button_Right(Action<int, Exception> action, object[] prms)
        {
            LoginServiceClient client = null;
            int right;
            try
            {
                client = new LoginServiceClient();
                right = client.Query_Button_Right(prms);
            }
            catch (Exception e)
            {
                action(0, e);
                return;
            }
            finally
            {
                // A faulted WCF channel throws on Close, so it is aborted instead; otherwise Close
                // lets the session end normally, and a Close that fails aborts the channel too.
                if (client != null)
                {
                    if (client.State == CommunicationState.Faulted)
                    {
                        client.Abort();
                    }
                    else
                    {
                        try { client.Close(); } catch (Exception) { client.Abort(); }
                    }
                }
            }
            // The result is handed on once the call has ended, so the action runs only once.
            action(right, null);
        }
    }
}
