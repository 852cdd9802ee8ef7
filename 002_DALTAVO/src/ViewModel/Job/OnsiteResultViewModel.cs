/*
 * Holds the onsite result of a job for data binding: installation site, the onsite, overdue and
 * incomplete reasons with their ids and names, a completion flag, and two extra-field lists. The
 * scalar properties raise PropertyChanged on every set. Communication and the two AdditionalField
 * lists are plain auto-properties, so assigning them raises no event and a bound view is not told
 * about the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DALTAVO.Model.CloseJob;
using DALTAVO.ViewModel.CloseJob;

namespace DALTAVO.ViewModel.Job
{
    public class OnsiteResultViewModel : INotifyPropertyChanged
    {
        private string _installationSite;
        /// <summary>
        /// Non-nullable, so it reads Guid.Empty until set. The overdue and incomplete ids are
        /// nullable and read null instead.
        /// </summary>
        private Guid _onsiteReasonId;
        private string _onsiteReasonName;
        private Guid? _overdueReasonId;
        private string _overdueReasonName;
        /// <summary>
        /// Has three states: null until a completion answer is set, then true or false.
        /// </summary>
        private bool? _isComplete;
        private Guid? _incompleteGroupId;
        private string _incompleteGroupName;

        public string InstallationSite
        {
            get { return _installationSite; }
            set { _installationSite = value;if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("InstallationSite")); } }
        }
        /// <summary>
        /// Auto-property with no change notification, so replacing it does not refresh a bound
        /// view.
        /// </summary>
        public CommunicationViewModel Communication { get; set; }
        public Guid OnsiteReasonId
        {
            get { return _onsiteReasonId; }
            set { _onsiteReasonId = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OnsiteReasonId")); } }
        }
        public string OnsiteReasonName
        {
            get { return _onsiteReasonName; }
            set { _onsiteReasonName = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OnsiteReasonName")); } }
        }
        /// <summary>
        /// The list is null until assigned, and adding to it or removing from it raises no event.
        /// </summary>
        public List<AdditionalFieldModel> OnsiteAdditionalField { get; set; }

        public Guid? OverdueReasonId
        {
            get { return _overdueReasonId; }
            set { _overdueReasonId = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OverdueReasonId")); } }
        }
        public string OverdueReasonName
        {
            get { return _overdueReasonName; }
            set { _overdueReasonName = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("OverdueReasonName")); } }
        }
        public List<AdditionalFieldModel> OverdueAdditionalField { get; set; }
        public bool? IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("IsComplete")); } }
        }
        public Guid? IncompleteGroupId
        {
            get { return _incompleteGroupId; }
            set { _incompleteGroupId = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("IncompleteGroupId")); } }
        }
        public string IncompleteGroupName
        {
            get { return _incompleteGroupName; }
            set { _incompleteGroupName = value; if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs("IncompleteGroupName")); } }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
