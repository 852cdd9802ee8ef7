/*
 * Builds a list of jobs found by number search, lets the user attach one reviewed gallery photo to
 * each, and uploads the photos as a batch. searchBar_SearchButtonPressed adds one
 * JobUploadAttachmentViewModel per returned job to Items, which is the list view's source. Tapping
 * a row runs PickImage and marks the row ready through StatusText, TaskProgress and HasWorksheet.
 * Upload_handler then picks rows that are not yet uploaded and carry the ready status, posts each
 * file, and writes the outcome back onto that row. Delete_handler removes a row after the user
 * confirms.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DALTAVO.ViewModel.CloseJob;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.Helper.UI;
using DALTAVO.Extensions;
using DALTAVO.Services;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel;
using DALTAVO.CommonLibrary.Network;
using System.IO;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadWorksheet : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        private bool _isBusy;
        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged.
        /// </summary>
        public bool IsLoading
        {
            get { return _isBusy; }
            set
            {
                _isBusy = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsLoading"));
            }
        }
        /// <summary>
        /// Every handler shares this collection, and the constructor binds it to listView, so rows
        /// added or removed here show up in the list at once.
        /// </summary>
        ObservableCollection<JobUploadAttachmentViewModel> Items = new ObservableCollection<JobUploadAttachmentViewModel>();
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public UploadWorksheet()
        {
            InitializeComponent();
            this.listView.ItemsSource = Items;
            this.searchBar.Keyboard = Keyboard.Numeric;
        }

        async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedItem = e.Item;
            var model = selectedItem as JobUploadAttachmentViewModel;
            if (model != null)
            {
                // A null result means picking is unsupported, was cancelled, or the preview was
                // rejected. The row is then reset to the tap-to-choose state, but any earlier
                // MediaFile is left on it; the StatusText filter in Upload_handler keeps that row
                // out of uploads.
                var imgFile = await PickImage();
                if (imgFile != null)
                {
                    model.MediaFile = imgFile;
                    // Upload_handler matches this exact literal to find rows to send, so both
                    // places must change together.
                    model.StatusText = "พร้อมอัพโหลด";
                    model.TaskProgress = 1;
                    model.HasWorksheet = false;
                }
                else
                {
                    model.StatusText = "แตะเพื่อเลือกไฟล์";
                    model.TaskProgress = 0;
                    model.HasWorksheet = false;
                }
            }
        }

        /// <summary>
        /// Initializes the media plugin, picks a full-size photo at quality 80, and shows it in a
        /// modal ImagePreviewer. The photo is returned only if the preview result is true.
        /// </summary>
        async Task<MediaFile> PickImage()
        {
            await CrossMedia.Current.Initialize();

            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                PickMediaOptions options = new PickMediaOptions
                {
                    CompressionQuality = 80,
                    PhotoSize = PhotoSize.Full
                };
                var img = await CrossMedia.Current.PickPhotoAsync(options);

                if (img != null)
                {
                    var imgPreview = new ImagePreviewer()
                    {
                        PreviewSource = ImageSource.FromFile(img.Path),
                    };
                    await Navigation.PushModalAsync(imgPreview);
                    // The modal stays open until WaitForResult completes. It is popped whatever
                    // the answer.
                    bool previewResult = await imgPreview.WaitForResult();
                    await Navigation.PopModalAsync();

                    if (img != null)
                    {
                        if (previewResult)
                        {
                            return img;
                        }
                    }
                }
            }
            return null;
        }

        async void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var searchBar = (sender as SearchBar);

            // Null text does nothing, but an empty string still goes on to the search.
            if (searchBar.Text != null)
            {
                // Disposing the indicator at the end of the using block also covers the early
                // returns below.
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังค้นหางาน");

                    // Stops before calling the service if a row already has exactly this job
                    // number.
                    if (Items.Where(x => x.JobNo == searchBar.Text).Count() > 0)
                    {
                        indicator.SetError("พบงาน " + searchBar.Text + " อยู่ในรายการอัพโหลดแล้ว", TextAlignment.Center);
                        return;
                    }

                    var service = new CloseJobService();

                    // One search can return several jobs, and each one becomes its own row.
                    var result = await service.ReadOrganizeJobByIdOrTerminal<JobMobileModel>(App.Token, searchBar.Text, "worksheet");

                    if (result.Code == System.Net.HttpStatusCode.OK)
                    {
                        if (result.Data != null)
                        {
                            // If Data is not a List<JobMobileModel>, no rows are added and no
                            // message is shown.
                            var items = (result.Data as List<JobMobileModel>);
                            if (items != null)
                            {
                                if (items.Count <= 0)
                                {
                                    indicator.SetError("ไม่พบงานที่ค้นหา", TextAlignment.Center);
                                    return;
                                }

                                foreach (JobMobileModel job in items)
                                {
                                    var model = new DALTAVO.ViewModel.CloseJob.JobUploadAttachmentViewModel
                                    {
                                        OutboundRequestId = job.OutboundRequestId.Value,
                                        JobNo = job.JobNo,
                                        MerchantName = job.MerchantName
                                    };
                                    Items.Add(model);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Any status other than OK shows the service's message instead.
                        indicator.SetError(result.Message, TextAlignment.Center);
                    }
                }
            }
        }

        async private void Delete_handler(object sender, EventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var selectedItem = btn.CommandParameter;
                var model = selectedItem as JobUploadAttachmentViewModel;

                if (model != null)
                {
                    if (await DisplayAlert("", "ต้องการลบ Job " + model.JobNo + " หรือไม่", "OK", "Cancel"))
                    {
                        Items.Remove(model);
                    }
                    // Runs whether or not the row was removed.
                    GC.Collect();
                }
            }
        }

        async private void Upload_handler(object sender, EventArgs e)
        {
            // Uploaded rows get HasWorksheet true, and failed rows get a server message as their
            // status, so both are skipped on the next press until a new photo is picked.
            var uploadList = Items.Where(x => (x.HasWorksheet == false) && (x.StatusText == "พร้อมอัพโหลด")).ToList();
            // Sends only batches of 1 to 20 rows. An empty list does nothing and shows no message.
            if (uploadList.Count > 0 && uploadList.Count <= 20)
            {
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังทำการอัพโหลด");

                    var cnt = 1;
                    var errorCnt = 0;
                    foreach (JobUploadAttachmentViewModel model in uploadList)
                    {
                        // The counter is post-incremented, so with 3 rows the text reads 1, 2,
                        // then 3 of 3.
                        indicator.SetText(string.Format("กำลังทำการอัพโหลดไฟล์ {0} จาก {1}", cnt++, uploadList.Count));

                        // Finds the same row in Items by index; status updates are written to that
                        // instance.
                        var index = Items.IndexOf(model);
                        JobUploadAttachmentViewModel selectedItem = Items.ElementAtOrDefault(index) as JobUploadAttachmentViewModel;

                        string url = "https://som.example/api/closejob/ReTakePhoto/Worksheet?OutboundRequestId=" + model.OutboundRequestId + "&CloseJobProcessStepId=62A4211C-85EE-4123-88D3-5A168B894428";

                        // A new client with the App.Token authorization header is built for each
                        // file.
                        HttpClientWraper client = new HttpClientWraper(0);
                        client.DefaultRequestHeaders.Add("Authorization", App.Token);
                        List<UploadFileModel> files = new List<UploadFileModel>();
                        UploadFileModel uploadFile = new UploadFileModel()
                        {
                            FileName = Path.GetFileName(model.MediaFile.Path),
                            FileStream = model.MediaFile.GetStream(),
                        };
                        files.Add(uploadFile);
                        // Each request carries one file, read from the stream of the picked
                        // MediaFile.
                        HttpClientResult result = await client.UploadAsync(url, files);
                        if (result.IsSuccessStatusCode)
                        {
                            // A successful HTTP status with Result false still counts as an error
                            // and shows the server's message on the row.
                            MobileResultModel parsedResult = await result.Parse<MobileResultModel>();
                            if (parsedResult.Result)
                            {
                                selectedItem.StatusText = "อัพโหลดเสร็จสมบูรณ์";
                                selectedItem.HasWorksheet = true;
                            }
                            else
                            {
                                errorCnt++;
                                selectedItem.StatusText = parsedResult.Message;
                                selectedItem.HasWorksheet = false;
                            }
                        }
                        else
                        {
                            errorCnt++;
                            selectedItem.StatusText = result.ReasonPhrase;
                            selectedItem.HasWorksheet = false;
                        }
                    }
                    // After all rows are sent, the indicator reports how many failed, or shows
                    // success if none did.
                    if (errorCnt > 0)
                    {
                        indicator.SetError(string.Format("การอัพโหลดเสร็จแล้ว แต่พบปัญหา {0} รายการ กรุณาลองใหม่อีกครั้ง", errorCnt), TextAlignment.Center);
                    }
                    else
                    {
                        indicator.SetMessage("การอัพโหลดสำเร็จ");
                    }
                }
            }
            else if (uploadList.Count > 20)
            {
                // Over the limit, nothing is uploaded and the user is only alerted.
                await DisplayAlert("แจ้งเตือน", "ไม่สามารถอัพโหลดเกิน 20 งานได้", "ตกลง");
            }
        }
    }
}
