// Stand-in for WordPressPCL: the media endpoint (wp/v2/media) and its media item record.
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WordPressPCL
{
    public class Media
    {
        private readonly WordPressClient _client;

        internal Media(WordPressClient client)
        {
            _client = client;
        }

        /// <summary>Reads a media item in edit context, so the raw texts are present.</summary>
        public async Task<MediaItem> GetByIDAsync(object id)
        {
            return JsonConvert.DeserializeObject<MediaItem>(await _client.SendAsync(HttpMethod.Get, "wp/v2/media/" + id + "?context=edit", null));
        }

        /// <summary>Writes caption, alt text, description and title of the item back.</summary>
        public async Task<MediaItem> UpdateAsync(MediaItem entity)
        {
            var body = new JObject
            {
                ["caption"] = entity.Caption?.Raw,
                ["alt_text"] = entity.AltText,
                ["description"] = entity.Description?.Raw,
                ["title"] = entity.Title?.Raw,
            };
            return JsonConvert.DeserializeObject<MediaItem>(await _client.SendAsync(HttpMethod.Post, "wp/v2/media/" + entity.Id + "?context=edit", body.ToString(Formatting.None)));
        }
    }

    public class MediaItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("caption")]
        public Content Caption { get; set; } = new Content();

        [JsonProperty("alt_text")]
        public string AltText { get; set; }

        [JsonProperty("description")]
        public Content Description { get; set; } = new Content();

        [JsonProperty("title")]
        public Content Title { get; set; } = new Content();
    }

    /// <summary>A text field as WordPress returns it: raw (edit context) and rendered.</summary>
    public class Content
    {
        [JsonProperty("raw")]
        public string Raw { get; set; }

        [JsonProperty("rendered")]
        public string Rendered { get; set; }
    }
}
