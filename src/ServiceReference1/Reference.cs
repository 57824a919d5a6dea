namespace PIN_Sentry.ServiceReference1 {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class PingCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public PingCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public int Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((int)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SavePasswordsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public SavePasswordsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class RetrievePasswordsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        public RetrievePasswordsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <remarks/>
        public string sText {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
        
        /// <remarks/>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[1]));
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class ServicePINSentryClient : System.ServiceModel.ClientBase<PIN_Sentry.ServiceReference1.IServicePINSentry>, PIN_Sentry.ServiceReference1.IServicePINSentry {
        
        public ServicePINSentryClient() : 
                base(new System.ServiceModel.BasicHttpBinding() { MaxReceivedMessageSize = 2147483647 }, new System.ServiceModel.EndpointAddress(GetEndpointAddress())) {
        }
        
        public event System.EventHandler<SavePasswordsCompletedEventArgs> SavePasswordsCompleted;
        
        public event System.EventHandler<RetrievePasswordsCompletedEventArgs> RetrievePasswordsCompleted;
        
        // The endpoint's address from ServiceReferences.ClientConfig, the settings file shipped beside the app.
        private static string GetEndpointAddress() {
            System.Xml.Linq.XDocument config = System.Xml.Linq.XDocument.Load(System.IO.Path.Combine(System.AppContext.BaseDirectory, "ServiceReferences.ClientConfig"));
            return System.Linq.Enumerable.First(config.Descendants("endpoint")).Attribute("address").Value;
        }
        
        System.IAsyncResult PIN_Sentry.ServiceReference1.IServicePINSentry.BeginPing(int iIn, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPing(iIn, callback, asyncState);
        }
        
        int PIN_Sentry.ServiceReference1.IServicePINSentry.EndPing(System.IAsyncResult result) {
            return base.Channel.EndPing(result);
        }
        
        System.IAsyncResult PIN_Sentry.ServiceReference1.IServicePINSentry.BeginSavePasswords(System.DateTime dBirth, string sNameHash, string sPWHash, string sText, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSavePasswords(dBirth, sNameHash, sPWHash, sText, callback, asyncState);
        }
        
        string PIN_Sentry.ServiceReference1.IServicePINSentry.EndSavePasswords(System.IAsyncResult result) {
            return base.Channel.EndSavePasswords(result);
        }
        
        System.IAsyncResult PIN_Sentry.ServiceReference1.IServicePINSentry.BeginRetrievePasswords(System.DateTime dBirth, string sNameHash, string sPWHash, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRetrievePasswords(dBirth, sNameHash, sPWHash, callback, asyncState);
        }
        
        string PIN_Sentry.ServiceReference1.IServicePINSentry.EndRetrievePasswords(out string sText, System.IAsyncResult result) {
            return base.Channel.EndRetrievePasswords(out sText, result);
        }
        
        public void SavePasswordsAsync(System.DateTime dBirth, string sNameHash, string sPWHash, string sText) {
            base.InvokeAsync(
                (inValues, callback, asyncState) => ((PIN_Sentry.ServiceReference1.IServicePINSentry)(this)).BeginSavePasswords(((System.DateTime)(inValues[0])), ((string)(inValues[1])), ((string)(inValues[2])), ((string)(inValues[3])), callback, asyncState),
                new object[] { dBirth, sNameHash, sPWHash, sText },
                result => new object[] { ((PIN_Sentry.ServiceReference1.IServicePINSentry)(this)).EndSavePasswords(result) },
                state => {
                    InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                    this.SavePasswordsCompleted?.Invoke(this, new SavePasswordsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
                },
                null);
        }
        
        public void RetrievePasswordsAsync(System.DateTime dBirth, string sNameHash, string sPWHash) {
            base.InvokeAsync(
                (inValues, callback, asyncState) => ((PIN_Sentry.ServiceReference1.IServicePINSentry)(this)).BeginRetrievePasswords(((System.DateTime)(inValues[0])), ((string)(inValues[1])), ((string)(inValues[2])), callback, asyncState),
                new object[] { dBirth, sNameHash, sPWHash },
                result => {
                    string sText;
                    string retVal = ((PIN_Sentry.ServiceReference1.IServicePINSentry)(this)).EndRetrievePasswords(out sText, result);
                    return new object[] { sText, retVal };
                },
                state => {
                    InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                    this.RetrievePasswordsCompleted?.Invoke(this, new RetrievePasswordsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
                },
                null);
        }
    }
}
