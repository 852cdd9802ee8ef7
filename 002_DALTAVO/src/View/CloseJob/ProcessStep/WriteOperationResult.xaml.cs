/*
 * Builds a Xamarin.Forms page that collects a job's close-out result into the JobDetailViewModel
 * passed to the constructor. The result covers the onsite solution, complete or incomplete status
 * with an incomplete group, an overdue reason, extra fields for each reason, operation-task check
 * marks and communication settings. The constructor assigns the job, fills the pickers and starts
 * several async service loads that update controls as they finish. Choosing a solution or overdue
 * reason fetches that reason's extra fields into an observable collection, and its
 * CollectionChanged handler rebuilds the matching layout. Save validates and copies everything
 * into the job, then raises OnSave, or shows the error message instead.
 */
using System;
using DALTAVO.Model.CloseJob;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using DALTAVO.ViewModel.CloseJob;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using DALTAVO.Services;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Windows.Input;
using DALTAVO.Helper.UI;
using System.Net;
namespace DALTAVO.View.CloseJob.ProcessStep
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WriteOperationResult : ContentPage, IDisposable
    {
        #region Property
        /// <summary>
        /// These are public fields that the page both fills and reads back. OverdueReasons and
        /// IncompleteGroupReasons are replaced with new collections when their data arrives.
        /// </summary>
        public ObservableCollection<OffOnSiteReasonModel> OnsiteReasons;
        public ObservableCollection<OverSlaReasonModel> OverdueReasons;
        public ObservableCollection<InCompleteGroupModel> IncompleteGroupReasons;
        public ObservableCollection<AdditionalFieldModel> OnsiteAdditionalField;
        public ObservableCollection<AdditionalFieldModel> OverdueAdditionalField;
        public ObservableCollection<OperationTaskModel> OperationTaskItemList;
        public ICommand SelectSolutionCommand;
        /// <summary>
        /// The job being edited. Every picker handler and Save write directly into this shared
        /// object, and OnSave passes the same object back out.
        /// </summary>
        private JobDetailViewModel _job { get; set; }
        #endregion
        #region Method
        #region Event
        /// <summary>
        /// Starts with an empty handler, so the event is never null and raising it needs no
        /// subscriber.
        /// </summary>
        public event EventHandler<SaveJobEventArgs> OnSave = (e, g) => { };
        protected virtual void EventSave(SaveJobEventArgs e)
        {
            OnSave?.Invoke(this, e);
        }
        #endregion
        /// <summary>
        /// _job must be assigned before Init, LoadCheckboxDataAsync and SetCommunication run,
        /// because each reads it right away. The async void calls return at their first await, so
        /// their results reach the controls after the constructor finishes.
        /// </summary>
        public WriteOperationResult(JobDetailViewModel jobDetailView)
        {
            OnsiteReasons = new ObservableCollection<OffOnSiteReasonModel>();
            OverdueReasons = new ObservableCollection<OverSlaReasonModel>();
            IncompleteGroupReasons = new ObservableCollection<InCompleteGroupModel>();
            OnsiteAdditionalField = new ObservableCollection<AdditionalFieldModel>();
            OverdueAdditionalField = new ObservableCollection<AdditionalFieldModel>();
            OperationTaskItemList = new ObservableCollection<OperationTaskModel>();
            InitializeComponent();
            _job = jobDetailView;
            //set onsite reason & complete status
            Init();
            BindingContext = this;
            LoadCheckboxDataAsync(_job.OutboundRequestId);

            // Only overdue jobs load overdue reasons. The comparison ignores case, so a status
            // such as "Overdue" also matches.
            if (_job.UrgencyStatus.ToUpper().Contains("OVERDUE"))
            {
                SetOverDueReason(_job.OverDueReasonId);
            }
            //set communication
            SetCommunication();
            // These handlers turn the fetched field definitions into input views inside
            // chkAdditionalSolution and chkAdditionalOverdue.
            OnsiteAdditionalField.CollectionChanged += OnsiteAdditionalField_CollectionChanged;
            OverdueAdditionalField.CollectionChanged += OverdueAdditionalField_CollectionChanged;
            // Dropping focus straight away stops the label from being edited in place. The
            // solution is set only through the reason picker.
            lbSolution.Focused += (s, e) =>
            {
                lbSolution.Unfocus();
            };
            // The list view height follows the task count. For example, 4 tasks give 60 + 4 × 60 =
            // 300.
            OperationTaskItemList.CollectionChanged += (s, e) =>
            {
                ObservableCollection<OperationTaskModel> list = s as ObservableCollection<OperationTaskModel>;
                if (list != null)
                {
                    OperationTaskView.HeightRequest = 60 + list.Count * 60;
                }
            };
            OperationTaskView.ItemsSource = OperationTaskItemList;
            SelectSolutionCommand =
                    new Command(async () =>
                    {
                        // The modal stack of the app's main page is checked first, so a second tap
                        // while the picker is already open does not push another picker.
                        if (Application.Current.MainPage.Navigation.ModalStack.Where(x => x.GetType() == typeof(ModernViews.Picker.OnsiteReasonPicker)).Count() <= 0)
                        {
                            var pickerasync = new ModernViews.Picker.OnsiteReasonPicker(_job.OutboundRequestId);
                            pickerasync.OnSelectionChange += Picker_OnSelectionChange;
                            await Navigation.PushModalAsync(pickerasync);
                        }
                    });
        }
        /// <summary>
        /// Handles a solution chosen in the modal picker, and Init also calls it directly. When any
        /// modal is on this page's stack, it is popped first, then the choice is applied only if it
        /// differs from the type's default value.
        /// </summary>
        private async void Picker_OnSelectionChange(object sender, OffOnSiteReasonModel e)
        {
            if (Navigation.ModalStack.Count > 0)
            {
                await Navigation.PopModalAsync();
            }
            if (default(OffOnSiteReasonModel) != e)
            {
                OffOnSiteReasonModel olj = e;
                lbSolution.Text = e.OnsiteReasonName;


                // A reason with a fixed IsComplete hides the complete-status section and forces
                // the status: true selects index 0 (Complete) and false selects index 1
                // (Incomplete). Without a fixed value the section is shown and any earlier choice
                // is kept, or cleared to index -1 when the job has none.
                if (olj.IsComplete.HasValue)
                {
                    this.chkCompleteStatus.IsVisible = false;
                    this._job.IsComplete = olj.IsComplete.Value;
                    if (this._job.IsComplete == true)
                        this.completeStatusPicker.SelectedIndex = 0;
                    else if (this._job.IsComplete == false)
                        this.completeStatusPicker.SelectedIndex = 1;
                }
                else
                {
                    if (this._job.IsComplete == null)
                    {
                        this._job.IsComplete = null;
                        this.chkCompleteStatus.IsVisible = true;
                        this.completeStatusPicker.SelectedIndex = -1;
                    }
                    else
                    {
                        this.chkCompleteStatus.IsVisible = true;
                        if (this._job.IsComplete == true)
                            this.completeStatusPicker.SelectedIndex = 0;
                        else if (this._job.IsComplete == false)
                            this.completeStatusPicker.SelectedIndex = 1;
                    }
                }


                // This starts the async fetch of the reason's extra fields. The job's reason id
                // and name are stored without waiting for that fetch.
                GetOnsiteAdditionalField(olj.OnsiteReasonId);
                _job.OnsiteReasonId = olj.OnsiteReasonId;
                _job.OnsiteReason = olj.OnsiteReasonName;
            }
        }
        /// <summary>
        /// Fills the operation-task checklist once, using async void. Any non-OK status or
        /// exception leaves the list empty, and the refresh spinner is always turned off in
        /// finally.
        /// </summary>
        private async void LoadCheckboxDataAsync(Guid outboundRequestId)
        {

            using (CloseJobService service = new CloseJobService())
            {
                try
                {
                    OperationTaskView.IsRefreshing = true;
                    var response = await service.ReadOperationTaskAsync(App.Token, outboundRequestId);
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var models = await response.Parse<System.Collections.Generic.List<OperationTaskModel>>();
                        foreach (var model in models)
                        {
                            // Each Add raises CollectionChanged, so the list view height grows by
                            // 60 per task as the tasks arrive.
                            OperationTaskItemList.Add(model);
                        }

                    }

                }
                catch (Exception)
                {
                    // A failed load leaves the list empty, as a non-OK status does.
                }
                finally
                {
                    OperationTaskView.IsRefreshing = false;
                }
            }
        }
        /// <summary>
        /// On every Add, the whole layout is cleared and rebuilt from the full collection. Loading
        /// 3 fields therefore rebuilds the layout 3 times, ending with all 3 fields. Clear raises
        /// Reset, which empties the layout.
        /// </summary>
        private void OnsiteAdditionalField_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var collection = sender as System.Collections.ObjectModel.Collection<AdditionalFieldModel>;
                if (collection != null)
                {
                    this.chkAdditionalSolution.Children.Clear();
                    foreach (var item in collection)
                    {
                        object userData = null;
                        if (this._job.OnsiteAdditionalField != null)
                        {
                            // A value the job already holds under the same FieldName is passed in
                            // as the view's starting value, so reopening the page shows what was
                            // saved before.
                            userData = this._job.OnsiteAdditionalField.Where(x => x.FieldName == item.FieldName)?.FirstOrDefault()?.UserData;
                        }
                        var controlsProvider = new AdditionalFieldHelper();
                        foreach (var view in controlsProvider.GetFieldViews(item.FieldName,
                                                                           item.DataType,
                                                                           item.LabelName,
                                                                           userData,
                                                                           null,
                                                                           item.MaxLength,
                                                                           item.QrExpression,
                                                                           item.QrExpressionPosition))
                        {
                            this.chkAdditionalSolution.Children.Add(view);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.chkAdditionalSolution.Children.Clear();
            }
        }
        /// <summary>
        /// Does the same as the onsite handler, but for overdue fields in chkAdditionalOverdue. It
        /// calls GetFieldViews with only the first four arguments.
        /// </summary>
        private void OverdueAdditionalField_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                var collection = sender as System.Collections.ObjectModel.Collection<AdditionalFieldModel>;
                if (collection != null)
                {
                    this.chkAdditionalOverdue.Children.Clear();
                    foreach (var item in collection)
                    {
                        object userData = null;
                        if (this._job.OnsiteAdditionalField != null)
                        {
                            userData = this._job.OverdueAdditionalField.Where(x => x.FieldName == item.FieldName)?.FirstOrDefault()?.UserData;
                        }
                        var controlsProvider = new AdditionalFieldHelper();
                        foreach (var view in controlsProvider.GetFieldViews(item.FieldName,
                                                                           item.DataType,
                                                                           item.LabelName,
                                                                           userData))
                        {
                            this.chkAdditionalOverdue.Children.Add(view);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.chkAdditionalOverdue.Children.Clear();
            }
        }
        /// <summary>
        /// Clearing SelectedItem stops the tapped row from staying highlighted. The task's UserData
        /// then toggles between the string "True" (checked) and null (unchecked).
        /// </summary>
        private void OperationListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ListView listView = sender as ListView;
            if (listView != null)
            {
                listView.SelectedItem = null;
            }
            OperationTaskModel task = e.Item as OperationTaskModel;
            if (task != null)
            {
                if (task.UserData == null)
                {
                    task.UserData = true.ToString();
                }
                else
                {
                    task.UserData = null;
                }
            }
        }
        /// <summary>
        /// When the job already has a solution id, it is looked up in the onsite reason list and
        /// applied through Picker_OnSelectionChange. A missing match gives null, which that method
        /// ignores. The awaited lookup delays the complete-status setup below until the lookup
        /// finishes.
        /// </summary>
        private async void Init()
        {
            if (this._job.OnsiteReasonId != null && this._job.OnsiteReasonId != Guid.Empty)
            {
                var model = await GetOnsiteReason();
                if (model != null)
                {
                    var item = model
                                   .Where(x => x.OnsiteReasonId == this._job.OnsiteReasonId)
                                   .FirstOrDefault();

                    Picker_OnSelectionChange(this, item);

                }
            }
            //set complete status
            var source = new List<string>() { "Complete", "Incomplete" };
            completeStatusPicker.Title = "แตะเพื่อเลือก Complete Status";
            completeStatusPicker.ItemsSource = source;
            // The handler is attached before the initial index is set, so a saved Incomplete
            // status runs OnSelectCompleteStatus and loads the incomplete groups.
            completeStatusPicker.SelectedIndexChanged += OnSelectCompleteStatus;
            if (_job.IsComplete == true)
                completeStatusPicker.SelectedIndex = 0;
            else if (_job.IsComplete == false)
                completeStatusPicker.SelectedIndex = 1;
            else
                completeStatusPicker.SelectedIndex = -1;
        }
        /// <summary>
        /// Throws AppException when no IP assignment is chosen. It also throws when FIXED is chosen
        /// but the IP address, subnet or gateway is blank. It returns true only when every check
        /// passes.
        /// </summary>
        public bool ValidLan()
        {
            string ipPicker = pickerIPAssignment.SelectedItem == null ? "" :
                (pickerIPAssignment.SelectedItem.ToString()).Trim();
            if (String.IsNullOrWhiteSpace(ipPicker))
                throw new AppException("LAN ต้องเลือก Assign IP");
            else
            {
                if (ipPicker == "FIXED")
                {
                    if (String.IsNullOrWhiteSpace(txtIPAddress.Text) ||
                        String.IsNullOrWhiteSpace(txtSubnet.Text) ||
                        String.IsNullOrWhiteSpace(txtGateway.Text))
                        throw new AppException("Fixed IP ต้องระบุรายละเอียด");
                }
            }
            return true;
        }
        /// <summary>
        /// Checks run in this order: solution, overdue reason (only for overdue jobs), LAN details
        /// (only when the LAN switch is on), then complete status. The first failure throws, the
        /// catch shows its message, and OnSave is not raised.
        /// </summary>
        public void Save()
        {
            bool isSave = true;
            try
            {
                //validate required field
                if (_job.OnsiteReasonId == null)
                    throw new AppException("กรุณาเลือก Solution");

                if (_job.UrgencyStatus.ToUpper().Contains("OVERDUE"))
                    if (_job.OverDueReasonId == null)
                        throw new AppException("กรุณาเลือก Overdue Reason");
                if (swLan.On == true)
                    ValidLan();
                if (_job.IsComplete == null)
                    throw new AppException("กรุณาเลือก Complete Status");
                // The task list is copied into a new List, so later changes to
                // OperationTaskItemList do not change the job's list.
                _job.OperationTaskItemList = OperationTaskItemList.ToList();


                // The job's field lists are cleared before the fields are read. If a required
                // field throws midway, the job keeps only the fields collected before it.
                _job.OnsiteAdditionalField.Clear();
                _job.OverdueAdditionalField.Clear();
                foreach (var item in this.OnsiteAdditionalField)
                {
                    var controlsProvider = new AdditionalFieldHelper();
                    var data = controlsProvider.GetAdditionalFieldValue(this.chkAdditionalSolution.Children, item);
                    // The value is trimmed before the empty check, so whitespace-only input counts
                    // as empty. When it is empty and the field is required, the field's LabelName
                    // becomes the error message.
                    string userData = data?.ToString().Trim();
                    if (!string.IsNullOrEmpty(userData))
                    {
                        // The page's own item keeps the untrimmed value, while the copy added to
                        // the job stores the trimmed string.
                        item.UserData = data;
                        _job.OnsiteAdditionalField.Add(new AdditionalFieldModel
                        {
                            AdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                            ReasonId = item.ReasonId,
                            DataType = item.DataType,
                            FieldLength = item.FieldLength,
                            FieldName = item.FieldName,
                            LabelName = item.LabelName,
                            UserData = userData
                        });
                    }
                    else if (item.IsRequire)
                    {
                        throw new AppException(item.LabelName);

                    }
                }
                foreach (var item in this.OverdueAdditionalField)
                {
                    var controlsProvider = new AdditionalFieldHelper();
                    var data = controlsProvider.GetAdditionalFieldValue(this.chkAdditionalOverdue.Children, item);
                    string userData = data?.ToString().Trim();

                    if (string.IsNullOrEmpty(userData))
                    {
                        if (item.IsRequire)
                        {
                            throw new AppException(item.LabelName);
                        }
                    }
                    else
                    {
                        item.UserData = data;
                        _job.OverdueAdditionalField.Add(new AdditionalFieldModel
                        {
                            AdditionalRequireFieldConfigId = item.AdditionalRequireFieldConfigId,
                            ReasonId = item.ReasonId,
                            DataType = item.DataType,
                            FieldLength = item.FieldLength,
                            FieldName = item.FieldName,
                            LabelName = item.LabelName,
                            UserData = userData
                        });
                    }
                }
                //save page Communication หน้า 2
                var newCommunication = new CommunicationViewModel
                {
                    LAN = swLan.On,
                    DIAL = swDial.On,
                    GPRS = swGPRS.On,
                    GPRSDetail = txtGPRSDetail.Text,
                    OtherCommunication = txtOtherCommunication.Text,
                    OtherCommunicationDetail = txtOtherCommunicationDetail.Text,
                    AssignIP = pickerIPAssignment.SelectedItem?.ToString(),
                    IPAddress = txtIPAddress.Text,
                    SubnetMask = txtSubnet.Text,
                    Gateway = txtGateway.Text,
                    TelephoneNo = txtTelephoneNo.Text,
                    ProviderName = txtTelephoneProvider.Text,
                    InstallLocation = txtInstallLocation.Text,
                };
                // The communication object is rebuilt from the current switches and text boxes, so
                // fields in hidden sections carry whatever text they still hold.
                _job.Communication = newCommunication;
            }
            catch (Exception ex)
            {
                isSave = false;
                // The indicator is shown with an empty message and then switched to the error
                // text, centered, inside a using block.
                using (var wi = new WorkingIndicator())
                {
                    wi.Show("");
                    wi.SetError(ex.Message, TextAlignment.Center);
                }
            }
            if (isSave)
            {
                EventSave(new SaveJobEventArgs { Item = _job });
            }

        }
        /// <summary>
        /// Returns the onsite reason list for the job's outbound request. Init uses it to restore
        /// an earlier choice.
        /// </summary>
        public async Task<List<OffOnSiteReasonModel>> GetOnsiteReason()
        {
            using (JobService service = new JobService())
            {
                return await service.GetOnSiteReason(_job.OutboundRequestId);
            }

        }
        /// <summary>
        /// Shows the overdue section with a busy indicator and the picker hidden while the reasons
        /// load, then shows the picker again. A non-200 response puts an error message in the
        /// picker title instead of items. A given overdueReasonId is preselected by matching
        /// OverSLAReasonId.
        /// </summary>
        private async void SetOverDueReason(Guid? overdueReasonId = null)
        {
            chkOverdue.IsVisible = true;
            overdueIndicator.IsVisible = true;
            overduePicker.IsVisible = false;
            var service = new CloseJobService();
            var response = await service.ReadOverdueReasonModel<System.Collections.Generic.List<OverSlaReasonModel>>(App.Token);
            if (response != null && (int)response.Code == 200)
            {
                var models = response.Data as List<OverSlaReasonModel>;
                OverdueReasons = new ObservableCollection<OverSlaReasonModel>(models);
                overduePicker.Title = "แตะเพื่อเลือก Overdue Reason";
                overduePicker.ItemsSource = OverdueReasons;
                // The handler is attached before the preselection, so setting SelectedItem runs
                // OnSelectOverdueReason, which loads that reason's extra fields.
                overduePicker.SelectedIndexChanged += OnSelectOverdueReason;
                if (overdueReasonId.HasValue)
                {
                    overduePicker.SelectedItem = models.Where(x => x.OverSLAReasonId == overdueReasonId)
                                                    .FirstOrDefault();
                }
            }
            else
            {
                overduePicker.Title = "ผิดพลาด, กรุณาเริ่มต้นใหม่อีกครั้ง";
            }
            overdueIndicator.IsVisible = false;
            overduePicker.IsVisible = true;
        }
        /// <summary>
        /// Never returns null. A null or non-200 response gives an empty list.
        /// </summary>
        private async Task<List<InCompleteGroupModel>> GetIncompleteGroup()
        {
            var service = new CloseJobService();
            var response = await service.ReadIncompleteGroupReasonModel<System.Collections.Generic.List<InCompleteGroupModel>>(App.Token);
            if (response != null && (int)response.Code == 200)
            {
                return response.Data as List<InCompleteGroupModel>;
            }
            return new List<InCompleteGroupModel>();
        }
        /// <summary>
        /// Fetches the groups only while IncompleteGroupReasons is empty, so later Incomplete
        /// selections reuse the loaded list. If the fetch returns no groups, the list stays empty
        /// and the next call fetches again.
        /// </summary>
        private async void SetIncompleteGroupData(Guid? selected = null)
        {
            var models = new List<InCompleteGroupModel>();
            if (IncompleteGroupReasons.Count == 0)
            {
                models = await GetIncompleteGroup();
                if (models.Count > 0)
                {
                    IncompleteGroupReasons = new ObservableCollection<InCompleteGroupModel>(models);

                    incompleteGroupPicker.ItemsSource = IncompleteGroupReasons;
                    // The saved group is preselected before the handler is attached on the next
                    // line. Because of that order, this preselection does not run
                    // OnSelectIncompleteGroup.
                    if (selected.HasValue)
                    {
                        incompleteGroupPicker.SelectedItem =
                                                    models.Where(x => x.InCompleteGroupId == selected).FirstOrDefault();
                    }

                }
                incompleteGroupPicker.SelectedIndexChanged += OnSelectIncompleteGroup;
            }
        }
        /// <summary>
        /// Replaces OnsiteAdditionalField with the fields for the given reason. Clear raises Reset
        /// and each Add rebuilds the layout. A failed response leaves the previous fields in place.
        /// The using block disposes the working indicator after the call finishes.
        /// </summary>
        private async void GetOnsiteAdditionalField(Guid onsiteReasonId)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านรายละเอียดเพิ่มเติม");
                var service = new CloseJobService();
                var response = await service.ReadOnSiteAdditional<System.Collections.Generic.List<AdditionalFieldModel>>(App.Token, onsiteReasonId);
                if (response != null && (int)response.Code == 200)
                {
                    var models = response.Data as List<AdditionalFieldModel>;
                    OnsiteAdditionalField.Clear();
                    foreach (AdditionalFieldModel item in models)
                    {
                        OnsiteAdditionalField.Add(item);
                    }
                }
            }
        }
        /// <summary>
        /// Does the same as GetOnsiteAdditionalField for overdue reasons, filling
        /// OverdueAdditionalField and so rebuilding chkAdditionalOverdue.
        /// </summary>
        private async void GetOverdueAdditionalField(Guid overdueReasonId)
        {
            using (var indicator = new WorkingIndicator())
            {
                indicator.Show("กำลังอ่านรายละเอียดเพิ่มเติม");
                var service = new CloseJobService();
                var response = await service.ReadOverdueAdditional<System.Collections.Generic.List<AdditionalFieldModel>>(App.Token, overdueReasonId);
                if (response != null && (int)response.Code == 200)
                {
                    var models = response.Data as List<AdditionalFieldModel>;
                    OverdueAdditionalField.Clear();
                    foreach (AdditionalFieldModel item in models)
                    {
                        OverdueAdditionalField.Add(item);
                    }
                }
            }
        }
        //set value page communication
        private void SetCommunication()
        {
            var _communication = _job.Communication;
            var pickerSource = new List<string>() { "FIXED", "DHCP" };
            pickerIPAssignment.ItemsSource = pickerSource;
            {
                if (_communication.LAN == true)
                {
                    // The IP assignment comparison ignores case. FIXED selects index 0 and shows
                    // the IP entries. DHCP selects index 1, hides the IP entries and clears them.
                    // Any other value leaves the picker with no selection.
                    if (_job.Communication.AssignIP.ToUpper() == "FIXED")
                    {
                        pickerIPAssignment.SelectedIndex = 0;
                        txtIPAddress.IsVisible = lbIPAddress.IsVisible = lbGateway.IsVisible = lbSubnet.IsVisible = txtSubnet.IsVisible = txtGateway.IsVisible = true;
                        txtIPAddress.Text = _communication.IPAddress;
                        txtSubnet.Text = _communication.SubnetMask;
                        txtGateway.Text = _communication.Gateway;
                    }
                    else if (_job.Communication.AssignIP.ToUpper() == "DHCP")
                    {
                        pickerIPAssignment.SelectedIndex = 1;
                        txtIPAddress.IsVisible = lbIPAddress.IsVisible = lbGateway.IsVisible = lbSubnet.IsVisible = txtSubnet.IsVisible = txtGateway.IsVisible = false; ;
                        txtIPAddress.Text = "";
                        txtSubnet.Text = "";
                        txtGateway.Text = "";
                    }
                    else
                    {
                        pickerIPAssignment.SelectedIndex = -1;
                    }
                }
            }
            if (_communication.LAN != null)
            {
                if (_communication.LAN == true)
                {
                    swLan.On = true;
                    txtIPAddress.Text = _communication.IPAddress;
                    txtSubnet.Text = _communication.SubnetMask;
                    txtGateway.Text = _communication.Gateway;
                }

            }
            if (_communication.DIAL != null)
            {
                if (_communication.DIAL == true)
                {
                    swDial.On = true;
                    txtTelephoneNo.Text = _communication.TelephoneNo;
                    txtTelephoneProvider.Text = _communication.ProviderName;

                }

            }
            if (_communication.GPRS != null)
            {
                if (_communication.GPRS == true)
                {
                    swGPRS.On = true;
                    txtGPRSDetail.Text = _communication.GPRSDetail;
                }
            }
            if (!string.IsNullOrEmpty(_communication.OtherCommunication))
            {
                swOther.On = true;
                txtOtherCommunication.Text = _communication.OtherCommunication;
                txtOtherCommunicationDetail.Text = _communication.OtherCommunicationDetail;
            }
            // The handler is attached only after the initial selection, so restoring saved
            // settings does not run PickerIPAssignment_SelectedIndexChanged.
            pickerIPAssignment.SelectedIndexChanged += PickerIPAssignment_SelectedIndexChanged;
            txtInstallLocation.Text = _communication.InstallLocation;
        }
        #endregion
        #region Event
        /// <summary>
        /// DHCP clears and hides the IP address, subnet and gateway. Any other choice, FIXED
        /// included, shows them.
        /// </summary>
        private void PickerIPAssignment_SelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender as Picker).SelectedItem as string == "DHCP")
            {
                txtIPAddress.Text = txtSubnet.Text = txtGateway.Text = "";
                lbIPAddress.IsVisible = lbSubnet.IsVisible = lbGateway.IsVisible = txtIPAddress.IsVisible = txtSubnet.IsVisible = txtGateway.IsVisible = false;
            }
            else
            {
                lbIPAddress.IsVisible = lbSubnet.IsVisible = lbGateway.IsVisible = txtIPAddress.IsVisible = txtSubnet.IsVisible = txtGateway.IsVisible = true;
            }
        }

        /// <summary>
        /// Detaches the complete-status and incomplete-group picker handlers that Init and
        /// SetIncompleteGroupData attached.
        /// </summary>
        public void Dispose()
        {
            completeStatusPicker.SelectedIndexChanged -= OnSelectCompleteStatus;
            incompleteGroupPicker.SelectedIndexChanged -= OnSelectIncompleteGroup;
        }
        /// <summary>
        /// Applies a solution taken from a Picker's SelectedItem. The complete-status rules and the
        /// extra-field load are the same as in Picker_OnSelectionChange, but the label text comes
        /// from the model's ToString.
        /// </summary>
        private void OnSelectOnsiteReason(object sender, EventArgs e)
        {
            OffOnSiteReasonModel onSiteReasonModel = (sender as Picker).SelectedItem as OffOnSiteReasonModel;
            if (onSiteReasonModel != null)
            {
                lbSolution.Text = onSiteReasonModel.ToString();
                lbSolution.Unfocus();
                if (onSiteReasonModel.IsComplete.HasValue)
                {
                    this.chkCompleteStatus.IsVisible = false;
                    this._job.IsComplete = onSiteReasonModel.IsComplete.Value;
                    if (this._job.IsComplete == true)
                        this.completeStatusPicker.SelectedIndex = 0;
                    else if (this._job.IsComplete == false)
                        this.completeStatusPicker.SelectedIndex = 1;
                }
                else
                {
                    if (this._job.IsComplete == null)
                    {
                        this._job.IsComplete = null;
                        this.chkCompleteStatus.IsVisible = true;
                        this.completeStatusPicker.SelectedIndex = -1;
                    }
                    else
                    {
                        this.chkCompleteStatus.IsVisible = true;
                        if (this._job.IsComplete == true)
                            this.completeStatusPicker.SelectedIndex = 0;
                        else if (this._job.IsComplete == false)
                            this.completeStatusPicker.SelectedIndex = 1;
                    }
                }
                GetOnsiteAdditionalField(onSiteReasonModel.OnsiteReasonId);
                _job.OnsiteReasonId = onSiteReasonModel.OnsiteReasonId;
                _job.OnsiteReason = onSiteReasonModel.OnsiteReasonName;
            }
        }
        private void OnSelectCompleteStatus(object sender, EventArgs e)
        {
            string status = (sender as Picker).SelectedItem as string;
            if (status != null)
            {
                // "INCOMPLETE" must be the string tested, because "COMPLETE" is also a substring
                // of "INCOMPLETE". With that test, "Complete" falls through to the else branch and
                // "Incomplete" does not.
                if (status.ToUpper().Contains("INCOMPLETE"))
                {
                    _job.IsComplete = false;
                    SetIncompleteGroupData(_job.IncompleteGroupId);
                    chkIncompleteGroup.IsVisible = true;
                }
                else
                {
                    _job.IsComplete = true;
                    chkIncompleteGroup.IsVisible = false;
                    // Choosing Complete clears the group picker's selection, which runs
                    // OnSelectIncompleteGroup with no item and clears the job's group id and name.
                    incompleteGroupPicker.SelectedIndex = -1;
                }
            }
        }
        /// <summary>
        /// A null selection, for example after the index is reset to -1, clears the job's group id
        /// and name.
        /// </summary>
        private void OnSelectIncompleteGroup(object sender, EventArgs e)
        {
            InCompleteGroupModel incompleteGroup = (sender as Picker).SelectedItem as InCompleteGroupModel;
            if (incompleteGroup != null)
            {
                _job.IncompleteGroupId = incompleteGroup.InCompleteGroupId;
                _job.IncompleteGroup = incompleteGroup.Name;
            }
            else
            {
                _job.IncompleteGroup = null;
                _job.IncompleteGroupId = null;
            }
        }
        /// <summary>
        /// Stores the chosen overdue reason and fetches its extra fields. A null selection leaves
        /// the earlier reason on the job.
        /// </summary>
        private void OnSelectOverdueReason(object sender, EventArgs e)
        {
            OverSlaReasonModel reasonOverdueModel = (sender as Picker).SelectedItem as OverSlaReasonModel;

            if (reasonOverdueModel != null)
            {
                _job.OverDueReasonId = reasonOverdueModel.OverSLAReasonId;
                _job.OverDueReason = reasonOverdueModel.Name;
                GetOverdueAdditionalField(_job.OverDueReasonId.Value);
            }
        }
        //control switch เลือก communication
        private void swLan_OnChanged(object sender, ToggledEventArgs e)
        {
            bool dial = swDial.On;
            if ((sender as SwitchCell).On == false && dial == false)
            {
                ResetSwitch(sender);
            }
            else
            {
                swGPRS.On = swOther.On = false;
                swGPRS.IsEnabled = swOther.IsEnabled = false;
            }
        }
        private void swDial_OnChanged(object sender, ToggledEventArgs e)
        {
            bool lan = swLan.On;
            if ((sender as SwitchCell).On == false && lan == false)
            {
                ResetSwitch(sender);
            }
            else
            {
                swGPRS.On = swOther.On = false;
                swGPRS.IsEnabled = swOther.IsEnabled = false;
            }
        }
        /// <summary>
        /// GPRS excludes every other method. Turning it on switches off and disables LAN, DIAL and
        /// Other, and turning it off runs ResetSwitch.
        /// </summary>
        private void swGPRS_OnChanged(object sender, ToggledEventArgs e)
        {
            if ((sender as SwitchCell).On == false)
            {
                ResetSwitch(sender);
            }
            else
            {
                swDial.On = swLan.On = swOther.On = false;
                swLan.IsEnabled = swOther.IsEnabled = swDial.IsEnabled = false;
            }
        }
        /// <summary>
        /// Other behaves like GPRS: turning it on switches off and disables LAN, DIAL and GPRS.
        /// </summary>
        private void swOther_OnChanged(object sender, ToggledEventArgs e)
        {
            if ((sender as SwitchCell).On == false)
            {
                ResetSwitch(sender);
            }
            else
            {
                swDial.On = swGPRS.On = swLan.On = false;
                swGPRS.IsEnabled = swLan.IsEnabled = swDial.IsEnabled = false;
            }
        }
        /// <summary>
        /// Chooses what to reset by the sender's Text, ignoring case. For LAN or DIAL, only GPRS
        /// and Other are turned off. For any other switch, all four are turned off. In both cases
        /// every switch is enabled again.
        /// </summary>
        private void ResetSwitch(object sender)
        {
            var switchSender = sender as SwitchCell;
            var showItem = new List<string>() { "LAN", "DIAL" };
            if (showItem.Contains(switchSender.Text.ToUpper()))
            {
                swGPRS.On = swOther.On = false;
            }
            else
            {
                swDial.On = swGPRS.On = swLan.On = swOther.On = false;
            }
            swLan.IsEnabled = swOther.IsEnabled = swDial.IsEnabled = swGPRS.IsEnabled = true;
        }
        /// <summary>
        /// When the LAN section is hidden, its IP choice and entries are cleared, so Save does not
        /// store stale LAN details.
        /// </summary>
        private void Lan_VisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == $"{nameof(StackLayout.IsVisible)}")
            {
                if (!(sender as StackLayout).IsVisible)
                {
                    pickerIPAssignment.SelectedIndex = -1;
                    txtIPAddress.Text = "";
                    txtSubnet.Text = "";
                    txtGateway.Text = "";
                }
            }
        }
        /// <summary>
        /// When the DIAL section is hidden, the telephone number and provider are cleared.
        /// </summary>
        private void Dial_VisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == $"{nameof(StackLayout.IsVisible)}")
            {
                if (!(sender as StackLayout).IsVisible)
                {
                    txtTelephoneNo.Text = "";
                    txtTelephoneProvider.Text = "";
                }
            }
        }
        /// <summary>
        /// When the GPRS section is hidden, the GPRS detail is cleared.
        /// </summary>
        private void Gprs_VisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == $"{nameof(StackLayout.IsVisible)}")
            {
                if (!(sender as StackLayout).IsVisible)
                {
                    txtGPRSDetail.Text = "";
                }
            }
        }
        /// <summary>
        /// When the Other section is hidden, both Other text boxes are cleared.
        /// </summary>
        private void OtherCommunication_VisibleChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == $"{nameof(StackLayout.IsVisible)}")
            {
                if (!(sender as StackLayout).IsVisible)
                {
                    txtOtherCommunication.Text = "";
                    txtOtherCommunicationDetail.Text = "";
                }
            }
        }

        //Event
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            SelectSolutionCommand.Execute(null);
        }

        #endregion
    }
}
