/*
 * Holds the communication settings for a terminal install. It has three nullable flags for LAN,
 * dial and GPRS, plus free-text connection details, and its ToString names the flags that are set.
 */
using System.Collections.Generic;

namespace DALTAVO.ViewModel.CloseJob
{
    public class CommunicationViewModel
    {
        public CommunicationViewModel()
        {
        }

        private string _installLocation;
        public string InstallLocation
        {
            get { return _installLocation; }
            set { _installLocation = value; }
        }

        /// <summary>
        /// The setters store value.GetValueOrDefault(), so assigning null stores false. Together
        /// with the false initialisers, the three flags never hold null.
        /// </summary>
        private bool? _isLAN = false;
        public bool? LAN
        {
            get { return _isLAN; }
            set { _isLAN = value.GetValueOrDefault(); }
        }

        private bool? _isDial = false;
        public bool? DIAL
        {
            get { return _isDial; }
            set { _isDial = value.GetValueOrDefault(); }
        }

        private bool? _isGPRS = false;
        public bool? GPRS
        {
            get { return _isGPRS; }
            set { _isGPRS = value.GetValueOrDefault(); }
        }

        public string GPRSDetail { get; set; }

        public string OtherCommunication { get; set; }

        public string OtherCommunicationDetail { get; set; }

        public string AssignIP { get; set; }

        public string IPAddress { get; set; }

        public string SubnetMask { get; set; }

        public string Gateway { get; set; }

        public string TelephoneNo { get; set; }

        public string ProviderName { get; set; }

        /// <summary>
        /// Lists the set flags in the fixed order LAN, Dial, GPRS, joined by ", ". For example, LAN
        /// and GPRS give "LAN, GPRS", and no flags give an empty string. The text fields are left
        /// out.
        /// </summary>
        public override string ToString()
        {
            var list = new List<string>();

            if (_isLAN.GetValueOrDefault())
            {
                list.Add("LAN");
            }
            if (_isDial.GetValueOrDefault())
            {
                list.Add("Dial");
            }
            if (_isGPRS.GetValueOrDefault())
            {
                list.Add("GPRS");
            }

            return string.Join(", ", list);
        }
    }
}
