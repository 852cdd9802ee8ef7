/*
 * Checks the helper that turns a call reason's extra fields into views and reads them back as
 * strings. Each test builds views with GetFieldViews, sometimes edits them, then reads them
 * through GetAdditionalFieldValue with a field description from Field. The checks cover how each
 * type is matched, what value comes back, and the exception messages for out-of-range or unknown
 * input.
 */
using System;
using System.Linq;
using DALTAVO.Helper.UI;
using DALTAVO.Model.CloseJob;
using Xamarin.Forms;
using Xunit;

namespace DALTAVO.Tests
{
    // The extra fields of a call reason (contact merchant, pre-onsite call): built as views, read back as strings.
    public class AdditionalFieldHelperTests
    {
        /// <summary>
        /// xUnit makes a new test-class instance for each fact, so this helper is never shared
        /// between tests.
        /// </summary>
        readonly AdditionalFieldHelper helper = new AdditionalFieldHelper();

        /// <summary>
        /// The label is always the same short text, so length errors begin with it (see the
        /// messages checked in the length test); max and min default to 0 where limits are not
        /// under test.
        /// </summary>
        static AdditionalFieldModel Field(string name, string type, int max = 0, int min = 0) =>
            new AdditionalFieldModel { FieldName = name, LabelName = "ช่อง", DataType = type, MaxLength = max, MinLength = min };

        [Fact]
        public void RequiredTextFieldIsMarkedAndReadsNullWhileEmpty()
        {
            // The type is given as lower case with a trailing space, yet an Editor still comes
            // back, so the type is matched loosely; the reading side below uses "TEXT".
            var views = helper.GetFieldViews("ref", "text ", "เลขอ้างอิง", null, isRequired: true);

            var label = Assert.IsType<Label>(views[0]);
            // A required field's label is two spans, the label text and a red "*".
            Assert.Equal(new[] { "เลขอ้างอิง", "*" }, label.FormattedText.Spans.Select(s => s.Text));
            Assert.Equal(Color.Red, label.FormattedText.Spans[1].TextColor);
            Assert.Equal("ref", Assert.IsType<Editor>(views[1]).AutomationId);
            // An untouched Editor reads as null rather than an empty string.
            Assert.Null(helper.GetAdditionalFieldValue(views, Field("ref", "TEXT")));
        }

        [Fact]
        public void TextOutsideItsLengthLimitsIsRefused()
        {
            var views = helper.GetFieldViews("ref", "TEXT", null, "ABCDEF");

            var tooLong = Assert.Throws<Exception>(() => helper.GetAdditionalFieldValue(views, Field("ref", "TEXT", max: 4)));
            // The bracket shows actual length over the limit: "ABCDEF" is 6 characters against max
            // 4, giving 6/4.
            Assert.Equal("ช่องไม่เกิน 4 ตัวอักษร(6/4)", tooLong.Message);
            var tooShort = Assert.Throws<Exception>(() => helper.GetAdditionalFieldValue(views, Field("ref", "TEXT", min: 8)));
            Assert.Equal("ช่องมากกว่า 8 ตัวอักษร(6/8)", tooShort.Message);
            // With max 6 and min 6, the 6-character text passes, so both bounds are inclusive.
            Assert.Equal("ABCDEF", helper.GetAdditionalFieldValue(views, Field("ref", "TEXT", max: 6, min: 6)));
        }

        [Fact]
        public void NumberIsReadAsAWholeNumber()
        {
            var views = helper.GetFieldViews("qty", "NUMBER", null, "007");

            // "007" parses as a whole number and comes back re-formatted as "7"; "1.5" cannot
            // parse as one and throws FormatException, and an empty entry yields null.
            Assert.Equal("7", helper.GetAdditionalFieldValue(views, Field("qty", "NUMBER")));
            ((Entry)views[0]).Text = "1.5";
            Assert.Throws<FormatException>(() => helper.GetAdditionalFieldValue(views, Field("qty", "NUMBER")));
            ((Entry)views[0]).Text = "";
            Assert.Null(helper.GetAdditionalFieldValue(views, Field("qty", "NUMBER")));
        }

        [Fact]
        public void AScanKeepsTheMatchAtItsPositionOrTheWholeCodeWhenThereIsNone()
        {
            using (var phone = new Phone())
            {
                // Each scan builds a fresh QRCODE editor and focuses it, which starts the scan
                // with the given code; Yield lets the awaiting focus handler finish before the
                // text is read.
                string Scan(int position, string code) => phone.Call(async () =>
                {
                    var entry = (Editor)helper.GetFieldViews("tid", "QRCODE", null, null, QrExpression: @"\d+", QrExpressionPosition: position)[0];
                    ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    await System.Threading.Tasks.Task.Yield();
                    return entry.Text;
                }, code);

                // The pattern \d+ finds "12" and "34" in "AB12CD34", and position 1 keeps "34", so
                // positions count from zero; there is no third match, so position 2 keeps the
                // whole code.
                Assert.Equal("34", Scan(1, "AB12CD34"));
                Assert.Equal("AB12CD34", Scan(2, "AB12CD34"));
            }
        }

        [Fact]
        public void DateTimeFieldRoundTripsItsValue()
        {
            var when = new DateTime(2024, 3, 5, 13, 30, 0);
            // A DateTime value is passed in as ticks and comes out as two views, a date and a
            // time, whose automation ids add _DATE and _TIME to the field name.
            var views = helper.GetFieldViews("visit", "DateTime", null, when.Ticks);

            Assert.Equal(new[] { "visit_DATE", "visit_TIME" }, views.Select(v => v.AutomationId));
            // Reading both views back gives the same ticks as a string, so no precision is lost at
            // this minute-level value.
            Assert.Equal(when.Ticks.ToString(), helper.GetAdditionalFieldValue(views, Field("visit", "DATETIME")));
        }

        [Fact]
        public void UnknownFieldTypeIsRefused()
        {
            Assert.Equal("field type is not support", Assert.Throws<Exception>(() => helper.GetFieldViews("x", "COLOR", null, null)).Message);
            // Reading an unknown type throws even with no views to look at, so the type is checked
            // before any view is searched.
            Assert.Throws<Exception>(() => helper.GetAdditionalFieldValue(new Xamarin.Forms.View[0], Field("x", "COLOR")));
        }
    }
}
