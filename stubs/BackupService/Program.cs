// Stand-in for the maker's online backup service: the app's service contract as SOAP 1.1 at the
// address that the app's ServiceReferences.ClientConfig names. It keeps the backups in memory while it runs.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SoapCore;

namespace BackupService
{
    [ServiceContract(Namespace = "http://tempuri.org/")]
    public interface IServicePINSentry
    {
        [OperationContract]
        string SavePasswords(DateTime dBirth, string sNameHash, string sPWHash, string sText);

        [OperationContract]
        string RetrievePasswords(DateTime dBirth, string sNameHash, string sPWHash, out string sText);
    }

    public class clsServicePINSentry : IServicePINSentry
    {
        // backups under birth date, name hash and password hash
        static readonly ConcurrentDictionary<string, string> s_diBackups = new ConcurrentDictionary<string, string>();

        static string Key(DateTime dBirth, string sNameHash, string sPWHash)
        {
            return dBirth.ToString("yyyy-MM-dd") + "|" + sNameHash + "|" + sPWHash;
        }

        public string SavePasswords(DateTime dBirth, string sNameHash, string sPWHash, string sText)
        {
            s_diBackups[Key(dBirth, sNameHash, sPWHash)] = sText;
            return "Saved";
        }

        public string RetrievePasswords(DateTime dBirth, string sNameHash, string sPWHash, out string sText)
        {
            sText = s_diBackups.TryGetValue(Key(dBirth, sNameHash, sPWHash), out string s) ? s : "";
            return sText == "" ? "Not found" : "Found";
        }
    }

    public static class Program
    {
        // the service at the ClientConfig's address, built to be started
        public static WebApplication Build()
        {
            XDocument config = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "ServiceReferences.ClientConfig"));
            Uri uri = new Uri(config.Descendants("endpoint").First().Attribute("address").Value);
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Services.AddSoapCore();
            builder.Services.AddSingleton<clsServicePINSentry>();
            WebApplication app = builder.Build();
            app.Urls.Add(uri.GetLeftPart(UriPartial.Authority));
            ((IApplicationBuilder)app).UseSoapEndpoint<clsServicePINSentry>(uri.AbsolutePath, new SoapEncoderOptions(), SoapSerializer.DataContractSerializer);
            return app;
        }

        public static void Main()
        {
            Build().Run();
        }
    }
}
