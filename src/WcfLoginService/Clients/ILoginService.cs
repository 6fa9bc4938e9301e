namespace WcfLoginService.Clients {
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.valrevik.com/WcfLoginService", ConfigurationName="WcfLoginService.Clients.ILoginService")]
    public interface ILoginService {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.valrevik.com/WcfLoginService/ILoginService/AuthenticateUser", ReplyAction="http://www.valrevik.com/WcfLoginService/ILoginService/AuthenticateUserResponse")]
        WcfLoginService.ClientData.User AuthenticateUser(string username, string userpassword);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.valrevik.com/WcfLoginService/ILoginService/GetMenuListByUserRole", ReplyAction="http://www.valrevik.com/WcfLoginService/ILoginService/GetMenuListByUserRoleResponse")]
        WcfLoginService.ClientData.Menu[] GetMenuListByUserRole(string username);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.valrevik.com/WcfLoginService/ILoginService/Query_Button_Right", ReplyAction="http://www.valrevik.com/WcfLoginService/ILoginService/Query_Button_RightResponse")]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(object[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WcfLoginService.ClientData.User))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WcfLoginService.ClientData.Menu[]))]
        [System.ServiceModel.ServiceKnownTypeAttribute(typeof(WcfLoginService.ClientData.Menu))]
        int Query_Button_Right(object[] parms);
    }
}
