using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json.Nodes;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tallarel.Api.Tests
{
    // The started site (run.sh start), the Telegram stand-in, and the database for arranging rows
    // that no endpoint writes.
    public static class Site
    {
        private static readonly HttpClient http = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:8080/") };
        private static readonly Random random = new Random();

        public static JsonNode Get(string path) => JsonNode.Parse(http.GetStringAsync(path).Result);

        public static JsonNode Post(string path, object body = null, string apiKey = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = body == null ? null : JsonContent.Create(body) };
            if (apiKey != null) request.Headers.Add("apikey", apiKey);
            return JsonNode.Parse(http.Send(request).Content.ReadAsStringAsync().Result);
        }

        // The messages the bot sent to a chat, as the stand-in kept them.
        public static JsonArray BotMessages(string chatId) =>
            JsonNode.Parse(http.GetStringAsync("http://127.0.0.1:8081/messages/" + Uri.EscapeDataString(chatId)).Result)["result"].AsArray();

        public static object Sql(string sql, params object[] values)
        {
            using var db = new NpgsqlConnection("Host=127.0.0.1;Database=tallarel;Username=tallarel;Password=tallarel");
            db.Open();
            using var command = new NpgsqlCommand(sql, db);
            foreach (var value in values) command.Parameters.Add(new NpgsqlParameter { Value = value });
            return command.ExecuteScalar();
        }

        public static int NewNumber() => random.Next(100000, 999999);

        public static JsonNode InsertPrice(int lableId, double price, int priceSourceId = 0) =>
            Post("v1/m/insert/", new { lableId, price, receivedDataFrom = "test", priceSourceId });

        // The latest report of a label in v1/m/prices/.
        public static JsonNode Report(string slug)
        {
            foreach (var item in Get("v1/m/prices/")["entity"].AsArray())
                if ((string)item["slug"] == slug) return item;
            return null;
        }

        public static string ContentFile(string path)
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "src", "Content"))) dir = dir.Parent;
            return Path.Combine(dir.FullName, "src", "Content", path);
        }
    }
}
