namespace WcfLoginService.ClientData {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name="User", Namespace="http://schemas.datacontract.org/2004/07/WcfLoginService.ClientData")]
    public partial class User {
    }
}
