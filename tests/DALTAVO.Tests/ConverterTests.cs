/*
 * Calls the job-list value converters directly, with invariant culture and no parameter, and
 * checks the FirstLetterUpperCase string extension.
 */
using System.Globalization;
using DALTAVO.Convertibility;
using DALTAVO.Converters;
using DALTAVO.Helper;
using Xamarin.Forms;
using Xunit;

namespace DALTAVO.Tests
{
    // What the job lists show: urgency colours, withdraw and delivery icons, masked serials, ticks.
    public class ConverterTests
    {
        /// <summary>
        /// The target type defaults to object. Only the inverse-boolean test passes other targets.
        /// </summary>
        static object Convert(IValueConverter c, object value, System.Type target = null) =>
            c.Convert(value, target ?? typeof(object), null, CultureInfo.InvariantCulture);

        [Fact]
        public void UrgencyColourIgnoresCaseAndTellsUnknownFromMissing()
        {
            var c = new UrgencyStatusToColorConverter();
            Assert.Equal(Color.FromHex("#F44336"), Convert(c, "Overdue"));
            // The match ignores case, so "on plan" gives green. "ONPLAN" has no space, so it
            // counts as unknown and gives black. Null gives white.
            Assert.Equal(Color.FromHex("#4CAF50"), Convert(c, "on plan"));
            Assert.Equal(Color.Black, Convert(c, "ONPLAN"));
            Assert.Equal(Color.White, Convert(c, null));
        }

        [Fact]
        public void WithdrawIconOnlyForKnownStatuses()
        {
            var c = new WithdrawStatusToImageConverter();
            Assert.IsAssignableFrom<ImageSource>(Convert(c, "Withdraw-Other"));
            // Only exact known statuses get an icon; a lowercase partial word or a non-string
            // gives null.
            Assert.Null(Convert(c, "withdraw"));
            Assert.Null(Convert(c, 1));
        }

        [Fact]
        public void InverseBooleanNegatesOnlyForBooleanTargets()
        {
            var c = new InverseBooleanConverter();
            Assert.Equal(false, Convert(c, true, typeof(bool)));
            // Negation happens only for a bool target; with a string target false comes back
            // unchanged.
            Assert.Equal(false, Convert(c, false, typeof(string)));
        }

        [Fact]
        public void MaskTextKeepsTheLastFourCharacters()
        {
            var c = new MaskTextConverter();
            // Ten characters become six stars plus the last four. Four or fewer characters, like
            // "789", are returned as they are.
            Assert.Equal("******7890", Convert(c, "1234567890"));
            Assert.Equal("789", Convert(c, "789"));
            Assert.Null(Convert(c, null));
        }

        [Fact]
        public void CheckboxImagesFollowTheValue()
        {
            Assert.Equal("check_true.png", ((FileImageSource)Convert(new BooleanToCkeckboxConverter(), true)).File);
            Assert.Equal("check_false.png", ((FileImageSource)Convert(new BooleanToCkeckboxConverter(), false)).File);
            // A blank string maps to the null-state checkbox.
            Assert.Equal("check_null.png", ((FileImageSource)Convert(new StringToCheckboxConverter(), " ")).File);
        }

        [Fact]
        public void FirstLetterUpperCase()
        {
            Assert.Equal("Abc def", "abc def".FirstLetterUpperCase());
            Assert.Equal("", ((string)null).FirstLetterUpperCase());
        }
    }
}
