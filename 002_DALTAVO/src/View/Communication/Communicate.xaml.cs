/*
 * Builds a three-tab page of corporate communications, recolours the tab bar for the selected tab,
 * and loads every tab's messages with one service call. The constructor adds the tabs, then starts
 * SetData. SetData shows each tab's loading indicator and fetches with App.Token. On success it
 * splits the messages by type name into the three pages' Items, newest StartDate first. On a
 * non-OK response it shows the response message in an alert instead, and it hides the indicators
 * in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DALTAVO.ViewModel;
using DALTAVO.Services;
using DALTAVO.Model.CorpCommunication;
using DALTAVO.ViewModel.Communication;

namespace DALTAVO.View.Communication
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Communicate : TabbedPage
	{
        /// <summary>
        /// Each tab's Title is the same string that SetData compares with CorpCommuncationTypeName
        /// to pick that tab's messages.
        /// </summary>
        AnnouncePage announce = new AnnouncePage() { Title = "ประชาสัมพันธ์" };
        PolicyPage policy = new PolicyPage() { Title = "ประกาศ" };
        OrderPage order = new OrderPage() { Title = "คำสั่ง" };

        public Communicate()
        {
            InitializeComponent ();

            Children.Add(announce);
            Children.Add(policy);
            Children.Add(order);
            NavigationPage.SetHasNavigationBar(this, false);

            BarTextColor = Color.FromHex("#FFFFFF");
            Color announceBg = Color.FromHex("#1565C0");
            // barBg starts as the announce colour because announce is the first child added and is
            // the page shown before CurrentPageChanged fires.
            Color barBg = announceBg; 

            BarBackgroundColor = barBg;
            CurrentPageChanged += (s, e) =>
            {
                // Any page other than order or policy falls back to the announce colour, so
                // switching back to the first tab restores it.
                if (CurrentPage == order) {
                    barBg = Color.FromHex("#C62828");
                }
                else if(CurrentPage == policy)
                {
                    barBg = Color.FromHex("#2E7D32");
                }
                else 
                {
                    barBg = announceBg;
                }

                BarBackgroundColor = barBg;
            };

            SetData();
        }

        /// <summary>
        /// async void: the constructor starts this without awaiting, so the page appears while the
        /// request runs and any exception is not returned to the constructor.
        /// </summary>
        private async void SetData()
        {
            bool loading = true;
            announce.IsLoading(loading);
            policy.IsLoading(loading);
            order.IsLoading(loading);

            var request = new CorpCommunicationService();
            var response = await request.GetDeliveryStatus(App.Token);
            if (response.Code == System.Net.HttpStatusCode.OK)
            {
                // Each query sorts the whole response by StartDate descending and then filters by
                // type name, so within a tab the message with the later StartDate is listed first.
                var orderList = (((response.Data as List<CorpCommunicationModel>)
                                 .OrderByDescending(x => x.StartDate).ToList())
                    .Where(x => x.CorpCommuncationTypeName == "ประชาสัมพันธ์")
                    .Select(x => new CommunicationMessageViewModel()
                    {
                        Title = x.Subject,
                        ContentMessage = x.BodyHTML,
                        MessageId = x.CorpCommunicationId,
                        PublishDate = x.StartDate
                    }));
                
                var source = (((response.Data as List<CorpCommunicationModel>)
                               .OrderByDescending(x => x.StartDate).ToList())
                              .Where(x => x.CorpCommuncationTypeName == "ประกาศ")
                              .Select(x => new CommunicationMessageViewModel()
                              {
                                  Title = x.Subject,
                                  ContentMessage = x.BodyHTML,
                                  MessageId = x.CorpCommunicationId,
                                  PublishDate = x.StartDate
                              }));

                var sourceOrder = (((response.Data as List<CorpCommunicationModel>)
                                    .OrderByDescending(x => x.StartDate).ToList())
                                   .Where(x => x.CorpCommuncationTypeName == "คำสั่ง")
                                   .Select(x => new CommunicationMessageViewModel()
                                   {
                                       Title = x.Subject,
                                       ContentMessage = x.BodyHTML,
                                       MessageId = x.CorpCommunicationId,
                                       PublishDate = x.StartDate
                                   }));
                

                // The Select is deferred, so the view models are created while these loops run,
                // and each Add updates the matching tab's list view.
                foreach (var item in orderList)
                 {
                    announce.Items.Add(item);
                }
                
                foreach (var item in source)
                 {
                    policy.Items.Add(item);
                }

                foreach (var item in sourceOrder)
                {
                    order.Items.Add(item);
                }
            }
            else
            {
                await DisplayAlert("แจ้งเตือน", response.Message, "Ok");
            }

            // Reached after a successful load and also after the failure alert is dismissed, so
            // the indicators stop on both paths.
            loading = false;
            announce.IsLoading(loading);
            policy.IsLoading(loading);
            order.IsLoading(loading);
        }
    }
}
