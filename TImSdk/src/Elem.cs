using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace TImSdk
{
    /// <summary>
    /// One part of a message; elem_type tells which subclass holds its fields.
    /// </summary>
    [JsonConverter(typeof(ElemConverter))]
    public class Elem
    {
        [JsonProperty("elem_type")]
        public TIMElemType Elem_Type { get; set; }
    }

    /// <summary>
    /// Creates the Elem subclass that elem_type names, so a received part keeps its content.
    /// </summary>
    public class ElemConverter : JsonCreationConverter<Elem>
    {
        protected override Elem Create(Type objectType, JObject jObject)
        {
            switch ((TIMElemType)(jObject.Value<int?>("elem_type") ?? -1))
            {
                case TIMElemType.kTIMElem_Text:
                    return new TextElem();
                case TIMElemType.kTIMElem_Image:
                    return new ImageElem();
                case TIMElemType.kTIMElem_Sound:
                    return new SoundElem();
                case TIMElemType.kTIMElem_Video:
                    return new VideoElem();
                case TIMElemType.kTIMElem_Location:
                    return new LocationElem();
                case TIMElemType.kTIMElem_GroupReport:
                    return new GroupReportElem();
                case TIMElemType.kTIMElem_FriendChange:
                    return new FriendChangeElem();
                case TIMElemType.kTIMElem_ProfileChange:
                    return new ProfileChangeElem();
                default:
                    return new Elem();
            }
        }
    }
}
