/*
 * Lets the user search jobs by number, attach a picked and previewed photo to each, and upload
 * those photos one request per job. searchBar_SearchButtonPressed adds rows to Items, which is
 * also the list view's source. Tapping a row runs PickImage and marks the row ready.
 * Upload_handler then sends every row that is ready and not yet uploaded, and writes each outcome
 * back into its row. The ready state is StatusText together with HasWorksheet, so the tap handler
 * and the upload filter must use exactly the same status string.
 */
using DALTAVO.Helper.UI;
using DALTAVO.Model;
using DALTAVO.Model.CloseJob;
using DALTAVO.Services;
using DALTAVO.ViewModel;
using DALTAVO.ViewModel.CloseJob;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.Job
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadSlip : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsLoading.
        /// </summary>
        private bool _isBusy;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value does not
        /// change.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsLoading)));
            }
        }

        /// <summary>
        /// Rows shared by the search, tap, delete and upload handlers. The constructor binds this
        /// collection to listView, so adds and removes show in the list directly.
        /// </summary>
        private ObservableCollection<JobUploadAttachmentViewModel> Items = new ObservableCollection<JobUploadAttachmentViewModel>();

        public UploadSlip()
        {
            InitializeComponent();

            listView.ItemsSource = Items;

            // Job numbers are typed, so the search bar uses the numeric keyboard.
            searchBar.Keyboard = Keyboard.Numeric;

        }

        /// <summary>
        /// When the user accepts a picture, the row gets the MediaFile, the ready status string
        /// that Upload_handler filters on, and full progress. HasWorksheet becomes false, so even a
        /// row that was already uploaded can be sent again. On cancel the status returns to the
        /// prompt text and progress to 0. The earlier MediaFile stays on the row, but the row no
        /// longer matches the upload filter.
        /// </summary>
        private async void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            var selectedItem = e.Item;
            var model = (selectedItem as JobUploadAttachmentViewModel);

            if (model != null)
            {

                var result = await PickImage();

                if (result != null)
                {
                    model.MediaFile = result;
                    model.StatusText = "พร้อมอัพโหลด";
                    model.TaskProgress = 1.0;
                    model.HasWorksheet = false;
               
                }
                else
                {
                    model.StatusText = "แตะเพื่อเลือกไฟล์";
                    model.TaskProgress = 0.0;
                    model.HasWorksheet = false;
                }
            }
        }

        /// <summary>
        /// Returns the picked photo only if the user also accepts it in the preview. Returns null
        /// when photo picking is not supported, when the picker is cancelled, or when the preview
        /// is rejected.
        /// </summary>
        async Task<MediaFile> PickImage()
        {
            // Initialize has to finish before IsPickPhotoSupported is checked.
            await CrossMedia.Current.Initialize();
            if (CrossMedia.Current.IsPickPhotoSupported)
            {
                // Picked photos are requested at large size with compression quality 80.
                PickMediaOptions cameraOption = new PickMediaOptions
                {
                    CompressionQuality = 80,
                    PhotoSize = PhotoSize.Large
                };

                var img = await CrossMedia.Current.PickPhotoAsync(cameraOption);

                if (img != null)
                {
                    var previewer = new ImagePreviewer
                    {
                        PreviewSource = ImageSource.FromFile(img.Path)
                    };

                    // WaitForResult waits for the user's choice in the modal preview. The modal is
                    // popped before the choice is checked, so it closes on both accept and reject.
                    await this.Navigation.PushModalAsync(previewer);
                    var previewResult = await previewer.WaitForResult();
                    await this.Navigation.PopModalAsync();

                    if (img != null && previewResult)
                    {
                        return img;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Ignores a job number already in the list. Otherwise it queries CloseJobService with the
        /// typed text and the "slip" argument, and adds one row per job returned.
        /// </summary>
        private async void searchBar_SearchButtonPressed(object sender, EventArgs e)
        {
            var job = searchBar.Text;

            if (job != null)
            {

                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังค้นหางาน");

                    // The duplicate check compares the typed text to JobNo exactly. Returning
                    // inside the using block still disposes the indicator.
                    if (Items.Where(x => x.JobNo == job).Count() > 0)
                    {
                        indicator.SetError($"พบงาน {job} อยู่ในรายการอัพโหลดแล้ว", TextAlignment.Center);
                        return;
                    }

                    var service = new CloseJobService();


                    var response = await service.ReadOrganizeJobByIdOrTerminal<JobMobileModel>(App.Token, searchBar.Text, "slip");

                    if (response.Code == System.Net.HttpStatusCode.OK)
                    {
                        if (response.Data != null)
                        {
                            var data = response.Data;

                            // Data is used only when it is a List<JobMobileModel>. Any other shape
                            // adds nothing and shows no error.
                            var responseData = data as List<JobMobileModel>;

                            if (responseData != null)
                            {
                                if (responseData.Count > 0)
                                {
                                    // Every returned job becomes a new row. These rows are not
                                    // checked one by one against rows already in the list.
                                    foreach (var m in responseData)
                                    {
                                        JobUploadAttachmentViewModel item = new JobUploadAttachmentViewModel
                                        {
                                            OutboundRequestId = m.OutboundRequestId.Value,
                                            JobNo = m.JobNo,    
                                            MerchantName = m.MerchantName
                                        };

                                        Items.Add(item);
                                    }
                                }
                                else
                                {
                                    indicator.SetError("ไม่พบงานที่ค้นหา", TextAlignment.Center);
                                }
                            }
                        }
                    }
                    else
                    {
                        indicator.SetError(response.Message, TextAlignment.Center);
                    }
                }

            }

        }

        /// <summary>
        /// The delete button carries its row in CommandParameter. The row is removed only when the
        /// user answers OK.
        /// </summary>
        async private void Delete_handler(object sender, EventArgs e)
        {
            var button = sender as Button;
            if (button != null)
            {
                var selectedItem = button.CommandParameter;
                var model = (selectedItem as JobUploadAttachmentViewModel);

                if (model != null)
                {
                    var r = await DisplayAlert("", $"ต้องการลบ Job {model.JobNo} หรือไม่", "OK", "Cancel");

                    if (r)
                    {
                        Items.Remove(model);
                    }

                    GC.Collect(); //force garbage collection to clean up resources
                }
            }
        }

        /// <summary>
        /// Picks rows that have an accepted picture and are not yet uploaded. From 1 to 20 such
        /// rows are uploaded one after another. More than 20 shows an alert and uploads nothing,
        /// and zero does nothing.
        /// </summary>
        async private void Upload_handler(object sender, EventArgs e)
        {
            var uploadList = Items.Where(x => x.HasWorksheet == false && x.StatusText == "พร้อมอัพโหลด").ToList();

            if (uploadList.Count > 0 && uploadList.Count <= 20)
            {
                using (var indicator = new WorkingIndicator())
                {
                    indicator.Show("กำลังทำการอัพโหลด Slip...");

                    int cnt = 1;

                    var errorCnt = 0;

                    foreach (var m in uploadList)
                    {
                        // Post-increment makes the first message read 1 of N. With three rows it
                        // shows 1 of 3, then 2 of 3, then 3 of 3.
                        indicator.SetText(string.Format($"กำลังทำการอัพโหลดไฟล์ {cnt++} จาก {uploadList.Count}"));

                        // m was taken from Items, so this lookup returns that same row object, and
                        // status updates land on the displayed row.
                        var index = Items.IndexOf(m);

                        var selectedItem = Items.ElementAtOrDefault(index);

                        var url = $"https://api.example/api/closejob/ReTakePhoto/Slip?OutboundRequestId={m.OutboundRequestId.ToString()}";

                        // A new HTTP wrapper is built for each file, with App.Token as the
                        // Authorization header.
                        var httpWrapper = new CommonLibrary.Network.HttpClientWraper(0);

                        httpWrapper.DefaultRequestHeaders.Add("Authorization", App.Token);

                        var files = new System.Collections.Generic.List<UploadFileModel>();

                        // The upload uses the file name from the picked photo's path and a stream
                        // opened from the MediaFile.
                        var uploadFile = new UploadFileModel
                        {
                            FileName = System.IO.Path.GetFileName(m.MediaFile.Path),
                            FileStream = m.MediaFile.GetStream()
                        };

                        files.Add(uploadFile);

                        var response = await httpWrapper.UploadAsync(url, files);

                        // A row counts as uploaded only if the HTTP status is a success and the
                        // parsed body's Result is true. On failure the server message or reason
                        // phrase replaces StatusText. The row then drops out of the ready filter
                        // until a picture is chosen again by tapping it.
                        if (response.IsSuccessStatusCode)
                        {
                            var responseResult = await response.Parse<DALTAVO.Model.MobileResultModel>();

                            if (responseResult.Result)
                            {
                                // Setting HasWorksheet true keeps this row out of later upload
                                // runs.
                                selectedItem.StatusText = "อัพโหลดเสร็จสมบูรณ์";
                                selectedItem.HasWorksheet = true;

                            }
                            else
                            {
                                errorCnt++;
                                selectedItem.StatusText = responseResult.Message;
                                selectedItem.HasWorksheet = false;
                            }
                        }
                        else
                        {
                            errorCnt++;
                            selectedItem.StatusText = response.ReasonPhrase;
                            selectedItem.HasWorksheet = false;

                        }
                    }

                    // Runs after every selected row has been tried, and reports how many of them
                    // failed.
                    if (errorCnt > 0)
                    {
                        indicator.SetError($"การอัพโหลดเสร็จแล้ว แต่พบปัญหา {errorCnt} รายการ กรุณาลองใหม่อีกครั้ง", TextAlignment.Center);
                    }
                    else
                    {
                        indicator.SetMessage("การอัพโหลดสำเร็จ");
                    }
                }
            }
            else if (uploadList.Count > 20)
            {
                await DisplayAlert("แจ้งเตือน", "ไม่สามารถอัพโหลดเกิน 20 งานได้", "ตกลง");
            }
        }
    }
}
