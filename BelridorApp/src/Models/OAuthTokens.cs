/*
 * Holds OAuth token values. Json.NET reads and writes only the three marked properties, under
 * snake_case keys, because of OptIn serialization.
 */
using System;
using LiteDB;
using Newtonsoft.Json;

namespace BelriDor.Models
{
    [Serializable]
    [JsonObject(MemberSerialization.OptIn)]
    public class OAuthTokens
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("access_token_secret")]
        public string AccessTokenSecret { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }
    }
}
