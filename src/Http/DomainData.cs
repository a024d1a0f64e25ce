using System;

namespace Http {
    /// <summary>
    /// Where the game's server is. The environment variable GAME_SERVER_URL, or a test, may point it elsewhere.
    /// </summary>
    public class DomainData {
        public static string _bundle = "com.example.game";
        public static string _baseUrl = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8931/";

        public static string GetApiUrl(string api_name) {
            return _baseUrl + api_name;
        }
    }
}
