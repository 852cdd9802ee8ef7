/*
 * Drives a two-entry serial number input: the serial is typed, then confirmed and masked, then
 * typed again for comparison. ConfirmCommand moves the visible text into Serial and replaces it
 * with dots. ValidateCommand and SaveCommand check that confirmation happened and that both
 * entries match. A mismatch clears everything. On success, Save broadcasts Serial through
 * MessagingCenter under the name "InputSerialNo", so a subscriber to that message receives the
 * value.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DALTAVO.ViewModel.Item
{
    public class SerializeItemInputViewModel : INotifyPropertyChanged
    {
        private string _displaySerial;
        private string _serial;
        private string _confirmSerial;
        private bool _isConfirm = false;
        private bool _isValid = false;
        /// <summary>
        /// IsValid raises no change event; the save command sets it from the confirmed entries.
        /// </summary>
        public bool IsValid { get { return _isValid; } set { _isValid = value; } }
        public string DisplaySerial { get { return _displaySerial; } set { _displaySerial = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("DisplaySerial")); } } }
        public bool IsConfirm { get { return _isConfirm;} set { _isConfirm = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("IsConfirm")); } } }
        public string ConfirmSerial { get { return _confirmSerial;} set { _confirmSerial = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("ConfirmSerial")); } } }
        public string Serial { get { return _serial; } set { _serial = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("Serial")); } } }
        public ICommand ConfirmCommand
        {
            get
            {
                // Example: DisplaySerial "AB12" becomes Serial "AB12" and DisplaySerial "●●●●". A
                // null entry gives an empty mask. IsValid is reset, so a later save has to check
                // again.
                return new Command(
                    execute: () =>
                    {
                        Serial = DisplaySerial;
                        DisplaySerial = DotString(Serial == null ? 0 : Serial.Length);
                        IsValid = false;
                        IsConfirm = true;
                    });
            }
        }
        public ICommand ValidateCommand
        {
            get
            {
                // The checks run in order: confirmation first, then both entries non-empty, then
                // equality. Only a mismatch clears the entries. On success Save is called directly
                // and IsValid is left as it was.
                return new Command(execute: async () =>
                {
                    if (this.IsConfirm == false)
                    {
                        await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "กรุณายืนยันข้อมูล Serial", "ตกลง");

                    }
                    else if (String.IsNullOrEmpty(Serial) || String.IsNullOrEmpty(ConfirmSerial))
                    {
                        await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial", "ตกลง");
                    }
                    else if (Serial != ConfirmSerial)
                    {
                        await Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "ป้อนข้อมูล Serial ไม่ตรงกัน กดตกลงเพื่อป้อนใหม่อีกครั้ง", "ตกลง");
                        Clear();
                    }
                    else
                    {
                        Save();
                    }
                });
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return new Command(execute: () =>
                {
                    // Valid only when confirmed, Serial is non-empty and ConfirmSerial equals it.
                    // With a non-empty Serial, the equality test already rules out an empty
                    // ConfirmSerial.
                    IsValid = IsConfirm && !String.IsNullOrEmpty(Serial) && Serial == ConfirmSerial;
                    if (IsValid)
                    {
                        Save();
                    }
                    else
                    {
                        // The alert is not awaited, so Clear runs at once while the alert is still
                        // open.
                        Application.Current.MainPage.DisplayAlert("แจ้งเตือน", "กรุณาป้อนข้อมูล Serial / ป้อน Serial ให้ตรงกัน", "ตกลง");
                        Clear();
                    }
                });
            }
        }

        /// <summary>
        /// Builds a mask of len dot characters. Example: len 3 gives "●●●", and len 0 gives an
        /// empty string.
        /// </summary>
        private string DotString(int len)
        {
            //● 
            char dot = '●';
            char[] s = new char[len];
            for(int i=0;i<len;i++)
            {
                s[i] = dot;
            }
            return new string(s);
        }

        /// <summary>
        /// Resets all three entries and both flags, so the next validation first asks for
        /// confirmation again.
        /// </summary>
        private void Clear()
        {
            Serial = String.Empty;
            DisplaySerial = string.Empty;
            ConfirmSerial = string.Empty;
            IsConfirm = false;
            IsValid = false;
        }

        /// <summary>
        /// Sends Serial as the sender with the message name "InputSerialNo". A subscriber must
        /// register for string senders under that name to receive it.
        /// </summary>
        public void Save()
        {
            //send signal to parent forms
            MessagingCenter.Send<string>(Serial, "InputSerialNo");
        }
        public event PropertyChangedEventHandler PropertyChanged;

    }
}
