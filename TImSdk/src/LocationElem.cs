/*
 * Maps a location message element under fixed JSON keys: a description plus a longitude and
 * latitude held as doubles.
 */
using Newtonsoft.Json;

namespace TImSdk
{
    public class LocationElem : Elem
    {
        [JsonProperty("location_elem_desc")]
        public string Location_Elem_Desc { get; set; }

        [JsonProperty("location_elem_longitude")]
        public double Location_Elem_Longitude { get; set; }

        [JsonProperty("location_elem_latitude")]
        public double Location_Elem_Latitude { get; set; }
    }
}
