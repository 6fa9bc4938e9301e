namespace WcfLoginService.Clients {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LoginServiceClient : System.ServiceModel.ClientBase<WcfLoginService.Clients.ILoginService>, WcfLoginService.Clients.ILoginService {
        
        public LoginServiceClient() {
        }
        
        public WcfLoginService.ClientData.User AuthenticateUser(string username, string userpassword) {
            return base.Channel.AuthenticateUser(username, userpassword);
        }
        
        public WcfLoginService.ClientData.Menu[] GetMenuListByUserRole(string username) {
            return base.Channel.GetMenuListByUserRole(username);
        }
        
        public int Query_Button_Right(object[] parms) {
            return base.Channel.Query_Button_Right(parms);
        }
    }
}
