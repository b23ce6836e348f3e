/*
 * Describes an available update as read from JSON. Each property maps to the JSON key of the same
 * name.
 */
using System;
using Newtonsoft.Json;

namespace BelriDor.Models
{
    public class Update
    {
        [JsonProperty("Version")]
        public string Version { get; set; }

        [JsonProperty("Changes")]
        public string Changes { get; set; }

        [JsonProperty("Url")]
        public string Url { get; set; }

        [JsonProperty("Date")]
        public DateTime Date { get; set; }

        [JsonProperty("Size")]
        public long Size { get; set; }
    }
}
