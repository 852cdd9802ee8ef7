using System;
using System.Linq;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using Xamarin.Forms;
using Xunit;

namespace DALTAVO.Tests
{
    public class AdditionalFieldHelperTests
    {
        [Fact]
        public void DateTimeFieldRoundTripsItsValue()
        {
            var helper = new AdditionalFieldHelper();
            var when = new DateTime(2024, 3, 5, 13, 30, 0);
            var views = helper.GetFieldViews("visit", "DateTime", "เวลา", when.Ticks);
            var value = helper.GetAdditionalFieldValue(views, new AdditionalFieldModel { FieldName = "visit", DataType = "DATETIME" });
            Assert.Equal(when.Ticks.ToString(), value);
        }
    }
}
