/*
 * Code-behind for a compiled XAML tabbed page, whose tabs come from its markup; a separate async
 * method requests return document details from the equipment return service.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.ViewModels;
using System.Net.Http;
using DALTAVO.Models;


using DALTAVO.Services;
using Acr.UserDialogs;

namespace DALTAVO.Views.TechnicianReturnEquipment
{
    //TechnicianReturnPages

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TechnicianReturnPages : TabbedPage
    {
        public TechnicianReturnPages()
        {
            InitializeComponent();
        }

        public async void test()
        {
            EquipmentReturnService equipmentReturnService = new EquipmentReturnService();
            // Guid.Parse runs before the request, so a malformed literal would throw
            // FormatException here.
            var ab = await equipmentReturnService.GetTechnicianReturnDocDetails(Guid.Parse("19ff245a-1458-4fb4-85bd-875cd8c30727"));
        }
    }
}
