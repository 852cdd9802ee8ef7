/*
 * Creates barcode images and scans barcodes, either through the registered IBarcodeService or
 * through the ZXing camera scanner. Scanned text goes to BarcodeDecoder, which tries each known
 * comma-separated layout. When a layout matches, Scan returns only the serial number field;
 * otherwise it returns the raw text. BarcodeItem carries the decoded fields.
 */
using DALTAVO.Interface;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZXing;
using ZXing.Mobile;

namespace DALTAVO.Services
{
    public class BarcodeService : IBarcodeService
    {
        public async Task<MemoryStream> Create(string text, BarcodeFormat format, int width, int height)
        {
            return await DependencyService.Get<IBarcodeService>().Create(text, format, width, height);
        }

        /// <summary>
        /// Returns null when nothing is read or the scanner throws. In the second case the
        /// exception message is shown to the user instead of being rethrown.
        /// </summary>
        public async Task<string> Scan(bool external = false)
        {
            // The external scanner route is taken only on Android; other platforms always use the
            // ZXing scanner.
            if (Device.RuntimePlatform != Device.Android)
                external = false;

            string result = null;
            try
            {
                if (external)
                {
                    result = await DependencyService.Get<IBarcodeService>().Scan();
                }
                else
                {
                    var scanner = new MobileBarcodeScanner();
                    scanner.AutoFocus();
                    var scan = await scanner.Scan();
                    if (scan != null && !string.IsNullOrEmpty(scan.Text))
                    {
                        result = scan.Text;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageService.Show(ex.Message);
            }

            if (!string.IsNullOrEmpty(result))
            {
                var decoder = new BarcodeDecoder();
                var item = decoder.Decode(result);
                if (item != null)
                {
                    result = item.SerialNo;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Decodes by trying the patterns in dictionary order and transforming the first match; the
    /// pattern is not anchored, so text around a match is ignored. For example,
    /// AB,SN12345,SP01,12345678,X,12345 yields SerialNo SN12345 and SPID SP01. Because '.' also
    /// matches commas, the field borders are found by backtracking within each group's length
    /// range.
    /// </summary>
    internal class BarcodeDecoder
    {
        enum PatternName
        {
            BSS_RABBIT = 0,
        }
        System.Collections.Generic.Dictionary<PatternName, string> patterns = new System.Collections.Generic.Dictionary<PatternName, string>();
        public BarcodeDecoder()
        {
            patterns.Add(PatternName.BSS_RABBIT, @"(.{1,9}),(.{5,15}),(.{2,16}),(.{8,12}),(.{1,20}),(.{5,10})");
        }

        public BarcodeItem Decode(string text)
        {
            foreach (var item in patterns)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(text, item.Value))
                {
                    var rgx = new System.Text.RegularExpressions.Regex(item.Value, System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Multiline);
                    var match = rgx.Match(text);
                    return this.Transform(item.Key, match);
                }
            }
            return null;
        }

        private BarcodeItem Transform(PatternName pattern, System.Text.RegularExpressions.Match match)
        {
            switch (pattern)
            {
                case PatternName.BSS_RABBIT:
                    // Groups 1, 4, 5 and 6 are matched but not kept.
                    return new BarcodeItem() { SerialNo = match.Groups[2].Value, SPID = match.Groups[3].Value };
            }
            throw new NotSupportedException();
        }
    }
    public class BarcodeItem
    {
        public string SerialNo { get; set; }
        public string SPID { get; set; }
    }
}
