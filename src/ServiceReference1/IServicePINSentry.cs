namespace PIN_Sentry.ServiceReference1 {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="ServiceReference1.IServicePINSentry")]
    public interface IServicePINSentry {
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IServicePINSentry/Ping", ReplyAction="http://tempuri.org/IServicePINSentry/PingResponse")]
        System.IAsyncResult BeginPing(int iIn, System.AsyncCallback callback, object asyncState);
        
        int EndPing(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IServicePINSentry/SavePasswords", ReplyAction="http://tempuri.org/IServicePINSentry/SavePasswordsResponse")]
        System.IAsyncResult BeginSavePasswords(System.DateTime dBirth, string sNameHash, string sPWHash, string sText, System.AsyncCallback callback, object asyncState);
        
        string EndSavePasswords(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://tempuri.org/IServicePINSentry/RetrievePasswords", ReplyAction="http://tempuri.org/IServicePINSentry/RetrievePasswordsResponse")]
        System.IAsyncResult BeginRetrievePasswords(System.DateTime dBirth, string sNameHash, string sPWHash, System.AsyncCallback callback, object asyncState);
        
        string EndRetrievePasswords(out string sText, System.IAsyncResult result);
    }
}
