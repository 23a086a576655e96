/*
 * Checks how the SDK's JSON binds to its model types. Received message elements become subclasses
 * chosen by elem_type, locators and profile items use the snake_case key names, and return codes
 * map to their descriptions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TImSdk;
using TImSdk.Util;
using Xunit;

namespace Galvivel.Tests
{
    public class ElemConverterTests
    {
        [Fact]
        public void ReceivedMessagesKeepTheirElementTypes()
        {
            string json = "[{\"message_elem_array\":["
                + "{\"elem_type\":0,\"text_elem_content\":\"hello\"},"
                + "{\"elem_type\":1,\"image_elem_orig_url\":\"http://host/a.png\",\"image_elem_level\":1},"
                + "{\"elem_type\":3}]}]";

            List<Message> messages = JsonConvert.DeserializeObject<List<Message>>(json);

            List<Elem> elems = messages[0].Message_Elem_Array;
            Assert.Equal("hello", Assert.IsType<TextElem>(elems[0]).Text_Elem_Content);
            ImageElem image = Assert.IsType<ImageElem>(elems[1]);
            Assert.Equal("http://host/a.png", image.Image_Elem_Orig_Url);
            // image_elem_level 1 reads as kTIMImageLevel_Compression.
            Assert.Equal(TIMImageLevel.kTIMImageLevel_Compression, image.Image_Elem_Level);
            // elem_type 3 is not a member of TIMElemType, so the element stays a plain Elem and
            // keeps its raw type.
            Assert.IsType<Elem>(elems[2]);
            Assert.Equal((TIMElemType)3, elems[2].Elem_Type);
        }

        [Fact]
        public void LocatorsAndProfileItemsUseTheSdkJsonForm()
        {
            var locator = JsonConvert.DeserializeObject<MsgLocator>("{\"message_locator_conv_id\":\"alice\",\"message_locator_conv_type\":2}");
            Assert.Equal("alice", locator.Message_Locator_Conv_Id);
            Assert.Equal(TIMConvType.kTIMConv_Group, locator.Message_Locator_Conv_Type);

            string item = JsonConvert.SerializeObject(new UserProfileItem { user_profile_item_self_signature = "hi" });
            // The property name is written as the JSON key exactly as it is spelled.
            Assert.Contains("\"user_profile_item_self_signature\":\"hi\"", item);
        }

        [Fact]
        public void EnumDescriptionOfKnownAndUnknownCodes()
        {
            Assert.Equal("用户未登录", (-2).GetEnumDescription<TIMResult>());
            // -99 names no TIMResult member, so its digits come back as text.
            Assert.Equal("-99", (-99).GetEnumDescription<TIMResult>());
        }
    }
}
