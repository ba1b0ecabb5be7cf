// Replacement for the FirebaseStorage.net package (not served here): only the members the app
// calls, asking a Firebase Storage server's REST API for an object's download URL.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase.Storage
{
    public class FirebaseStorage
    {
        public FirebaseStorage(string storageBucket)
        {
            StorageBucket = storageBucket;
        }

        internal string StorageBucket { get; }

        public FirebaseStorageReference Child(string childRoot)
        {
            return new FirebaseStorageReference(this, childRoot);
        }
    }

    public class FirebaseStorageReference
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly FirebaseStorage storage;
        private readonly string name;

        internal FirebaseStorageReference(FirebaseStorage storage, string name)
        {
            this.storage = storage;
            this.name = name;
        }

        /// <summary>
        /// Reads the object's metadata and returns its download URL; an error status throws.
        /// </summary>
        public async Task<string> GetDownloadUrlAsync()
        {
            var host = Environment.GetEnvironmentVariable("FIREBASE_STORAGE_EMULATOR_HOST");
            var baseUrl = string.IsNullOrEmpty(host)
                ? "https://firebasestorage.googleapis.com/v0/b/"
                : "http://" + host + "/v0/b/";
            var url = baseUrl + storage.StorageBucket + "/o/" + Uri.EscapeDataString(name);
            using (var response = await Client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                var metadata = JObject.Parse(await response.Content.ReadAsStringAsync());
                return url + "?alt=media&token=" + Uri.EscapeDataString((string)metadata["downloadTokens"]);
            }
        }
    }
}
