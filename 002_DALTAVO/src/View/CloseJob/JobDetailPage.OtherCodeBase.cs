/*
 * Builds a Xamarin.Forms content page whose constructor only loads the layout declared in its
 * XAML.
 */
using TeltaVik_API.BIZRULE;
using TeltaVik_API.Controls;
using DALTAVO.APIRequest;
using DALTAVO.Model;
using DALTAVO.Service;
using DALTAVO.Utils;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Xamarin.Forms.Xaml;

namespace DALTAVO.View.CloseJob
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class JobDetailPage : ContentPage
    {
        public JobDetailPage(tblScheduleJobType currentObj, JobBatch jobBatch, int dateSearchCurrent)
        {
            // InitializeComponent is generated from the page's XAML and must run before any named
            // control on the page is used.
            InitializeComponent();
        }
    }
}
