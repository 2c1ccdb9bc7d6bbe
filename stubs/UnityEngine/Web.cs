// Stand-in for the Unity engine: WWW and WWWForm, a real HTTP GET or POST through HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        readonly List<(string name, byte[] data, string fileName)> files = new List<(string, byte[], string)>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            files.Add((fieldName, contents, fileName));
        }

        /// <summary>
        /// A form with binary data goes as multipart/form-data, one with fields only as URL-encoded.
        /// </summary>
        internal HttpContent Content()
        {
            if (files.Count == 0)
                return new FormUrlEncodedContent(fields);
            var content = new MultipartFormDataContent();
            foreach (var field in fields)
                content.Add(new StringContent(field.Value), field.Key);
            foreach (var file in files)
                content.Add(new ByteArrayContent(file.data), file.name, file.fileName);
            return content;
        }
    }

    /// <summary>
    /// Starts the request at once; a coroutine that yields it resumes when it has finished. error is set when
    /// the request fails or its status is not a success.
    /// </summary>
    public class WWW
    {
        public string url, text, error;
        readonly Task request;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            request = Fetch(form);
        }

        public bool isDone { get { return request.IsCompleted; } }

        public Texture2D texture { get { return new Texture2D(1, 1); } }

        internal bool Wait(float seconds)
        {
            return request.Wait(TimeSpan.FromSeconds(seconds));
        }

        /// <summary>
        /// As OpenSSL does, trusts the certificates in the file that SSL_CERT_FILE names in place of the system's.
        /// </summary>
        static SocketsHttpHandler Handler()
        {
            var handler = new SocketsHttpHandler();
            var file = Environment.GetEnvironmentVariable("SSL_CERT_FILE");
            if (file != null)
            {
                handler.SslOptions.CertificateChainPolicy = new X509ChainPolicy { TrustMode = X509ChainTrustMode.CustomRootTrust };
                handler.SslOptions.CertificateChainPolicy.CustomTrustStore.ImportFromPemFile(file);
            }
            return handler;
        }

        async Task Fetch(WWWForm form)
        {
            try
            {
                using (var client = new HttpClient(Handler()))
                using (var response = form == null ? await client.GetAsync(url) : await client.PostAsync(url, form.Content()))
                {
                    text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync());
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
