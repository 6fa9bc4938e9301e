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
            try
            {
                client = new LoginServiceClient();
                action(client.Query_Button_Right(prms),null);
                return;
            }
            catch (Exception e)
            {
                action(0, e);
                return;
            }
            finally
            {
                // A faulted WCF channel throws on Close, so it is aborted instead; otherwise Close
                // lets the session end normally.
                if (client != null)
                {
                    ICommunicationObject obj = (ICommunicationObject)client;
                    if (obj.State == CommunicationState.Faulted)
                    {
                        obj.Abort();
                    }
                    else
                    {
                        obj.Close();
                    }
                }
            }
        }
    }
}
