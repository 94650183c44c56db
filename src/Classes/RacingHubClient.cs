using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace TeamTelemetry_F1_2022.Classes
{
    // What is sent to racingHub at the end of a session
    public class RacingHubResults
    {
        public string Track { get; set; } = "";
        public string Session { get; set; } = "";
        public string Date { get; set; } = "";
        public List<ResultEntry> Results { get; set; } = new List<ResultEntry>();
    }

    // racingHub league site: GET {url}/api/users?key=.. (JSON list of user names), POST {url}/api/results?key=.. (JSON RacingHubResults)
    public class RacingHubClient
    {
        private static readonly HttpClient http = new HttpClient() { Timeout = TimeSpan.FromSeconds(10) };
        private readonly string baseUrl;
        private readonly string key;

        public RacingHubClient(string baseUrl, string key)
        {
            this.baseUrl = baseUrl.TrimEnd('/');
            this.key = key;
        }

        private string Url(string what) => baseUrl + "/api/" + what + "?key=" + Uri.EscapeDataString(key);

        // Users of the league the key belongs to; a refused key throws HttpRequestException
        public async Task<List<string>> GetUsersAsync()
        {
            using (var r = await http.GetAsync(Url("users")))
            {
                r.EnsureSuccessStatusCode();
                return JsonConvert.DeserializeObject<List<string>>(await r.Content.ReadAsStringAsync()) ?? new List<string>();
            }
        }

        public async Task SendResultsAsync(RacingHubResults results)
        {
            var content = new StringContent(JsonConvert.SerializeObject(results), Encoding.UTF8, "application/json");
            using (var r = await http.PostAsync(Url("results"), content))
            {
                r.EnsureSuccessStatusCode();
            }
        }
    }
}
